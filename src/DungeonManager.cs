/*
 * Owns one dungeon floor's runtime pieces: the dungeon data, the map data factory, the 2D mini
 * map, the 3D map and the move AI manager. Setup creates the AI manager, and CreateMap then builds
 * or refreshes the data and both maps. Each input goes through UpdateMove, which turns or steps
 * the player and then refreshes the mask, the AI, the interpolation and both maps. UpdateMoveEnemy
 * runs the AI step without player input. The query methods compare the player's grid position with
 * treasure boxes, live enemies and the stairs, and the battle enemy stored by SetBattleEnemyData
 * is later removed from the AI and from the enemy list.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ga;

/// <summary>
/// ダンジョン管理クラス.
/// 説明.
/// マップ、主人公、わく、敵などを所有するクラス.
/// </summary>

public class DungeonManager
{
	//----------------------------------------------
	// 内部変数.

	private DungeonDataInfo					m_dd;
	/// <summary>
	/// Cached on the first CreateMap call; EnemyPop reads its floor pop rate.
	/// </summary>
	private DungeonGenerationData			m_dgData;
	/// <summary>
	/// Cached once, on the first CreateMap call. IsOnStairs and IsOnTreasureBox read it, while the
	/// other lookups go through m_dd.Map.
	/// </summary>
	private DungeonDataInfo.MapInfo			m_mapInfo;
	private UserData						m_userData;

	private MapDataFactory 					m_mapDataFactory;
	private Map2dObject						m_map2d;
	private Map3dObject						m_map3d;
	private MoveAIManager					m_moveAIManager;

	/// <summary>
	/// Set by SetBattleEnemyData; both removal methods do nothing while it is null.
	/// </summary>
	private EnemyData						m_battleEnemyData;

	//----------------------------------------------
	// メンバ関数

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DungeonManager()
	{
	}

	/// <summary>
	/// ダンジョン初期設定.
	/// </summary>
	public void Setup()
	{
		// Created only once. CreateMap and the update methods call into it, so Setup must run
		// before CreateMap.
		if( m_moveAIManager == null )
		{
			m_moveAIManager = new MoveAIManager();
		}
	}

	/// <summary>
	/// セーブデータからダンジョンデータ情報を設定.
	/// </summary>
	public void SetDungeonDataFromSaveData()
	{
		Debug.Log( "@@@ SetDungoenDataSaveData" );
		// The game-wide data object is kept in m_dd before its fields are overwritten with the
		// saved dungeon id, floor and counters. CreateMap calls this before m_dd.Create, so the
		// restored values are in place when creation runs.
		m_dd = SingletonMono<GameManager>.instance.DungeonDataInfo;
		SaveGameDungeonData	saveData	= SingletonMono<SaveDataManager>.instance.GameDungeon.SaveData;
		m_dd.DungeonId		= saveData.m_dungeonData.m_id;
		m_dd.FloorNum		= saveData.m_dungeonData.m_floorNum;
		m_dd.BattleNum		= saveData.m_dungeonData.m_battleNum;
		m_dd.FeverNum		= saveData.m_dungeonData.m_feverNum;
		m_dd.TurnNum		= saveData.m_dungeonData.m_turnNum;
		m_dd.FloorTurnNum	= saveData.m_dungeonData.m_floorTurnNum;
		m_dd.RareDropRateUp	= saveData.m_dungeonData.m_rareDropRateUp;
	}

	/// <summary>
	/// ダンジョンマップを作成.
	/// 説明.
	/// </summary>
	/// <param name='i_uiMiniMapRootObj'>
	/// UIミニマップルートオブジェクト.
	/// </param>
	public void CreateMap( GameObject i_uiMiniMapRootObj, bool i_bUseSaveData = false )
	{
		if( m_userData == null )
		{
			m_userData 	= SingletonMono<GameManager>.instance.UserData;
		}
		// m_dd is null only on the first call. That call loads and creates the dungeon data. A
		// later call updates the data instead and regenerates the map data with the factory made
		// on the first call.
		if( m_dd == null )
		{
			m_dd = SingletonMono<GameManager>.instance.DungeonDataInfo;

			// ダンジョンデータ情報をセーブデータから再現.
			if( i_bUseSaveData )
			{
				SetDungeonDataFromSaveData();
			}

			m_dd.Create();

			m_dgData		= m_dd.GetDungeonGenerationData;
			m_mapInfo		= m_dd.Map;

			// マップデータを作成.
			if( m_mapDataFactory == null )
			{
				m_mapDataFactory = new MapDataFactory();
			}
			// The save-data variant is used only when the game flags a floor to create and the
			// caller asked for save data; otherwise the map data is made fresh.
			if( SingletonMono<GameManager>.instance.IsCreateDungeonFloor && i_bUseSaveData )
			{
				// ダンジョン情報の更新が必要な時.
				m_mapDataFactory.CreateMapDataForSaveData();
			}
			else
			{
				m_mapDataFactory.CreateMapData();
			}
		}
		else
		{
			// ダンジョン情報の更新.
			m_dd.Update();

			m_mapDataFactory.CreateMapData();
		}

		// ２Ｄマップを作成.
		if( m_map2d == null )
		{
			m_map2d	= new Map2dObject();
		}
		// Setup, Create and a forced Update run on every call, also when the object is reused from
		// an earlier call.
		m_map2d.Setup( i_uiMiniMapRootObj );
		m_map2d.Create();
		m_map2d.Update( true );

		// ３Ｄマップを作成.
		if( m_map3d == null )
		{
			m_map3d	= new Map3dObject();
		}
		m_map3d.Setup();
		m_map3d.Create();
		m_map3d.UpdatePlayer();
		m_map3d.Update();

		// 移動ＡＩマネージャのセットアップ.
		m_moveAIManager.Setup( this, m_dd );
	}

	/// <summary>
	/// ３Ｄマップ取得
	/// </summary>
	public Map3dObject GetMap3dObject()
	{
		return m_map3d;
	}

	/// <summary>
	/// ２Ｄマップ取得
	/// </summary>
	public Map2dObject GetMap2dObject()
	{
		return m_map2d;
	}

	/// <summary>
	/// 移動入力ごとの更新.
	/// </summary>
	/// <param name='i_flickId'>
	/// フリックId.
	/// </param>
	/// <param name='i_bAction'>
	/// 行動した場合[true].しなかった場合[false].
	/// </param>
	/// <param name='i_bMove'>
	/// 移動した場合[true].しなかった場合[false].
	/// </param>
	public void UpdateMove( DungeonDefine.eDirectionFlick i_flickId, ref bool i_bAction, ref bool i_bMove )
	{
		// Works on a copy of the facing and the position; m_userData changes only after the input
		// is classified below.
		UserData.eDirection	direction 		= m_userData.Direction;
		PositionData 		newPosition		= new PositionData( m_userData.Position.X, m_userData.Position.Y );

		// Both flags are reset first, so a turn leaves them false and only a tap can set them.
		i_bAction	= false;
		i_bMove		= false;

		if( i_flickId == DungeonDefine.eDirectionFlick.LEFT )
		{
			// 左ならプレイヤーが時計回りに回る.
			direction = direction + 1;
			if( direction >= UserData.eDirection.eDirectionMax )
			{
				direction 	= UserData.eDirection.NORTH;
			}
		}
		else
		if( i_flickId == DungeonDefine.eDirectionFlick.RIGHT )
		{
			// 右ならプレイヤーが反時計回りに回る.
			direction = direction - 1;
			if( direction < UserData.eDirection.NORTH )
			{
				direction = UserData.eDirection.WEST;
			}
		}
		else
		if( i_flickId == DungeonDefine.eDirectionFlick.DOWN )
		{
			// 下なら右回転を２回.
			direction = direction + 2;
			// Turning around: from WEST, adding two passes eDirectionMax, and subtracting it lands
			// on EAST.
			if( direction >= UserData.eDirection.eDirectionMax )
			{
				direction -= UserData.eDirection.eDirectionMax;
			}
		}
		else
		if( i_flickId == DungeonDefine.eDirectionFlick.NONE )
		{
			// 移動判定.
			i_bMove 		= UpdateMoveTap( ref newPosition, i_flickId );
			// A tap is the only input that can step. A step counts as an action even when
			// paralysis cancels the move, so the AI and interpolation below still run for that
			// turn.
			if( i_bMove )
			{
				i_bAction	= true;

				if( DungeonPlayerUtil.CheckAbnormal( AppDefine.ABNORMAL_STATE_ID_PARALYSIS ) )
				{
					// 麻痺したら移動しない.
					i_bMove 	= false;
				}
			}
			else
			{
				// コーナー判定.
				direction = UpdateCorner( direction );
			}
		}

		// A blocked tap leaves both flags false and reaches the turning branch below, using the
		// facing chosen by UpdateCorner.
		if( i_bAction )
		{
			// 前か後ろへの移動.
			if( i_bMove )
			{
				// The old cell is saved in PrevPosition before the new cell is written, because
				// the sound choice reads both.
				m_userData.PrevPosition.X	= m_userData.Position.X;
				m_userData.PrevPosition.Y	= m_userData.Position.Y;
				m_userData.Position.X 		= newPosition.X;
				m_userData.Position.Y 		= newPosition.Y;

				UserData				data 		= SingletonMono<GameManager>.instance.UserData;
				DungeonDataInfo.MapInfo	mapInfo		= SingletonMono<GameManager>.instance.DungeonDataInfo.Map;
				// Reads the map through GameManager; the ids of the new cell and the previous cell
				// decide the sound.
				DungeonDefine.eMap2dId	mapId		= mapInfo.MapData[data.Position.X,data.Position.Y].Id;
				DungeonDefine.eMap2dId	prevMapId	= mapInfo.MapData[data.PrevPosition.X,data.PrevPosition.Y].Id;

				// A step between a floor cell and a passage cell, in either direction, plays the
				// door sound. Any other step plays the normal move sound.
				if(		( DungeonUtil.IsFloor(mapId) && DungeonUtil.IsPassage(prevMapId) )
					||	( DungeonUtil.IsFloor(prevMapId) && DungeonUtil.IsPassage(mapId) ) )
				{
					// 床と中継地点の間を移動した場合はドアの音.
					SoundUtil.RequestDungeonDoor();
				}
				else
				{
					SoundUtil.RequestDungeonMove();
				}
			}

			// Runs for every action, including a paralysed tap that did not move, in this order:
			// mask, AI step, player interpolation, enemy interpolation.
			m_map2d.UpdateMaskFloor();
			m_moveAIManager.Update();
			m_map3d.UpdateLerpPlayer();
			m_map3d.UpdateLerpEnemy();
		}
		else
		if( !i_bAction && !i_bMove )
		{
			// 回転.
			m_userData.Direction = direction;
			// The facing is stored even when it is unchanged, for example after a blocked tap with
			// no corner turn.
			m_map3d.UpdateSLerpPlayer( i_flickId );
		}

		// The 2D refresh is not forced here, unlike in CreateMap and UpdateMoveEnemy.
		m_map2d.Update( false );
		m_map3d.Update();
	}

	/// <summary>
	/// 移動AIの更新.
	/// </summary>
	public void UpdateMoveEnemy()
	{
		// Advances enemies without a player step: player interpolation, AI step, enemy
		// interpolation, then a forced 2D refresh and a 3D refresh.
		m_map3d.UpdateLerpPlayer();
		m_moveAIManager.Update();
		m_map3d.UpdateLerpEnemy();
		m_map2d.Update( true );
		m_map3d.Update();
	}

	/// <summary>
	/// タップを入力したときの壁、床、ドアの更新.
	/// </summary>
	/// <returns>The move tap.</returns>
	/// <param name="retPos">移動先の座標.</param>
	private bool UpdateMoveTap( ref PositionData retPos, DungeonDefine.eDirectionFlick i_flickId )
	{
		// The facing value indexes both tables below. Their orders (Top, Right, Bottom, Left and
		// North, East, South, West) must match the direction order.
		int 				dir  = (int)m_userData.Direction;
		PositionData		pos	 =  new PositionData( m_userData.Position.X, m_userData.Position.Y );
		MapData				data = m_dd.Map.MapData[pos.X,pos.Y];

		// タップじゃなければ処理しない.
		if( i_flickId != DungeonDefine.eDirectionFlick.NONE ) return false;

		// 向いている方向が壁なら移動しない.
		DungeonDefine.eMap3dId[]	blockMap3dId	= new DungeonDefine.eMap3dId[]{
			data.SideTop,
			data.SideRight,
			data.SideBottom,
			data.SideLeft
		};
		// A wall on the faced side blocks the step, and retPos keeps the current position.
		if( blockMap3dId[dir] == DungeonDefine.eMap3dId.WALL ) return false;

		// ドアで一度押した場合移動しない.
	    if(  blockMap3dId[dir] == DungeonDefine.eMap3dId.DOOR &&
			 SingletonMono<ga.InputManager>.instance.inputData.isRepeat ) return false;

		// Grid offsets, with y growing southward. Facing north from (5,5) gives (5,4); facing west
		// gives (4,5).
		int[,]dirArray	= {
			{ 0, -1 },	// North.
			{ 1,  0 },	// East.
			{ 0,  1 },	// Sourth.
			{ -1, 0 },	// West.
		};
		retPos.X	= pos.X + dirArray[dir,0];
		retPos.Y	= pos.Y + dirArray[dir,1];

		return true;
	}

	/// <summary>
	/// 移動した際の床の角を通過した際の方向転換.
	/// </summary>
	/// <returns>The corner.</returns>
	/// <param name="i_dir">I_dir.</param>
	private UserData.eDirection UpdateCorner( UserData.eDirection i_dir )
	{
		PositionData		pos	 =  new PositionData( m_userData.Position.X, m_userData.Position.Y );
		MapData				data = m_dd.Map.MapData[pos.X,pos.Y];

		// On a floor cell the sides are tested for walls; on any other cell they are tested for
		// doors.
		DungeonDefine.eMap3dId checkMap3dId = DungeonUtil.IsFloor(data.Id) ? DungeonDefine.eMap3dId.WALL : DungeonDefine.eMap3dId.DOOR;
		// Starts from the stored facing. Each branch tests the two sides across the facing and
		// turns toward the one that matches. Example: facing NORTH on a floor cell with only
		// SideRight a WALL gives EAST; facing SOUTH on the same cell also gives EAST. If both
		// sides match or neither does, the facing is unchanged.
		UserData.eDirection result = m_userData.Direction;
		if( i_dir == UserData.eDirection.NORTH )
		{
			if(		data.SideLeft  == checkMap3dId
				&&	data.SideRight == checkMap3dId	)
			{
				// 判別不能.
				return result;
			}
			else
			if( data.SideRight == checkMap3dId )
			{
				// 時計回りへの回転.
				result++;
				if( result >= UserData.eDirection.eDirectionMax )
				{
					result = UserData.eDirection.NORTH;
				}
			}
			else
			if( data.SideLeft  == checkMap3dId )
			{
				// 反時計回りへの回転.
				result--;
				if( result < UserData.eDirection.NORTH )
				{
					result = UserData.eDirection.WEST;
				}
			}
		}
		else
		if( i_dir == UserData.eDirection.SOURTH )
		{
			if(		data.SideLeft  == checkMap3dId
				&&	data.SideRight == checkMap3dId	)
			{
				// 判別不能.
				return result;
			}
			else
			if( data.SideRight == checkMap3dId )
			{
				// 反時計回りへの回転.
				result--;
				if( result < UserData.eDirection.NORTH )
				{
					result = UserData.eDirection.WEST;
				}
			}
			else
			if( data.SideLeft  == checkMap3dId )
			{
				// 時計回りへの回転.
				result++;
				if( result >= UserData.eDirection.eDirectionMax  )
				{
					result = UserData.eDirection.NORTH;
				}
			}
		}
		else
		if( i_dir == UserData.eDirection.EAST )
		{
			if(		data.SideTop 	== checkMap3dId
				&&	data.SideBottom == checkMap3dId	)
			{
				// 判別不能.
				return result;
			}
			else
			if( data.SideTop == checkMap3dId )
			{
				// 反時計回りへの回転.
				result--;
				if( result < UserData.eDirection.NORTH )
				{
					result = UserData.eDirection.WEST;
				}
			}
			else
			if( data.SideBottom == checkMap3dId )
			{
				// 時計回りへの回転.
				result++;
				if( result >= UserData.eDirection.eDirectionMax )
				{
					result = UserData.eDirection.NORTH;
				}
			}
		}
		else
		if( i_dir == UserData.eDirection.WEST )
		{
			if(		data.SideTop 	== checkMap3dId
				&&	data.SideBottom == checkMap3dId	)
			{
				// 判別不能.
				return result;
			}
			else
			if( data.SideTop == checkMap3dId )
			{
				// 時計回りへの回転.
				result++;
				if( result >= UserData.eDirection.eDirectionMax )
				{
					result = UserData.eDirection.NORTH;
				}
			}
			else
			if( data.SideBottom == checkMap3dId )
			{
				// 反時計回りへの回転.
				result--;
				if( result < UserData.eDirection.NORTH )
				{
					result = UserData.eDirection.WEST;
				}
			}
		}

		return result;
	}

	/// <summary>
	/// 宝箱のデータを取得
	/// </summary>
	/// <returns>
	/// データ,見つからなかった際はnullを返す.
	/// </returns>
	public TreasureBoxDataInfo GetTreasureBoxData()
	{
		// Returns the first unopened box on the player's cell. Opened boxes are skipped, so a cell
		// whose only box is open gives null.
		List<TreasureBoxDataInfo>	list = m_dd.Map.TresureBoxDataList;
		foreach( TreasureBoxDataInfo data in list )
		{
			if( data.IsOpen ) continue;

			if( m_userData.Position.X == data.Position.X &&
				m_userData.Position.Y == data.Position.Y )
			{
				return data;
			}
		}

		return null;
	}

	/// <summary>
	/// 宝箱を開ける
	/// </summary>
	/// <param name="i_data">宝箱データ</param>
	public void OpenTreasureBox( TreasureBoxDataInfo i_data )
	{
		if( i_data.IsOpen ) return;

		// 宝箱を開けたときの処理.
		i_data.IsOpen				= true;
		// Setting IsOpen first makes a second call return at once. The box's 2D and 3D objects are
		// hidden, not destroyed, and the AI map entry for its cell is updated with false.
		i_data.Map3dObj.SetActive( false );
		i_data.Map2dObj.SetActive( false );

		m_moveAIManager.UpdateMoveAIMap( i_data.Position, false );
	}


	/// <summary>
	/// 自分自身が敵のいる座標にいるか
	/// </summary>
	/// <returns>いた場合[true].でなければ[false]</returns>
	public bool IsOnEnemy()
	{
		// Dead enemies are ignored. The loop stops at the first live enemy on the player's cell,
		// and an empty list gives false.
		bool result = false;

		List<EnemyData>	list = m_dd.Map.EnemyDataList;
		foreach( EnemyData data in list )
		{
			if( data.IsDead ) continue;

			result =m_userData.Position.X == data.Position.X &&
					m_userData.Position.Y == data.Position.Y;
			if( result ) break;
		}

		return result;
	}

	/// <summary>
	/// バトルする敵のデータセット
	/// </summary>
	/// <param name="i_enemyData"> 敵データ.</param>
	public void SetBattleEnemyData( EnemyData i_enemyData )
	{
		m_battleEnemyData = i_enemyData;
	}

	/// <summary>
	/// バトルする予定の敵のデータ取得
	/// </summary>
	/// <returns>
	/// データ,見つからなかった際はnullを返す.
	/// </returns>
	public EnemyData GetBattleEnemyData()
	{
		// Does not read m_battleEnemyData; it returns the first live enemy on the player's cell,
		// or null if there is none.
		List<EnemyData>	list = m_dd.Map.EnemyDataList;
		foreach( EnemyData data in list )
		{
			if( data.IsDead ) continue;

			if( m_userData.Position.X == data.Position.X &&
				m_userData.Position.Y == data.Position.Y )
			{
				return data;
			}
		}
		Debug.Log( "@@@ test" );

		return null;
	}

	/// <summary>
	/// 敵リストから削除
	/// </summary>
	public void RemoveEnemyDataExList()
	{
		if( m_battleEnemyData == null ) return;

		m_moveAIManager.RemoveEnemyDataEx( m_battleEnemyData );
	}

	/// <summary>
	/// 敵リストから削除
	/// </summary>
	public void RemoveEnemyDataList()
	{
		if( m_battleEnemyData == null ) return;

		// バトル予定データをデータリストから削除.
		List<EnemyData>	list = m_dd.Map.EnemyDataList;
		// The stored enemy must still be in the list, because the found entry is dereferenced
		// directly. Its 3D and 2D objects are destroyed through the resource manager before the
		// entry is removed.
		EnemyData data = list.Find( p => p == m_battleEnemyData );
		if( data.Map3dObj != null )
		{
			SingletonMono <ResourceManager>.instance.Destory( data.Map3dObj );
		}
		data.Map3dObj = null;
		if( data.Map2dObj != null )
		{
			SingletonMono <ResourceManager>.instance.Destory( data.Map2dObj );
		}
		data.Map2dObj = null;
		list.Remove( data );
		data 		= null;
	}

	/// <summary>
	/// 自分自身が階段の座標にいるか
	/// </summary>
	/// <returns>いた場合[true].でなければ[false]</returns>
	public bool IsOnStairs()
	{
		return IsOnStairs( m_userData.Position );
	}

	/// <summary>
	/// 指定座標が階段の座標にいるか
	/// </summary>
	/// <returns>いた場合[true].でなければ[false]</returns>
	public bool IsOnStairs( PositionData i_position )
	{
		// Reads the stairs through m_mapInfo, which is set only on the first CreateMap call.
		StairsDataInfo	data = m_mapInfo.StairsData;
		return	i_position.X == data.Position.X &&
				i_position.Y == data.Position.Y;
	}

    /// <summary>
    /// 自分自身が宝箱の座標にいるか
    /// </summary>
    /// <returns>いた場合[true].でなければ[false]</returns>
    public bool IsOnTreasureBox()
    {
        return IsOnTreasureBox(m_userData.Position);
    }

    /// <summary>
    /// 指定座標が宝箱の座標にいるか
    /// </summary>
    /// <returns>いた場合[true].でなければ[false]</returns>
    public bool IsOnTreasureBox(PositionData i_position)
    {
        bool result = false;

        // Same search as IsOnEnemy, but over unopened boxes from m_mapInfo, for any given cell.
        List<TreasureBoxDataInfo> list = m_mapInfo.TresureBoxDataList;
        foreach(TreasureBoxDataInfo data in list)
        {
            if (data.IsOpen) continue;

            result = i_position.X == data.Position.X &&
                     i_position.Y == data.Position.Y;
            if (result) break;
        }

        return result;
    }

    /// <summary>
	/// エネミーポップ
	/// </summary>
	public void EnemyPop()
	{
		// A pop rate of 0 never spawns an enemy.
		int ratePopEnemy = m_dgData.DungeonFloorData.m_ratePopEnemy;
		if( ratePopEnemy == 0 ) return;

		int subUnit		 	= 100;
		// The roll takes a whole number from 0 to 10000 and succeeds below rate×100. With a rate
		// of 30 that is 3000 of the 10001 values; a rate of 100 succeeds on every value except
		// 10000.
		var popEnemyFlag	= Random.Range( 0, 100*subUnit+1 ) < ratePopEnemy*subUnit ? true : false;
		if( !popEnemyFlag ) return;

		List<EnemyData>	list = m_dd.Map.EnemyDataList;
		int numEnemyPre 	 = list.Count;
		m_mapDataFactory.CreateEnemyPop();

		// If the factory added no enemy, nothing more is done. Otherwise the new enemy is taken to
		// be the last list entry, and its index is passed to both maps before the AI sets it up.
		if( numEnemyPre == list.Count ) return;

		int popEnemyNo 			= list.Count-1;
		m_map2d.CreateEnemy( popEnemyNo );
		m_map3d.CreateEnemy( popEnemyNo );
		m_map2d.Update( true );
		m_map3d.Update();

		m_moveAIManager.SetupEnemyPop( list[list.Count-1] );
	}

	/// <summary>
	/// マスクを消す（デバック用）.
	/// </summary>
	public void DebugRemoveMask()
	{
		DungeonGenerationData dgData = SingletonMono<GameManager>.instance.DungeonDataInfo.GetDungeonGenerationData;
		// Clears the mask on every cell within the generation data's width and height, then
		// refreshes both maps.
		for( int x = 0; x < dgData.MapWidth; x++ )
		{
			for( int y = 0; y < dgData.MapHeight; y++ )
			{
				m_map2d.RemoveMask( x, y );
			}
		}
		m_map2d.Update( true );
		m_map3d.Update();
	}
}
