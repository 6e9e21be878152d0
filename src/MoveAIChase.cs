/*
 * Moves an enemy toward the player when close and at random otherwise. Standby keeps waiting while
 * the enemy's map cell has IsVisibleNormalMask set, then switches to UpdateChase. Each action,
 * UpdateChase compares m_enemyDataEx.m_distance with Range to choose _UpdateChase or
 * _UpdateRandom, and refills Range and ContinueTurn whenever that choice changes. Both sub-steps
 * try moves through UpdatePositionReflect and end the action once a step succeeds or RetryCount
 * runs out.
 */
using UnityEngine;

/// <summary>
/// 追いかけて来たり時々ランダムに動いたりする行動
/// </summary>
public class MoveAIChase : MoveAIBase
{
	private bool m_bDistance;

    private delegate void UpdateSub();

    private UpdateSub m_changeSub;
    private UpdateSub m_updateSub;

    public MoveAIChase() : base()
	{
		AIName = "AIChase";
		MoveTypeId = DungeonDefine.AI_TYPE_CHASE;
	}

    public override void Setup( MoveAIManager i_moveAIManager, MoveAIManager.EnemyDataEx i_enemyDataEx)
    {
        base.Setup( i_moveAIManager, i_enemyDataEx );

		m_updateState = new UpdateState( UpdateStandby );
    }

    private void UpdateStandby()
    {
        if ( IsAction ) { return; }

		EnemyData data = m_enemyDataEx.m_data;
		PositionData pos = data.Position;

		// 表示マスクの状態によって専用のUpdateに移行する。
		if ( m_mapData[ pos.X, pos.Y ].IsVisibleNormalMask )
		{
			// The action ends with no move and the state stays standby, so this check repeats on
			// every action.
			IsAction = true;
			// Standbyのまま
			return;
		}

		IsAction = true;
		// Chase budget: the enemy chases while within distance 5, for up to 10 committed chase
		// actions before pausing.
		Range = 5;
		ContinueTurn = 10;
        State = eState.CHASE;
        m_updateState = new UpdateState( UpdateChase );
        m_updateSub = new UpdateSub( _UpdateChase );
    }

	/// <summary>
	/// Refills the chase budget; called on a mode switch and when ContinueTurn runs out.
	/// </summary>
	private void Reset()
	{
		Range = 5;
		ContinueTurn = 10;
	}

    private void UpdateChase()
    {
        if ( IsAction ) { return; }

        UpdateCommon();
		
		if( m_enemyDataEx.m_distance <= Range )
		{
			m_changeSub = new UpdateSub( _UpdateChase );
		}
		else
		{
			m_changeSub = new UpdateSub( _UpdateRandom );
		}

		// Delegates compare equal when they bind the same method on the same object, so the
		// freshly built delegate matches and Reset runs only when the mode actually changes.
		if ( !m_updateSub.Equals( m_changeSub ) )
		{
			Reset();
			m_updateSub = m_changeSub;
		}

		m_updateSub();
    }

    private void _UpdateChase()
	{
        // When the budget is spent, the action ends without a step and the budget refills, so the
        // chase pauses for one action.
        if ( ContinueTurn <= 0 )
        {
            Reset();
            IsAction = true;
            return;
        }
        
		EnemyData data = m_enemyDataEx.m_data;
		PositionData pos = data.Position;
		PositionData playerpos = m_userData.Position;

        // reflectValue starts at INVALID, which is above zero, so in the diagonal case the first
        // test that applies is allowed to try a step.
        int dir = 0;
        int reflectValue = ENEMY_MOVE_COLLISION_INVALID;

        if ( pos.X == playerpos.X && pos.Y == playerpos.Y )
        {
            ContinueTurn--;
            IsAction = true;
            return;
        }

        // In a shared column or row the enemy steps straight toward the player. Otherwise it tries
        // the horizontal step first and a vertical one only if the earlier try was refused.
        // Example: enemy at (2,5), player at (6,3): right is tried; if refused, the left test
        // fails since 2 < 6, and top is tried because 5 > 3.
        if ( pos.X == playerpos.X )
        {
            if ( pos.Y > playerpos.Y )
            {
                // 上
                dir = ENEMY_MOVE_DIRECTION_TOP;
            }
            else if( pos.Y < playerpos.Y )
            {
                // 下
                dir = ENEMY_MOVE_DIRECTION_BOTTOM;
            }
            
            reflectValue = UpdatePositionReflect( dir );
        }
        else if ( pos.Y == playerpos.Y )
        {
            if ( pos.X < playerpos.X )
            {
                // 右
                dir = ENEMY_MOVE_DIRECTION_RIGHT;
            }
            else if( pos.X > playerpos.X )
            {
                // 左
                dir = ENEMY_MOVE_DIRECTION_LEFT;
            }

            reflectValue = UpdatePositionReflect( dir );
        }
        else
        {
            if ( pos.X < playerpos.X )
            {
                // 右
                dir = ENEMY_MOVE_DIRECTION_RIGHT;
                reflectValue = UpdatePositionReflect( dir );
            }
            
            if ( reflectValue > 0 && pos.X > playerpos.X )
            {
                // 左
                dir = ENEMY_MOVE_DIRECTION_LEFT;
                reflectValue = UpdatePositionReflect( dir );
            }

            if ( reflectValue > 0 && pos.Y > playerpos.Y )
            {
                // 上
                dir = ENEMY_MOVE_DIRECTION_TOP;
                reflectValue = UpdatePositionReflect( dir );
            }
            else if ( reflectValue > 0 && pos.Y < playerpos.Y )
            {
                // 下
                dir = ENEMY_MOVE_DIRECTION_BOTTOM;
                reflectValue = UpdatePositionReflect( dir );
            }
        }

        // 処理回数が足りなくなったらループから抜けるようにする。
        RetryCount--;
        // 試行回数 or 移動反映が行われたら抜ける
        if( reflectValue == ENEMY_MOVE_COLLISION_NONE || RetryCount <= 0 )
        {
            // Refilled with 1, so in later actions a refused step drops it to 0 and commits at
            // once; ContinueTurn drops only when an action commits.
            RetryCount = 1;
            ContinueTurn--;
            IsAction = true;
        }
    }

    private void _UpdateRandom()
    {
        // 移動方向の抽選
        int dir = Random.Range( 0, 4 );

        // One random direction per call; a refused step keeps the action open for another call
        // with a new random direction until RetryCount runs out. ContinueTurn is not touched here.
        int reflectValue = UpdatePositionReflect( dir );

        // 処理回数が足りなくなったらループから抜けるようにする。
        RetryCount--;
        // 試行回数 or 移動反映が行われたら抜ける
        if( reflectValue == ENEMY_MOVE_COLLISION_NONE || RetryCount <= 0 )
        {
            RetryCount = 1;
            IsAction = true;
        }
    }
}
