/*
 * Holds the state shared by the enemy movement AIs and the single step routine they all use. Setup
 * copies the manager's map, enemy list and dungeon data into fields and resets the per-enemy
 * Param. A subclass then installs a state delegate, which Update calls. Within an action, a
 * subclass calls UpdateCommon to learn which way the player entered the enemy's cell, then
 * UpdatePositionReflect to try a step. That step writes the new position only when nothing blocks
 * it, and ResetTurn reopens the enemy for its next action.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveAIBase
{
    // 動きの状態
    public enum eState
    {
        STAND_BY,
        RANDOM,
        CHASE,
        AROUND_LEFT,
        AROUND_RIGHT,
    };

    /// <summary>
    /// Per-enemy movement state behind the State, ContinueTurn and PrevDirection properties; Setup
    /// creates it only if absent, so those properties need Setup to have run first.
    /// </summary>
    public class Param
    {
        public eState m_state; 
        public int m_continueTurn;
		public int m_prevDirection;
    }

	public int m_moveTypeId;
    public int m_range;
    protected int m_retryCount;
    protected string m_aiName;
    /// <summary>
    /// Set once a state has acted; each state method in these classes returns at once while it is
    /// true, and in this class only ResetTurn clears it.
    /// </summary>
    protected bool m_bAction;

    /// <summary>
    /// Step offsets indexed by direction constant; Y grows downward, so top is (0,-1).
    /// </summary>
    protected PositionData[] m_moveOffset =
    {
        new PositionData(  0, -1 ),
        new PositionData(  1,  0 ),
        new PositionData(  0,  1 ),
        new PositionData( -1,  0 ),
    };

	/// <summary>
	/// Opposite of each direction, indexed the same way: top gives bottom, right gives left.
	/// </summary>
	protected int[] m_reverseDirection =
	{
		ENEMY_MOVE_DIRECTION_BOTTOM,
		ENEMY_MOVE_DIRECTION_LEFT,
		ENEMY_MOVE_DIRECTION_TOP,
		ENEMY_MOVE_DIRECTION_RIGHT,
	};

	protected MoveAIBase.Param m_param;
    protected MoveAIManager m_moveAIManager;

    protected DungeonManager m_dungeonManager;
    protected DungeonDataInfo m_dungeonDataInfo;
    protected List<MoveAIManager.EnemyDataEx> m_enemyDataExList;
    protected MoveAIManager.EnemyDataEx m_enemyDataEx;

    protected UserData m_userData;
    protected MapData[,] m_mapData;
    /// <summary>
    /// m_mapData comes from the dungeon map and m_moveAIMapData from the manager;
    /// UpdatePositionReflect reads only m_moveAIMapData for side types.
    /// </summary>
    protected MapData[,] m_moveAIMapData;

    /// <summary>
    /// Direction in which the player stepped onto the enemy's cell this action, or
    /// AppDefine.INVALID_VALUE; written by UpdateCommon.
    /// </summary>
    protected int m_userDirection;

    // 各処理共通 UpdateCommonの実行済みフラグ
    protected bool m_bUpdateCommon;

    protected delegate void UpdateState();
    protected UpdateState m_updateState;

	// 方向 上を基点
	protected static readonly int ENEMY_MOVE_DIRECTION_TOP    = 0;
	/// <summary>
	/// Numbered clockwise from top, matching the index order of m_moveOffset, m_reverseDirection
	/// and the side arrays.
	/// </summary>
	protected static readonly int ENEMY_MOVE_DIRECTION_RIGHT  = 1;
	protected static readonly int ENEMY_MOVE_DIRECTION_BOTTOM = 2;
	protected static readonly int ENEMY_MOVE_DIRECTION_LEFT   = 3;

	// 移動の際の当たり判定の返り値
	protected static readonly int ENEMY_MOVE_COLLISION_NONE       = 0;
	/// <summary>
	/// Return codes of UpdatePositionReflect; only NONE means the enemy moved.
	/// </summary>
	protected static readonly int ENEMY_MOVE_COLLISION_WALL       = 1;
	protected static readonly int ENEMY_MOVE_COLLISION_PLAYER     = 2;
	protected static readonly int ENEMY_MOVE_COLLISION_STAIRS     = 3;
	protected static readonly int ENEMY_MOVE_COLLISION_TREASURE_BOX = 4;
	protected static readonly int ENEMY_MOVE_COLLISION_ENEMY      = 5;
	/// <summary>
	/// Starting placeholder for results; being above zero, it counts as a refused step wherever a
	/// caller tests reflectValue &gt; 0.
	/// </summary>
	protected static readonly int ENEMY_MOVE_COLLISION_INVALID    = 1000;

    public MoveAIBase()
    {
        AIName = "AIBase";
    }

    public int MoveTypeId
	{
		get { return m_moveTypeId; }
		set { m_moveTypeId = value; }
	}

	protected eState State
    {
        get { return m_param.m_state; }
        set { m_param.m_state = value; }
    }

	protected int PrevDirection
	{
		get { return m_param.m_prevDirection; }
		set { m_param.m_prevDirection = value; }
	}

    protected int ContinueTurn
    {
        get { return m_param.m_continueTurn; }
        set { m_param.m_continueTurn = value; }
    }

    protected int Range
    {
        get { return m_range; }
        set { m_range = value; }
    }

    protected int RetryCount
    {
        get { return m_retryCount; }
        set { m_retryCount = value; }
    }

    protected string AIName
    {
        get { return m_aiName; }
        set { m_aiName = value; }
    }

    public bool IsAction
    {
        get { return m_bAction; }
        set { m_bAction = value; }
    }

    public void DispAIName()
    {
        Debug.Log( "AI Type Name:" + AIName );
    }

	/// <summary>
	/// Clears IsAction and the UpdateCommon flag and zeroes RetryCount, so the next decrement falls
	/// below zero and the first attempt of the new action commits.
	/// </summary>
	public void ResetTurn()
	{
		RetryCount = 0;
		IsAction = false;
		m_bUpdateCommon = false;
	}

    public virtual void Setup( MoveAIManager i_moveAIManaer, MoveAIManager.EnemyDataEx i_enemyDataEx )
    {
        m_moveAIManager = i_moveAIManaer; 
        m_dungeonManager = i_moveAIManaer.GetDungeonManager();
        m_dungeonDataInfo = i_moveAIManaer.GetDungeonDataInfo();
        m_enemyDataExList = i_moveAIManaer.GetEnemyDataExList();
        m_moveAIMapData = i_moveAIManaer.GetMoveAIMapData();
        m_enemyDataEx = i_enemyDataEx;

        m_userData = GameManager.instance.UserData;
        m_mapData = m_dungeonDataInfo.Map.MapData;

        // Param survives repeated Setup calls and keeps ContinueTurn and PrevDirection, but the
        // state goes back to STAND_BY.
        if ( null == m_param )
        {
            m_param = new Param();
        }
        m_param.m_state = eState.STAND_BY;
    }

    public void Update()
    {
        // Does nothing until a subclass has set m_updateState; this class never sets it.
        if ( null == m_updateState ) { return; }

        m_updateState();
    }

    // 各種処理共通で必要な処理
    // 方向の検知
    protected void UpdateCommon()
    {
        if ( m_bUpdateCommon ) { return; }

        m_userDirection = AppDefine.INVALID_VALUE;

        EnemyData data = m_enemyDataEx.m_data;
        PositionData pos = data.Position;
        // The player's direction is worked out only when the player stands on the enemy's cell.
        if( pos.X == m_userData.Position.X && pos.Y == m_userData.Position.Y )
        {
            int dirX, dirY;
            dirX = pos.X - m_userData.PrevPosition.X;
            dirY = pos.Y - m_userData.PrevPosition.Y;

            // Example: the player moved from (3,5) onto the enemy at (3,4); the difference (0,-1)
            // matches offset 0, so m_userDirection becomes top. A standstill or a difference
            // matching no offset leaves it invalid.
            for ( int i = 0; i < 4; ++i )
            {
                if ( m_moveOffset[ i ].X != dirX || m_moveOffset[ i ].Y != dirY ) { continue; }
                m_userDirection = i;
                break;
            }
        }

        m_bUpdateCommon = true;
    }

    //! リフレクトの計算
	protected int UpdatePositionReflect( int i_dir )
	{
        int reflectValue = ENEMY_MOVE_COLLISION_NONE;

		EnemyData enemyData = m_enemyDataEx.m_data;
		PositionData curPos = enemyData.Position;
        PositionData pos = new PositionData( curPos.X, curPos.Y );

		MapData mapData = m_moveAIMapData[ curPos.X, curPos.Y ];

		DungeonDefine.eMap3dId[] dirValue = new DungeonDefine.eMap3dId[ 4 ];
		dirValue[ 0 ] = mapData.SideTop;
		dirValue[ 1 ] = mapData.SideRight;
		dirValue[ 2 ] = mapData.SideBottom;
		dirValue[ 3 ] = mapData.SideLeft;

		// A wall on the chosen side blocks first. Next, if the player has just stepped onto this
		// cell, heading the reverse of m_userDirection, back the way the player came, reports
		// PLAYER without moving.
		if ( dirValue[ i_dir ] == DungeonDefine.eMap3dId.WALL )
		{
			reflectValue = ENEMY_MOVE_COLLISION_WALL;
		}
        else if ( m_userDirection != AppDefine.INVALID_VALUE && i_dir == m_reverseDirection[ m_userDirection ] )
        {
            // ユーザーと交差した場合
            reflectValue = ENEMY_MOVE_COLLISION_PLAYER;
        }
		else
		{
			// The target is built in the copy pos, so the enemy's own position stays untouched
			// until every check passes.
			pos.X = pos.X + m_moveOffset[ i_dir ].X;
			pos.Y = pos.Y + m_moveOffset[ i_dir ].Y;

			if ( m_dungeonManager.IsOnStairs( pos ) )
			{
				reflectValue = ENEMY_MOVE_COLLISION_STAIRS;
			}
			else if ( m_dungeonManager.IsOnTreasureBox( pos ) )
			{
				reflectValue = ENEMY_MOVE_COLLISION_TREASURE_BOX;
			}
			else
			{
				foreach ( MoveAIManager.EnemyDataEx enemyDataEx in m_enemyDataExList )
				{
					// Skips the enemy itself; the first other enemy found on the target cell
					// blocks with ENEMY.
					if ( enemyDataEx.Equals( m_enemyDataEx ) ) { continue; }

                    int posX, posY;
                    posX= enemyDataEx.m_data.Position.X;
                    posY= enemyDataEx.m_data.Position.Y;

                    if ( pos.X == posX && pos.Y == posY )
					{
						reflectValue = ENEMY_MOVE_COLLISION_ENEMY;
						break;
					}
				}
			}
		}

		// Only a NONE result moves the enemy; every other code leaves its position as it was.
		if ( reflectValue == ENEMY_MOVE_COLLISION_NONE )
		{
            enemyData.Position.X = pos.X;
            enemyData.Position.Y = pos.Y;
		}

        return reflectValue;
	}
}
