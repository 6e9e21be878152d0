/*
 * Poison status: each Update deals damage, advances the turn and calls End once CheckEnd says the
 * state is over, but only while CheckAbnormalState passes. Setup and the Start/End pair follow the
 * same pattern as the other status classes.
 */
using UnityEngine;

public class AbnormalPoison : AbnormalBase
{
	// 初期化
	public override void Setup( DungeonManager i_dungeonManager , AbnormalData i_data , GameObject i_uiRoot )
	{
		base.Setup( i_dungeonManager , i_data , i_uiRoot );

		// 異常状態ID
		m_abnormalStateId = AppDefine.ABNORMAL_STATE_ID_POISON;

		if( m_ui == null )
		{
			m_ui = new UiAbnormalPoison();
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

		Debug.Log("毒処理");

		// Damage comes before the turn update, so the turn on which the state ends still deals
		// damage.
		Damage();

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
		Debug.Log("毒開始");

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

		Debug.Log("毒終了");

		base.End();

		// 見た目を戻す
		UpdateMode();
	}

	// ダメージ
	private void Damage()
	{
		UserData userData = GameManager.instance.UserData;

		float damgeRate = 0.03f;
		// Damage is 3% of max HP, truncated to an int: HpMax 250 gives 7.5, stored as 7, and HpMax
		// 33 or less gives 0.
		int damage = (int)(userData.HpMax * damgeRate);
		// The HP before damage is kept so the status bar can animate from it to the new, clamped
		// value.
		int befor = userData.Hp;

		userData.Hp -= damage;

		if( userData.Hp < 0 )
		{
			userData.Hp = 0;
		}

		// ステータスバー表示
		UiStatusBar.instance.PlayHpAnim( befor , userData.Hp );


		Debug.Log("poison damage:" + damage);
	}

	// モード更新
	public override void UpdateMode()
	{
	}
}
