/*
 * Paralysis status with no per-turn action of its own: Update only advances the turn with
 * UpdateTurn and calls End once CheckEnd reports the state is over. Start and End wrap the base
 * versions and then call UpdateMode.
 */
using UnityEngine;

public class AbnormalParalysis : AbnormalBase
{
	// 初期化
	public override void Setup( DungeonManager i_dungeonManager , AbnormalData i_data , GameObject i_uiRoot )
	{
		base.Setup( i_dungeonManager , i_data , i_uiRoot );

		// 異常状態ID
		m_abnormalStateId = AppDefine.ABNORMAL_STATE_ID_PARALYSIS;

		// The UI object is created on the first Setup only and reused after that, but it is bound
		// to the given UI root again on every call.
		if( m_ui == null )
		{
			m_ui = new UiAbnormalParalysis();
		}

		m_ui.Setup( i_uiRoot );
	}

	// 更新
	public override void Update()
	{
		if( !CheckAbnormalState() )
		{
			return;
		}

		Debug.Log("麻痺処理");

		// ターン更新
		UpdateTurn();

		// 終了判定
		if( CheckEnd() )
		{
			// 状態を通常に
			End();
		}
	}

	// 異常状態開始
	public override void Start( StateFilterFlicker.eType i_type )
	{
		Debug.Log("麻痺開始");

		base.Start( i_type );

		// 表記更新
		UpdateMode();
	}

	// 異常状態終了
	public override void End()
	{
		if( !CheckAbnormalState() )
		{
			return;
		}

		Debug.Log("麻痺終了");

		base.End();

		// 見た目を戻す
		UpdateMode();
	}

	public override void UpdateMode()
	{
	}
}
