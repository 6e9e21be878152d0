/*
 * Moves an enemy along the wall on its left-hand side, one step per action, using the state
 * delegate that MoveAIBase.Update calls. Setup installs UpdateStandby, which reads the sides of
 * the current cell into m_dirValue, picks a starting heading and switches to UpdateAroundRight.
 * That state calls UpdateDirectionAndPosition, which tries a step through UpdatePositionReflect,
 * refreshes m_dirValue after a move and picks the next heading. The heading lives in PrevDirection
 * and is written back only when the action ends. Both states return at once while IsAction is set.
 */
using UnityEngine;

/// <summary>
/// 壁に沿って周回する動き
/// </summary>
public class MoveAIAroundRight : MoveAIBase
{
	/// <summary>
	/// UpdateDirectionAndPosition returns without moving once i_searchCount reaches this value of
	/// 3.
	/// </summary>
	private readonly static int SEARCH_COUNT_MAX = 3;
	/// <summary>
	/// With 1, a blocked first attempt drops RetryCount to 0, so each action commits after a single
	/// call.
	/// </summary>
	private readonly static int RETRY_COUNT = 1;

	/// <summary>
	/// Side types of the current cell, indexed by direction (0 top, 1 right, 2 bottom, 3 left) and
	/// filled by UpdateDirValue; the turn rules assume it describes the cell the enemy stands on.
	/// </summary>
	private DungeonDefine.eMap3dId[] m_dirValue = new DungeonDefine.eMap3dId[ 4 ];

	private DungeonDefine.eMap3dId m_wallId = DungeonDefine.eMap3dId.WALL;
	private DungeonDefine.eMap3dId m_doorId = DungeonDefine.eMap3dId.DOOR;
	private DungeonDefine.eMap3dId m_passageId = DungeonDefine.eMap3dId.PASSAGE;
	private DungeonDefine.eMap3dId m_floorId = DungeonDefine.eMap3dId.FLOOR;

	/// <summary>
	/// Maps each heading to the one 90 degrees clockwise (top to right, right to bottom and so on);
	/// used when a wall is ahead.
	/// </summary>
	private int[] m_changeDirectionWallIdArray =
	{
		ENEMY_MOVE_DIRECTION_RIGHT,
		ENEMY_MOVE_DIRECTION_BOTTOM,
		ENEMY_MOVE_DIRECTION_LEFT,
		ENEMY_MOVE_DIRECTION_TOP,
	};

	/// <summary>
	/// Maps each heading to the one 90 degrees counter-clockwise (top to left, right to top and so
	/// on); used when the left-hand side opens up.
	/// </summary>
	private int[] m_changeDirectionDoorIdArray =
	{
		ENEMY_MOVE_DIRECTION_LEFT,
		ENEMY_MOVE_DIRECTION_TOP,
		ENEMY_MOVE_DIRECTION_RIGHT,
		ENEMY_MOVE_DIRECTION_BOTTOM,
	};

	public MoveAIAroundRight() : base()
	{
		AIName = "AIAroundRight";
		MoveTypeId = DungeonDefine.AI_TYPE_AROUND_RIGHT;
	}

	public override void Setup( MoveAIManager i_moveAIManager, MoveAIManager.EnemyDataEx i_enemyDataEx )
	{
		base.Setup( i_moveAIManager, i_enemyDataEx );

		// The enemy restarts in standby after every Setup, so it picks a new heading before
		// walking.
		m_updateState = new UpdateState( UpdateStandby );
	}

	private void UpdateStandby()
	{
		if ( IsAction ) { return; }

		// Forcing the invalid value makes InitDirection always choose a fresh heading from the
		// current cell instead of keeping an old one.
		PrevDirection = AppDefine.INVALID_VALUE;

		int dir = PrevDirection;
		UpdateDirValue();
		InitDirection( ref dir );
		PrevDirection = dir;
		IsAction = true;
		// If ResetTurn later zeroes RetryCount, the first decrement in UpdateAroundRight goes
		// negative and that attempt commits at once.
		RetryCount = RETRY_COUNT;
		State = eState.AROUND_RIGHT;
		m_updateState = new UpdateState( UpdateAroundRight );
	}

