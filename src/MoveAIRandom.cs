/*
 * Moves an enemy one step in a random direction each turn. The first turn only switches from
 * standby to the random state, and that turn counts as acted. If the enemy's own cell is visible
 * in the normal mask at that point, it stays in standby and only ends its turns. In the random
 * state, each turn picks one of four directions, tries the move, and ends the turn.
 */
using UnityEngine;

//-------------------------------------
// 「こだわりなし酔っ払い」のAIクラス
//-------------------------------------
public class MoveAIRandom : MoveAIBase
{
	//-------------------------------------
	// コンストラクタ
	public MoveAIRandom()
	{
		AIName			= "AIRandom";	
		MoveTypeId 		= DungeonDefine.AI_TYPE_RANDOM;
	}
	//-------------------------------------

	//----------------------------------
	// 初期化
	// i_moveAIManager 	: MoveAIManagerクラス
	// i_enemyDataEx	: EnemyData管理情報
	public override void Setup( MoveAIManager i_moveAIManager, MoveAIManager.EnemyDataEx i_enemyDataEx )
	{
		base.Setup( i_moveAIManager, i_enemyDataEx );
		
		// Every new setup starts in standby, so the first AI turn does no movement.
		m_updateState   = UpdateStandby;
	}
	//----------------------------------
	
	//----------------------------------
	// 更新
	// スタンバイ状態
	private void UpdateStandby()
	{
		// すでに行動しているなら何もしない
		if ( IsAction == true ) return;

		// 自分の座標が見えている場合は行動終了
		PositionData	position 	= m_enemyDataEx.m_data.Position;
		// A visible cell ends the turn without moving and keeps the AI in standby for later turns.
		if ( m_mapData[position.X,position.Y].IsVisibleNormalMask == true )
		{
			IsAction = true;
			return; 
		}
		
		// 試行回数
		RetryCount = 1;

		// スタンバイ状態でやることがないので、行動しているようにする
		IsAction = true;

		// 探す状態へ変更
		State			= MoveAIBase.eState.RANDOM;
		m_updateState 	= UpdateRandom;
	}
	//----------------------------------
	
	//----------------------------------
	// ランダムで探す状態
	private void UpdateRandom()
	{
		// すでに行動しているなら何もしない
		if ( IsAction == true ) return;

		// Each turn makes one attempt: RetryCount is 1 and drops to 0 after the move, so the end
		// condition holds even when the move is blocked.
		UpdateCommon();
		
		// ランダムな方向を作る
		int directionRandom = UnityEngine.Random.Range(0,4);

		// 移動可能ならEnemyData情報を更新する
		int hit = UpdatePositionReflect( directionRandom );
			
		// 行動が行われていないなら、リトライ実行
		RetryCount--;

		// 行動が終了させるかの判定
		if ( hit == MoveAIBase.ENEMY_MOVE_COLLISION_NONE || RetryCount <= 0 )
		{
			// リセット
			RetryCount = 1;
			
			// 行動しているようにする
			IsAction = true;
		}
	}
	//-------------------------------------
}
