/*
 * Gives an enemy an AI that never moves. Each turn its standby step only marks the turn as acted,
 * which lets MoveAIManager's turn loop finish.
 */
using UnityEngine;

//-------------------------------------
// 宝箱ミミック、罠で発動した「待ち伏せするモンスター」のAIクラス
//-------------------------------------
public class MoveAIStandby : MoveAIBase
{
	//-------------------------------------
	// コンストラクタ
	public MoveAIStandby()
	{
		AIName 		= "AIStanby";	
		MoveTypeId	= DungeonDefine.AI_TYPE_STAND_BY;
	}
	//-------------------------------------
	
	//----------------------------------
	// 初期化
	// i_moveAIManager 	: MoveAIManagerクラス
	// i_enemyDataEx	: EnemyData管理情報
	public override void Setup( MoveAIManager i_moveAIManager, MoveAIManager.EnemyDataEx i_enemyDataEx )
	{
		base.Setup( i_moveAIManager, i_enemyDataEx );
	
		// Standby is the only state this AI sets, so the enemy stays put for every turn.
		m_updateState = UpdateStandby;
	}
	//----------------------------------
	
	//----------------------------------
	// 更新
	// スタンバイ状態
	private void UpdateStandby()
	{
		// 行動の終了が通達されている場合は何もしない
		if ( IsAction == true ) return;

		// 行動終了
		IsAction = true;
	}
	//----------------------------------
}