	private void UpdateAroundRight()
	{
		if ( IsAction ) { return; }

		UpdateCommon();

		int dir = PrevDirection;
		int reflectValue = ENEMY_MOVE_COLLISION_INVALID;

		UpdateDirectionAndPosition( ref dir, ref reflectValue, 0 );

		RetryCount--;

		// The computed heading is kept only when the step succeeded or retries ran out; otherwise
		// PrevDirection keeps the old heading for the next call.
		if( reflectValue == ENEMY_MOVE_COLLISION_NONE || RetryCount <= 0 )
		{
			PrevDirection = dir;
			RetryCount = RETRY_COUNT;
			IsAction = true;
		}
	}

	private void UpdateDirectionAndPosition( ref int i_dir, ref int i_reflectValue, int i_searchCount )
	{
		if ( SEARCH_COUNT_MAX <= i_searchCount ) { return; }

		EnemyData data = m_enemyDataEx.m_data;
		PositionData pos = data.Position;
		bool bPassage = DungeonUtil.IsPassage( m_moveAIMapData[ pos.X, pos.Y ].Id );
		int dir, prevDir, nextDir;

		// dir is the left-hand side of the heading, wrapping 0 to 3; nextDir is the side behind
		// (heading 3 gives 1); prevDir is the side ahead.
		dir = i_dir - 1;
		if ( dir < 0 )
		{
			dir = 3;
		}
		prevDir = i_dir;
		nextDir = i_dir + 2;
		if ( nextDir >= 4 )
		{
			nextDir -= 4;
		}

		// bWall and bPassage describe the cell before the step, so after a move they can be set
		// against the new cell's sides.
		bool bWall = ( m_dirValue[ dir ] == m_wallId );
		i_reflectValue = UpdatePositionReflect( i_dir );

		// 移動したらDirValをUpdateする
		if ( i_reflectValue == ENEMY_MOVE_COLLISION_NONE )
		{
			// When the step is refused the position is unchanged, so the old side values stay
			// correct.
			UpdateDirValue();
		}

		// The first matching rule wins. A door or passage on the left turns left, as does a floor
		// on the left with a door behind when the start cell was a passage. A floor on the left
		// that was a wall before the step also turns left; this can only match after a move. A
		// door ahead keeps the heading, and a wall ahead turns right. With no match the heading is
		// kept.
		if ( m_dirValue[ dir ] == m_doorId || m_dirValue[ dir ] == m_passageId ||
			( m_dirValue[ dir ] == m_floorId && m_dirValue[ nextDir ] == m_doorId && bPassage ) )
		{
			// 左にドア があるか部屋の出口のとき
			i_dir = m_changeDirectionDoorIdArray[ i_dir ];
		}
		else if ( m_dirValue[ dir ] == m_floorId && bWall )
		{
			// 正面 壁 ,左 床 -> X
			i_dir = m_changeDirectionDoorIdArray[ i_dir ];
		}
		else if ( m_dirValue[ prevDir ] == m_doorId )
		{
			// 正面にドアがあるか、部屋入口のとき 
		}
		else if ( m_dirValue[ prevDir ] == m_wallId )
		{
			// 正面が 壁 -> 右90度
			i_dir = m_changeDirectionWallIdArray[ i_dir ];
		}

		// The collision result is handled after the turn rules, so a refused step still leaves the
		// turned heading in i_dir; an enemy in the way overrides it with the reverse of the
		// original heading.
		if ( i_reflectValue == ENEMY_MOVE_COLLISION_WALL )
		{
			// 壁判定した時は止まってもらう
		}
		else if ( i_reflectValue == ENEMY_MOVE_COLLISION_PLAYER )
		{
			// プレイヤーにあたった
			i_reflectValue = ENEMY_MOVE_COLLISION_NONE;
			// Reporting NONE makes UpdateAroundRight commit and end the action although the
			// position did not change.
			Debug.Log( "プレイヤーと同じ位置" );
		}
		else if ( i_reflectValue == ENEMY_MOVE_COLLISION_STAIRS || i_reflectValue == ENEMY_MOVE_COLLISION_TREASURE_BOX )
		{
			// 階段や宝箱は設置されるまではいるようにしている。
			// 仕様が変わればここの処理も変更が必要
			// 現状壁判定にしているので通らないはずだが、ループを避けるため止まるようにしておく。
			Debug.Log( "宝箱と階段チェック判定。現状壁にしているのできてはいけない..." );
		}
		else if ( i_reflectValue == ENEMY_MOVE_COLLISION_ENEMY )
		{
			// 敵と重なってしまった場合は反対方向に向きを変える。
			i_dir = nextDir;
		}
	}

	//! 四角形に対しての相対位置から、四角の壁の状態を取得
	private void UpdateDirValue()
	{
		EnemyData data = m_enemyDataEx.m_data;
		PositionData pos = data.Position;

		MapData mapData = m_moveAIMapData[ pos.X, pos.Y ];

		// Index order matches the direction constants, so m_dirValue[i] is the side an enemy
		// heading i faces.
		m_dirValue[ 0 ] = mapData.SideTop;
		m_dirValue[ 1 ] = mapData.SideRight;
		m_dirValue[ 2 ] = mapData.SideBottom;
		m_dirValue[ 3 ] = mapData.SideLeft;
	}

	//! 最初の向き
	private void InitDirection( ref int i_dir )
	{
		// Only an invalid heading is replaced.
		if ( i_dir != AppDefine.INVALID_VALUE ) { return; }

		// 対象の向き
		if ( m_dirValue[ 0 ] == m_doorId )
		{
			i_dir = ENEMY_MOVE_DIRECTION_TOP;
		}
		else if( m_dirValue[ 1 ] == m_doorId )
		{
			i_dir = ENEMY_MOVE_DIRECTION_RIGHT;
		}
		else if( m_dirValue[ 2 ] == m_doorId )
		{
			i_dir = ENEMY_MOVE_DIRECTION_BOTTOM;
		}
		else if( m_dirValue[ 3 ] == m_doorId )
		{
			i_dir = ENEMY_MOVE_DIRECTION_LEFT;
		}
		// A door on any side takes priority, checked top, right, bottom, left.
		if ( i_dir != AppDefine.INVALID_VALUE ) { return; }

		// 壁と壁が交差している場合考慮
		if ( m_dirValue[ 0 ] == m_wallId )
		{
			// Each wall case puts the wall on the left-hand side of the new heading: a top wall
			// gives right, and a top-right corner gives bottom, whose left-hand side is the right
			// wall.
			i_dir = ENEMY_MOVE_DIRECTION_RIGHT;
			if ( m_dirValue[ 1 ] == m_wallId )
			{
				i_dir = ENEMY_MOVE_DIRECTION_BOTTOM;
			}
		}
		else if( m_dirValue[ 1 ] == m_wallId )
		{
			i_dir = ENEMY_MOVE_DIRECTION_BOTTOM;
		}
		else if( m_dirValue[ 2 ] == m_wallId )
		{
			i_dir = ENEMY_MOVE_DIRECTION_LEFT;
		}
		else if( m_dirValue[ 3 ] == m_wallId )
		{
			i_dir = ENEMY_MOVE_DIRECTION_TOP;
		}
		// With no door and no wall on any side, Random.Range(0, 4) picks any of the four headings,
		// since its integer upper bound is exclusive.
		if ( i_dir != AppDefine.INVALID_VALUE ) { return; }

		// 壁と壁が交差している場合でない場合はランダム
		i_dir = Random.Range( 0, 4 );
	}
}
