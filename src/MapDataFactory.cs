/*
 * Builds one dungeon floor's grid and its contents, either by random generation or by restoring
 * saved data, then hands the results to the game manager's map info. Generation splits the floor
 * rectangle recursively, carves one room per piece, pairs neighbouring pieces, and drops surplus
 * pairs while keeping every piece reachable. It then draws corridors and marks doors in a coarse
 * NONE/FLOOR/PASSAGE/DOOR grid. That grid becomes per-cell side types (wall, floor, door,
 * passage), which a lookup table turns into 2D tile ids. Player, stairs, treasure boxes, enemies,
 * a boss and monster-house contents are then placed under per-purpose room rules. InitMapData must
 * run first on both paths, because it allocates and clears the grids and lists that every later
 * step shares and reuses across calls.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapDataFactory
{
	/// <summary>
	/// Lookup entry pairing a cell's four side types with the 2D tile id drawn for that
	/// combination. Slot 0 is top, 1 bottom, 2 left and 3 right: the order SetData writes and
	/// ConvertMapTipId3DToMapTipId2D compares.
	/// </summary>
	public class MapData3DTo2D
	{
		public DungeonDefine.eMap3dId[] m_sideMapTipArray;
		public DungeonDefine.eMap2dId m_mapTipId;
		public MapData3DTo2D()
		{

		}
		/// <summary>
		/// Allocates the four-slot side array on first use, then resets all four sides and the tile
		/// id to NONE, so an entry can be reused without carrying old values.
		/// </summary>
		public void initialize()
		{
			if(m_sideMapTipArray == null)
			{
				m_sideMapTipArray = new DungeonDefine.eMap3dId[4];
			}

			for(int i_loop = 0; i_loop < 4; i_loop++)
			{
				m_sideMapTipArray[i_loop] = DungeonDefine.eMap3dId.NONE;
			}
			m_mapTipId = DungeonDefine.eMap2dId.NONE;
		}
		/// <summary>
		/// Writes into the existing side array without allocating it, so initialize must have run
		/// first or the array is null.
		/// </summary>
		public void SetData(DungeonDefine.eMap3dId i_top, DungeonDefine.eMap3dId i_bottom, DungeonDefine.eMap3dId i_left, DungeonDefine.eMap3dId i_right, DungeonDefine.eMap2dId i_maptipId)
		{
			m_sideMapTipArray[0] = i_top;
			m_sideMapTipArray[1] = i_bottom;
			m_sideMapTipArray[2] = i_left;
			m_sideMapTipArray[3] = i_right;

			m_mapTipId = i_maptipId;

		}
	}

	// ダンジョン生成の元になる情報
	private DungeonGenerationData m_dgData;

	// 階段情報
	private StairsDataInfo m_stairsData;

	// 宝箱リスト
	private List<TreasureBoxDataInfo> m_tresureBoxDataInfoList;

	// 敵情報リスト
	private List<EnemyData> m_enemyDataList;

	// 部屋リスト
	private RoomDataInfo m_roomData;

	// マップ情報
	private MapData[,] m_mapData;

	// 連結情報右
	public static readonly int COUPLE_RIGHT	= 0;

	////////////////////////////////////////////////////////////////////////
	// 以下ロジック用
	////////////////////////////////////////////////////////////////////////

	public enum eMap2dBaseId
	{
		NONE,
		FLOOR,
		PASSAGE,
		DOOR,
	};

	/// <summary>
	/// Coarse per-cell layout indexed [x, y]. CreateRoom, SetPassage and CreateDoor write it in
	/// that order, and CreateMap3dData reads it to derive each cell's side types.
	/// </summary>
	private eMap2dBaseId[,] m_mapDataBase;
	/// <summary>
	/// Table from side combinations to tile ids, built once by CreateConvertMapTip3DTo2DArray and
	/// kept for later floors.
	/// </summary>
	private MapData3DTo2D[] m_convertMapData3DTo2DArray;

	// 区画情報左
	public static readonly int COUPLE_LEFT	= 1;
	// 区画情報下
	public static readonly int COUPLE_BOTTOM	= 2;
	// 区画情報上
	public static readonly int COUPLE_TOP		= 3;
	// 矩形インフォ
	public class RectInfo
	{
		// 縦分割フラグ
		public bool m_done_split_vertical;
		// 横分割フラグ
		public bool m_done_split_horizontal;
		// 分割矩形
		public Rect m_rect;
		// 部屋矩形
		public Rect m_room;
		// 区画連携番号
		public int	m_connectNo;
	}
	// 矩形情報リスト
	private List<RectInfo> m_rectList;

	// 区画情報
	public class CoupleInfo
	{
		// 区画方向
		public int m_direction;
		/// <summary>
		/// The rectangle that had the lower index in m_rectList when RegistPassage found the pair.
		/// m_direction names the side of this rectangle on which m_rect1 lies; for example it is
		/// COUPLE_TOP when this rectangle's top edge equals m_rect1's bottom edge.
		/// </summary>
		public RectInfo m_rect0;
		public RectInfo m_rect1;
	}
	//区画情報リスト
	private List<CoupleInfo> m_coupleList;
	
	/// <summary>
	/// Number of rectangles registered so far, including the initial whole-floor rectangle.
	/// CreateRoom adds one room per rectangle, so this also ends up as the room count.
	/// </summary>
	private int m_registRoomCount;
	/// <summary>
	/// Target rectangle count, drawn in CreateMapData with the maximum made inclusive by + 1 (min
	/// 4, max 6 gives 4, 5 or 6). RectSplit stops once m_registRoomCount reaches it, and may stop
	/// earlier if the pieces become too small to split.
	/// </summary>
	private int m_createRoomNum;
	
	
	// 部屋情報を敵の生成用に設定しておくクラス
	private class RoomSettings
	{
		// 作成タイプ
		public enum eType
		{
			/// <summary>
			/// Each value indexes one placement rule in DataList, so the enum order must match the
			/// slots CreateRoomSettings fills.
			/// </summary>
			NORMAL,		// 通常
			PLAYER,		// プレイヤー
			STAIRS,		// 階段
			STAIRS2,	// 階段2
			MONSTER_HOUSE,	// モンスターハウス
			ENEMY_POP,		// 敵湧き

			/// <summary>
			/// Not a rule; only the slot count for DataList.
			/// </summary>
			MAX,
		};

		// 敵情報
		public class Data
		{
			/// <summary>
			/// m_roomIndex is the room used when m_isCheckRandomRoom is false. SearchPosition uses
			/// m_retryCount both as the number of rooms to draw and as the number of cells to try
			/// per room. The remaining flags, when true: reject cells with a DOOR side, reject
			/// monster-house rooms, pick a random room, reject the player's own cell, and reject
			/// the room the player stands in.
			/// </summary>
			public int m_roomIndex;
			public int m_retryCount;
			public bool m_isCheckDoorFront;
			public bool m_isCheckMonsterHouse;
			public bool m_isCheckRandomRoom;
			public bool m_isCheckPlayer;
			public bool m_isCheckPlayerExistRoom;
			public Data()
			{
				
			}
			/// <summary>
			/// Arguments follow field order. CreateRoomSettings passes them positionally, so
			/// reordering the parameters silently changes every rule.
			/// </summary>
			public Data(int i_roomIndex, 
						int i_retryCount,
						bool i_isCheckDoorFront, 
						bool i_isCheckMonsterHouse, 
						bool i_isCheckRandomRoom, 
						bool i_isCheckPlayer,
						bool i_isCheckPlayerExistRoom)
			{
				m_roomIndex = i_roomIndex;
				m_retryCount = i_retryCount;
				m_isCheckDoorFront = i_isCheckDoorFront;
				m_isCheckMonsterHouse = i_isCheckMonsterHouse;
				m_isCheckRandomRoom = i_isCheckRandomRoom;
				m_isCheckPlayer = i_isCheckPlayer;
				m_isCheckPlayerExistRoom = i_isCheckPlayerExistRoom;
			}
		};
		
		/// <summary>
		/// One rule per eType; all stay null until CreateRoomSettings fills them.
		/// </summary>
		private Data[] m_data = new Data[(int)eType.MAX];
		public Data[] DataList
		{
			get{ return m_data; }
			set{ m_data = value; }
		}
	};

	/// <summary>
	/// Created on the first CreateRoomSettings call and kept, so the rules persist across floors.
	/// </summary>
	private RoomSettings m_roomSettings;
	
	// ランダム判定クラス
	private List<RateData> m_rateDataList;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MapDataFactory()
	{

	}

	/// <summary>
	/// 分割された矩形情報登録
	/// </summary>
	private RectInfo AddRectInfo(int i_left, int i_top, int i_right, int i_bottom)
	{
		var rectInfo = CreateRectInfo(i_left, i_top, i_right, i_bottom);

		string debugStr =  
		string.Format("rectInfo minX{0}maxX{1}minY{2}maxY{3}w{4}h{5}",
		rectInfo.m_rect.xMin, rectInfo.m_rect.xMax, rectInfo.m_rect.yMin, rectInfo.m_rect.yMax, rectInfo.m_rect.width, rectInfo.m_rect.height );
		Debug.Log(debugStr);

		// Tag 0 means "not yet reached". RemoveRegistPassage flood-fills with tags starting at 1,
		// so a fresh rectangle never looks visited on the first attempt.
		rectInfo.m_connectNo = 0;

		// List order fixes room order: CreateRoom walks this list, so room index i belongs to
		// rectangle i during generation.
		m_rectList.Add(rectInfo);

		// This is the counter RectSplit compares against m_createRoomNum.
		m_registRoomCount++;

		return rectInfo;
	}

	/// <summary>
	/// 部屋情報登録
	/// </summary>
	private Rect AddRoom(int i_left, int i_top, int i_right, int i_bottom)
	{
		// 部屋情報
		RoomDataInfo.Data data = new RoomDataInfo.Data();

		// CreateRect turns edge coordinates into position plus size, so the room's xMax and yMax
		// are exclusive; the fill loops run while x < xMax.
		data.Rect = CreateRect(i_left, i_top, i_right, i_bottom);

		// Appends to the shared room list. During generation the order follows m_rectList; on
		// restore it follows the saved room order.
		m_roomData.DataList.Add(data);

		return data.Rect;

	}
	
	/// <summary>
	/// マップ情報登録
	/// </summary>
	private CoupleInfo AddCouple(int i_direction, RectInfo i_rect0, RectInfo i_rect1)
	{
		CoupleInfo coupleInfo = new CoupleInfo();
		coupleInfo.m_direction = i_direction;
		
		coupleInfo.m_rect0 = i_rect0;
		coupleInfo.m_rect1 = i_rect1;

		// Couples are only appended here; RemoveRegistPassage later deletes some of them.
		m_coupleList.Add(coupleInfo);

		return coupleInfo;
	}

	/// <summary>
	/// 矩形生成
	/// </summary>
	/// <returns>The rect.</returns>
	/// <param name="i_left">I_left.</param>
	/// <param name="i_top">I_top.</param>
	/// <param name="i_right">I_right.</param>
	/// <param name="i_bottom">I_bottom.</param>
	private Rect CreateRect(int i_left, int i_top, int i_right, int i_bottom)
	{
		// Width and height are edge differences; for example left 2 and right 7 give width 5 and
		// xMax 7.
		float w = i_right - i_left;
		float h = i_bottom - i_top;
		Rect rect = new Rect(i_left,i_top,w,h);

		return rect;
	}

	/// <summary>
	/// RectInfo生成
	/// </summary>
	private RectInfo CreateRectInfo(int i_left, int i_top, int i_right, int i_bottom)
	{
		return new RectInfo(){
			m_rect = CreateRect(i_left, i_top, i_right, i_bottom),
		};
	}

	/// <summary>
	/// 再帰処理による矩形の分割
	/// </summary>
	private void RectSplit(RectInfo i_rectParent)
	{

		// The budget check comes first, so any recursive call stops here once enough rectangles
		// exist.
		if(m_registRoomCount >= m_createRoomNum)
		{
			return;
		}


		RectInfo rectInfo;
		// 最小限度矩形
		int minimumSize = m_dgData.MinimumRectSize;

		bool validVerticalDivision = true;		// トリガー	横
		bool validHorizontalDivision = true;		// トリガー	縦

		// 分割条件を調査
		if((int)i_rectParent.m_rect.yMax - (int)i_rectParent.m_rect.yMin <= minimumSize * 2)
		{
			// 縦分割できない
			validVerticalDivision = false;
		}
		// A side is split only if it is longer than twice the minimum, so both halves keep at
		// least minimumSize. With minimum 5, a height of 10 cannot split; a height of 11 can, and
		// the cut then falls exactly at yMin + 5.
		if((int)i_rectParent.m_rect.xMax - (int)i_rectParent.m_rect.xMin <= minimumSize * 2)
		{
			// 横分割できない
			validHorizontalDivision = false;
		}

		// どちらも分割トリガー終了
		if(!validVerticalDivision && !validHorizontalDivision)
		{
			return;
		}

		// どちらも分割できる場合は方向をランダムで決定。
		if(validVerticalDivision && validHorizontalDivision)
		{
			// Returns 0 or 1 because the upper bound is exclusive. Exactly one of the two
			// directions is therefore dropped, each with even odds.
			int random = AdjustmentRandomRange(0,2);
			if(random == 0)
			{
				// 縦割禁止
				validVerticalDivision = false;
			}
			else if(random == 1)
			{
				// 横割禁止
				validHorizontalDivision = false;
			}
		}
		// 矩形を登録
		rectInfo = AddRectInfo((int)i_rectParent.m_rect.xMin, (int)i_rectParent.m_rect.yMin, (int)i_rectParent.m_rect.xMax, (int)i_rectParent.m_rect.yMax);

		// 分割方向はランダム
		if(validVerticalDivision)
		{
			// The cut line y lies in [yMin + min, yMax - min). The parent keeps [yMin, y) and the
			// new rectangle, registered as a copy of the parent, takes [y, yMax). Both share edge
			// y, which RegistPassage uses to detect neighbours. Example: 0..30 with minimum 5 and
			// y = 12 gives 0..12 and 12..30.
			int y = AdjustmentRandomRange((int)i_rectParent.m_rect.yMin + minimumSize,(int)i_rectParent.m_rect.yMax - minimumSize);
			i_rectParent.m_rect.yMax = y;
			rectInfo.m_rect.yMin = y;

			// 再分割
			RectSplit(i_rectParent);
			// The parent's branch recurses first and may use up the remaining budget. In that case
			// this call returns at once and the second half stays whole.
			RectSplit(rectInfo);
			return;
		}
		else if(validHorizontalDivision)
		{
			// Same as the vertical case, but the x range is cut at x.
			int x = AdjustmentRandomRange((int)i_rectParent.m_rect.xMin + minimumSize,(int)i_rectParent.m_rect.xMax - minimumSize);
			i_rectParent.m_rect.xMax = x;
			rectInfo.m_rect.xMin = x;

			// 再分割
			RectSplit(i_rectParent);
			RectSplit(rectInfo);
			return;
		}
	}

	// 手動の乱数
	private int AdjustmentRandomRange(int i_min, int i_max)
	{
		// Swaps reversed bounds before calling Unity's integer Random.Range, whose upper bound is
		// exclusive; for example (7, 3) becomes Range(3, 7) and yields 3 to 6.
		int min = i_min;
		int max = i_max;
		if(i_min > i_max )
		{
			min = i_max;
			max = i_min;
		}
		return Random.Range(min,max);
	}

	/// <summary>
	/// マップデータ初期化
	/// </summary>
	public void InitMapData()
	{
		// The player position is zeroed so placement checks that run before CreatePlayerPosition
		// compare against (0, 0) rather than an older value. On the restore path it is overwritten
		// from the save.
		UserData user = ga.SingletonMono<GameManager>.instance.UserData;
		user.Position.X = user.Position.Y = 0;

		// ダンジョン生成の元になる情報
		m_dgData = ga.SingletonMono<GameManager>.instance.DungeonDataInfo.GetDungeonGenerationData;
		// Without generation data, nothing is allocated or cleared.
		if(m_dgData == null)
		{
			Debug.Log("[E]Not found dungeon generation data!");
			return;
		}

		if(m_mapDataBase == null)
		{
			// Grids and lists are allocated once, the grids at the current map size, and reused on
			// later calls; only their contents are reset below.
			m_mapDataBase = new eMap2dBaseId[m_dgData.MapWidth, m_dgData.MapHeight];
		}

		// 矩形情報リストの作成
		if(m_rectList == null)
		{
			m_rectList = new List<RectInfo>();
		}

		// 部屋リストの作成
		if(m_roomData == null)
		{
			m_roomData = new RoomDataInfo();
		}

		// 区画情報リストを作成
		if(m_coupleList == null)
		{
			m_coupleList = new List<CoupleInfo>();
		}

		// マップ情報の作成
		if(m_mapData == null)
		{
			m_mapData = new MapData[m_dgData.MapWidth, m_dgData.MapHeight];
		}

		// 宝箱リストの作成
		if(m_tresureBoxDataInfoList == null)
		{
			m_tresureBoxDataInfoList = new List<TreasureBoxDataInfo>();
		}

		// 階段情報の作成
		if(m_stairsData == null)
		{
			m_stairsData = new StairsDataInfo();
		}

		// 敵情報リストを作成
		if(m_enemyDataList == null)
		{
			m_enemyDataList = new List<EnemyData>();
		}

		// 全コマを初期化
		for(int x = 0; x < m_dgData.MapWidth; x++)
		{
			// Every cell of the coarse grid goes back to NONE, and each MapData is created if
			// missing and then reset by its initialize.
			for(int y = 0; y < m_dgData.MapHeight; y++)
			{
				m_mapDataBase[x,y] = eMap2dBaseId.NONE;
				
				if(m_mapData[x,y] == null)
				{
					m_mapData[x,y] = new MapData();
				}
				m_mapData[x,y].initialize();
			}
		}

		// Room, rectangle and couple data from the previous call are dropped so generation starts
		// empty.
		if(m_roomData != null)
		{
			// 部屋情報の削除
			m_roomData.ClearData();
		}
		if(m_rectList != null)
		{
			// 矩形情報を削除
			m_rectList.Clear();
		}
		if(m_coupleList != null)
		{
			// 区画情報クリア
			m_coupleList.Clear();
		}

		// 宝箱のオブジェクト情報を削除
		if(m_tresureBoxDataInfoList != null)
		{
			// The old boxes' scene objects are destroyed through ResourceManager and their
			// references nulled before the list is emptied, so nothing from the previous floor
			// stays in the scene.
			foreach(var temp in m_tresureBoxDataInfoList)
			{
				if(temp.Map3dObj != null)
				{
					ga.SingletonMono<ResourceManager>.instance.Destory(temp.Map3dObj);
				}
				temp.Map3dObj = null;

				if(temp.Map2dObj != null)
				{
					ga.SingletonMono<ResourceManager>.instance.Destory(temp.Map2dObj);
				}
				temp.Map2dObj = null;
			}
			m_tresureBoxDataInfoList.Clear();
		}

		// Enemies get the same teardown as treasure boxes.
		if(m_enemyDataList != null)
		{
			// 敵データリストを削除
			foreach(var temp in m_enemyDataList)
			{
				if(temp.Map3dObj != null)
				{
					ga.SingletonMono<ResourceManager>.instance.Destory(temp.Map3dObj);
				}
				temp.Map3dObj = null;

				if(temp.Map2dObj != null)
				{
					ga.SingletonMono<ResourceManager>.instance.Destory(temp.Map2dObj);
				}
				temp.Map2dObj = null;
			}
			m_enemyDataList.Clear();
		}
	}

	/// <summary>
	/// マップデータ生成
	/// </summary>
	public void CreateMapData()
	{
		// データ初期化
		InitMapData();

		// 部屋登録数
		m_registRoomCount = 0;

		// 生成する部屋の数
		m_createRoomNum = Random.Range(m_dgData.DungeonFloorData.m_minRoomNum,m_dgData.DungeonFloorData.m_maxRoomNum + 1);

		// 最初に区画分けを行い、矩形情報を作る(外側は細かく分割しない)
		RectSplit(AddRectInfo(0,0,m_dgData.DungeonFloorData.m_floorWidth - 1,m_dgData.DungeonFloorData.m_floorHeight - 1));

		// 部屋作成
		CreateRoom();

		// 通路情報登録
		RegistPassage();

		// 通路情報登録削除
		RemoveRegistPassage();

		// 通路作成
		CreatePassage();

		// ドア作成
		CreateDoor();

		// マップデータ作成
		CreateMap3dData();

		// Order matters here. 2D tile ids are looked up from the side types CreateMap3dData has
		// just written, and those side types come from the room, passage and door layout built by
		// the earlier steps.
		CreateMap2dData();


		////////////////////
		// 部屋作成設定
		////////////////////
		CreateRoomSettings();

		// 各種データ生成
		if (m_rateDataList == null) {
			// Shared scratch list for weighted draws; DecideTreasureBox and CreateEnemy clear and
			// refill it on each use.
			m_rateDataList = new List<RateData>();
		}

		// プレイヤー出現位置生成
		CreatePlayerPosition();

		// 階段生成
		CreateStairs();

		// 宝箱生成
		CreateTreasureBox();

		// 敵生成
		CreateEnemy();

		// ボス敵生成
		CreateEnemyBoss();

		// モンスターハウス生成
		CreateMonsterHouse();

		/************************************************/
		// マップ情報登録
		/************************************************/
		DungeonDataInfo.MapInfo mapInfo = ga.SingletonMono<GameManager>.instance.DungeonDataInfo.Map;
		// Publishes the grid, rooms, enemies, stairs and boxes only after every placement step has
		// run.
		mapInfo.MapData = m_mapData;
		mapInfo.RoomData = m_roomData;
		mapInfo.EnemyDataList = m_enemyDataList;
		mapInfo.StairsData = m_stairsData;
		mapInfo.TresureBoxDataList = m_tresureBoxDataInfoList;
	}

	/// <summary>
	/// セーブデータを元マップデータ生成
	/// </summary>
	public void CreateMapDataForSaveData()
	{
		// データ初期化
		InitMapData();

		// Restores a floor from saved data instead of generating one. The room rules and rate list
		// are prepared at the end, so CreateEnemyPop also works after a load.
		SaveDungeonData saveDungoenData = ga.SingletonMono<SaveDataManager>.instance.SaveDungeonData;

		// The saved dimensions drive the loops, so the grid InitMapData allocated must be at least
		// this large.
		int w = saveDungoenData.m_mapXNum;
		int h = saveDungoenData.m_mapYNum;

		/////////////////////////////
		// マップデータ
		/////////////////////////////
		SaveDungeonMapData saveMapData;
		for(int x = 0; x < w; x++)
		{
			for(int y = 0; y < h; y++)
			{
				saveMapData = ga.SingletonMono<SaveDataManager>.instance.GetMapData(x,y);
				// Saved integers are cast back to enum ids. Each cell's sides and tile id are
				// restored directly, so the coarse grid stays all NONE and the 3D/2D conversion
				// does not run on this path.
				m_mapData[x,y].Id = (DungeonDefine.eMap2dId)saveMapData.m_Id2d;
				m_mapData[x,y].SideTop = (DungeonDefine.eMap3dId)saveMapData.m_SideTop3d;
				m_mapData[x,y].SideBottom = (DungeonDefine.eMap3dId)saveMapData.m_SideBottom3d;
				m_mapData[x,y].SideRight = (DungeonDefine.eMap3dId)saveMapData.m_sideRight3d;
				m_mapData[x,y].SideLeft = (DungeonDefine.eMap3dId)saveMapData.m_SideLeft3d;
				m_mapData[x,y].IsVisibleNormalMask = saveMapData.m_bVisibleNormalMask;
			}
		}

		/////////////////////////////
		// 部屋データ
		/////////////////////////////
		SaveDungeonRoomData[] saveRoomData = saveDungoenData.m_roomData;
		int roomNum = saveDungoenData.m_roomDataNum;
		for(int saveIndex = 0; saveIndex < roomNum; ++saveIndex)
		{
			// Saved rooms are stored as position plus size. Adding the size gives the far edges
			// AddRoom expects, and AddRoom converts back; for example x 3 with w 6 passes right 9.
			AddRoom((int)saveRoomData[saveIndex].m_rect.m_x,(int)saveRoomData[saveIndex].m_rect.m_y,
				    (int)(saveRoomData[saveIndex].m_rect.m_x + saveRoomData[saveIndex].m_rect.m_w),(int)(saveRoomData[saveIndex].m_rect.m_y+saveRoomData[saveIndex].m_rect.m_h));

			// モンスターハウス設定
			m_roomData.DataList[saveIndex].IsMonsterHouse = saveRoomData[saveIndex].m_bMonsterHouse;
		}
		// The monster-house count is recounted from the restored flags rather than read from the
		// save.
		m_roomData.MounsterHouseNum = 0;
		for(int dataIndex = 0; dataIndex < roomNum; ++dataIndex)
		{
			if(m_roomData.DataList[dataIndex].IsMonsterHouse)
			{
				++m_roomData.MounsterHouseNum;
			}
		}

		/////////////////////////////
		// 敵情報
		/////////////////////////////
		SaveDungeonEnemyData[] saveEnemyData = saveDungoenData.m_enemyData;
		int saveEnemyNum = saveDungoenData.m_enemyDataNum;
		for(int saveIndex = 0; saveIndex < saveEnemyNum; ++saveIndex)
		{
			// Each saved enemy is rebuilt with its own HP, state and AI instead of going through
			// the weighted draw.
			CreateEnemyFromSaveData(saveEnemyData[saveIndex]);
		}

		////////////////////////////
		// 階段情報
		////////////////////////////
		SaveDungeonStairData saveStairData = saveDungoenData.m_stairData;
		// The stairs go back to their saved cell; no placement search runs.
		m_stairsData.Position.X = saveStairData.m_posX;
		m_stairsData.Position.Y = saveStairData.m_posY;

		/////////////////////////////
		// 宝箱情報
		/////////////////////////////
		SaveDungeonTreasureBoxData[] saveTreasureBoxData = saveDungoenData.m_treasureBoxData;
		int saveTreasureBoxNum = saveDungoenData.m_treasureBoxDataNum;
		for(int saveIndex = 0; saveIndex < saveTreasureBoxNum; ++saveIndex)
		{
			// １宝箱でのデータ取得
			SaveDungeonTreasureBoxData data = saveTreasureBoxData[saveIndex];
			TreasureBoxDataInfo info = new TreasureBoxDataInfo();
			info.IsOpen = data.m_bOpen;
			info.Position.X = data.m_posX;
			info.Position.Y = data.m_posY;
			// 宝箱１つ内のアイテムデータ数分
			SaveDungeonItemData itemData;
			// An item id of 0 ends the box's item list; entries after the first zero are ignored.
			for(int itemIndex = 0; itemIndex < data.m_itemData.Length; ++itemIndex)
			{
				itemData = data.m_itemData[itemIndex];
				if(itemData.m_itemId == 0)
				{
					// アイテムが入ってない、ループ終了
					break;
				}
				TreasureBoxDataInfo.ItemData dataInfo = new TreasureBoxDataInfo.ItemData();
				dataInfo.m_itemId = itemData.m_itemId;
				dataInfo.m_itemNum = itemData.m_itemNum;

				info.ItemDataList.Add(dataInfo);

			}// 宝箱１つ内のアイテムデータ数分 最後

			m_tresureBoxDataInfoList.Add(info);

		}// 宝箱の数分 最後


		/////////////////////////////
		// ユーザー情報
		/////////////////////////////
		UserData userdata = ga.SingletonMono<GameManager>.instance.UserData;
		// Position and facing come from the save; CreatePlayerPosition is not used on this path.
		userdata.Position.X = saveDungoenData.m_posX;
		userdata.Position.Y = saveDungoenData.m_posY;
		userdata.Direction = (UserData.eDirection)saveDungoenData.m_direction;
		
		/************************************************/
		// マップ情報登録
		/************************************************/
		DungeonDataInfo.MapInfo mapInfo = ga.SingletonMono<GameManager>.instance.DungeonDataInfo.Map;
		mapInfo.MapData = m_mapData;
		mapInfo.RoomData = m_roomData;
		mapInfo.EnemyDataList = m_enemyDataList;
		mapInfo.StairsData = m_stairsData;
		mapInfo.TresureBoxDataList = m_tresureBoxDataInfoList;

		////////////////////
		// 部屋作成設定
		////////////////////
		CreateRoomSettings();

		// 各種データ生成
		if (m_rateDataList == null) {
			// Created here as well, because CreateEnemyPop uses it after a load.
			m_rateDataList = new List<RateData>();
		}
	}

	/// <summary>
	/// 部屋作成設定
	/// </summary>
	private void CreateRoomSettings()
	{
		if(m_roomSettings == null)
		{
			m_roomSettings = new RoomSettings();
		}

		// Slots are filled only while null, so the rules are built once per factory and reused;
		// only the monster-house room index is rewritten on each call. NORMAL: random room, no
		// door-adjacent cells, no monster-house rooms, not the player's cell, and the player's
		// room is allowed.
		if(m_roomSettings.DataList[(int)RoomSettings.eType.NORMAL] == null)
		{
			//通常
			m_roomSettings.DataList[(int)RoomSettings.eType.NORMAL] = new RoomSettings.Data(
				0,						
				10,						
				true,					
				true,					
				true,					
				true,					
				false);					
		}

		if(m_roomSettings.DataList[(int)RoomSettings.eType.PLAYER] == null)
		{
			// プレイヤー
			m_roomSettings.DataList[(int)RoomSettings.eType.PLAYER] = new RoomSettings.Data(
				0,						// 部屋のインデックス0
				10,						// リトライ回数10
				true,					// ドア前は禁止
				true,					// モンスターハウスを禁止
				true,					// ランダムな部屋を選出
				false,					// プレイヤーとの重なりは無視する
				false);					// プレイヤーが存在している部屋もOK
		}

		if(m_roomSettings.DataList[(int)RoomSettings.eType.STAIRS] == null)
		{
			// 階段
			m_roomSettings.DataList[(int)RoomSettings.eType.STAIRS] = new RoomSettings.Data(
				0,						// 部屋のインデックス0
				10,						// リトライ回数10
				true,					// ドア前は禁止
				false,					// モンスターハウスもOK
				true,					// ランダムな部屋を選出
				true,					// プレイヤーとかぶらない
				false);					// プレイヤーが存在している部屋もOK

		}

		if(m_roomSettings.DataList[(int)RoomSettings.eType.STAIRS2] == null)
		{
			// 階段2
			m_roomSettings.DataList[(int)RoomSettings.eType.STAIRS2] = new RoomSettings.Data(
				0,						// 部屋のインデックス0
				10,						// リトライ回数10
				true,					// ドア前は禁止
				false,					// モンスターハウスもOK
				true,					// ランダムな部屋を選出
				true,					// プレイヤーとかぶらない
				true);					// プレイヤーが存在している部屋はNG
		}

		// The monster-house rule uses a fixed room (m_roomIndex, set below) and does not exclude
		// monster-house rooms, since it targets one.
		if(m_roomSettings.DataList[(int)RoomSettings.eType.MONSTER_HOUSE] == null)
		{
			// モンスターハウス
			m_roomSettings.DataList[(int)RoomSettings.eType.MONSTER_HOUSE] = new RoomSettings.Data(
				0,						
				10,						
				true,					
				false,					
				false,					
				true,					
				false);					
		}

		// The enemy-pop rule is NORMAL plus exclusion of the room the player stands in.
		if (m_roomSettings.DataList[(int)RoomSettings.eType.ENEMY_POP] == null) {
			// 敵湧き
			m_roomSettings.DataList[(int)RoomSettings.eType.ENEMY_POP] = new RoomSettings.Data(
				0,						
				10,						
				true,					
				true,					
				true,					
				true,					
				true);					
		}		
		
		// モンスターハウスになってる部屋の探索
		int roomIndex = 0;
		RoomDataInfo roomData = m_roomData;
		// The scan for the first flagged room runs only when the count has reached
		// DungeonDefine.LIMIT_MONSTER_HOUSE_NUM; otherwise the index stays 0.
		if(roomData.MounsterHouseNum >= DungeonDefine.LIMIT_MONSTER_HOUSE_NUM)
		{
			foreach (RoomDataInfo.Data data in m_roomData.DataList) 
			{
				if(data.IsMonsterHouse)
				{
					break;
				}
				++roomIndex;
			}
		}
		// CreateMonsterHouse reads this index to choose the room it fills.
		m_roomSettings.DataList[(int)RoomSettings.eType.MONSTER_HOUSE].m_roomIndex = roomIndex;
	}

	/// <summary>
	/// 部屋作成
	/// </summary>
	private void CreateRoom()
	{
		int minimumRoomSize = m_dgData.MinimumRoomSize;
		int w;
		int h;
		int x;
		int y;
		int xMax;
		int yMax;
		int range_w;
		int range_h;

		// 矩形数分ループし、矩形情報を埋める
		int marginBetweenRectRoom = m_dgData.MarginBetweenRectRoom;
		foreach(RectInfo rectInfo in m_rectList)
		{

			// Span left for the room after the margin on both sides, capped by the floor's
			// maximum. A rectangle 0..20 with margin 2 gives 16.
			range_w = (int)rectInfo.m_rect.xMax - (int)rectInfo.m_rect.xMin - (marginBetweenRectRoom * 2);
			range_h = (int)rectInfo.m_rect.yMax - (int)rectInfo.m_rect.yMin - (marginBetweenRectRoom * 2);	

			if(range_w > m_dgData.DungeonFloorData.m_maxRoomRangeWidth)
			{
				range_w = m_dgData.DungeonFloorData.m_maxRoomRangeWidth;
			}
			if(range_h > m_dgData.DungeonFloorData.m_maxRoomRangeHeight)
			{
				range_h = m_dgData.DungeonFloorData.m_maxRoomRangeHeight;
			}

			// 矩形内で部屋の幅と高さをランダムに決める
			w = AdjustmentRandomRange(minimumRoomSize,range_w + 1);
			h = AdjustmentRandomRange(minimumRoomSize,range_h + 1);

			// 部屋の位置を決める
			// 矩形の最小位置にランダムで部屋をはめる。
			x = AdjustmentRandomRange((int)rectInfo.m_rect.xMin + marginBetweenRectRoom,(int)rectInfo.m_rect.xMax - marginBetweenRectRoom - w + 1);
			xMax = x + w;
			y = AdjustmentRandomRange((int)rectInfo.m_rect.yMin + marginBetweenRectRoom,(int)rectInfo.m_rect.yMax - marginBetweenRectRoom - h + 1);
			yMax = y + h;

			// 矩形情報に部屋情報をマッピング
			rectInfo.m_room = AddRoom(x,y,xMax,yMax);
		}

		// 部屋情報で2dマップにマッピング
		foreach(RoomDataInfo.Data roomData in m_roomData.DataList)
		{
			// Room cells become FLOOR over the half-open area [xMin, xMax) × [yMin, yMax).
			var room = roomData.Rect;
			for(int i_x = (int)room.xMin; i_x < (int)room.xMax; i_x++)
			{
				for(int i_y = (int)room.yMin; i_y < (int)room.yMax; i_y++)
				{
					m_mapDataBase[i_x, i_y] = eMap2dBaseId.FLOOR;
				}
			}
		}

		// モンスターハウスにするかを決める	フロア情報
		DungeonFloorData.Param p = m_dgData.DungeonFloorData;
		foreach (RoomDataInfo.Data roomData in m_roomData.DataList) 
		{
			// Random.Range(0, 100) yields 0 to 99. A rate of 30 therefore flags about 30 % of the
			// rooms rolled; 0 flags none and 100 flags every one.
			roomData.IsMonsterHouse = Random.Range(0,100) < p.m_rateAppearMonsterHouse;
			if(roomData.IsMonsterHouse)
			{
				++ m_roomData.MounsterHouseNum;
				// Rolling stops once the limit is reached, so later rooms are not rolled at all.
				if(m_roomData.MounsterHouseNum >= DungeonDefine.LIMIT_MONSTER_HOUSE_NUM)
				{
					// 要素変更制限
					break;
				}
			}
		} // モンスターハウス決定　ここまで
	}

	/// <summary>
	/// 各矩形の部屋情報を通路に変換する
	/// </summary>
	private void RegistPassage()
	{
		RectInfo currentRectInfo = null;
		RectInfo searchRectInfo = null;
		// Each unordered pair of rectangles is checked once, with j starting after i.
		for(int i = 0, max = m_rectList.Count; i < max - 1; i++)
		{
			// 全矩形情報を基準矩形に変換
			currentRectInfo = m_rectList[i];
			
			for(int j = i+1; j < max; j++)
			{
				// 矩形（入れ替わる）
				searchRectInfo = m_rectList[j];

				int left1	= (int)currentRectInfo.m_rect.xMin;
				int right1	= (int)currentRectInfo.m_rect.xMax;
				int bottom1	= (int)currentRectInfo.m_rect.yMax;
				int top1	= (int)currentRectInfo.m_rect.yMin;

				bool coupled = false;
				// 上と下を検索
				for(int x = (int)searchRectInfo.m_rect.xMin + 1; x <= (int)searchRectInfo.m_rect.xMax - 1; x++)
				{
					// Looks for an inner column of the other rectangle that lies strictly inside
					// this one's x range, which means real overlap rather than a shared corner.
					// Overlap alone is not enough: an equal top or bottom edge is also required,
					// otherwise the pair is not coupled vertically. Example: this rectangle x
					// 0..12, y 0..10 and the other x 5..20, y 10..30; column 6 overlaps and 10
					// equals 10, so COUPLE_BOTTOM.
					if(left1 < x && right1 > x)
					{
						if(top1 != (int)searchRectInfo.m_rect.yMax && bottom1 != (int)searchRectInfo.m_rect.yMin)
						{
							break;
						}

						int direction = COUPLE_BOTTOM;
						if(top1 == (int)searchRectInfo.m_rect.yMax)
						{
							direction = COUPLE_TOP;
						}

						AddCouple(direction,currentRectInfo,searchRectInfo);
						coupled = true;
						break;
					}
				}
				// A pair already coupled top/bottom is not tested for left/right.
				if(coupled)
				{
					continue;
				}
				// 左と右を検索 
				for(int y = (int)searchRectInfo.m_rect.yMin + 1; y <= (int)searchRectInfo.m_rect.yMax - 1; y++)
				{
					// Same test along rows for a shared left or right edge; COUPLE_LEFT applies
					// when the other rectangle's right edge equals this one's left edge.
					if(top1 < y && bottom1 > y)
					{
						if(right1 != (int)searchRectInfo.m_rect.xMin && left1 != (int)searchRectInfo.m_rect.xMax)
						{
							break;
						}

						int direction = COUPLE_RIGHT;
						if(left1 == (int)searchRectInfo.m_rect.xMax)
						{
							direction = COUPLE_LEFT;
						}

						AddCouple(direction,currentRectInfo,searchRectInfo);
						coupled = true;
						break;

					}
				}
				if(coupled)
				{
					continue;
				}
			}
		}
	}

	/// <summary>
	/// 通路情報削除
	/// </summary>
	private void RemoveRegistPassage()
	{
		if(m_coupleList == null || m_coupleList.Count == 0)
		{
			// 通路情報がない場合は処理しない
			return;
		}
		
		if(m_roomData == null || m_roomData.DataList.Count == 0)
		{
			// 部屋情報がない場合は処理しない
			return;
		}

		// A connected set of n rooms needs at least n - 1 couples, so any couple beyond that may
		// be removed. Six rooms and 8 couples allow up to 2 removals.
		int coupleNum = m_coupleList.Count;			// 通路方向があるカップルの数
		int roomNum = m_roomData.DataList.Count;	// 部屋の数
		int connectionNum = roomNum - 1;			// 無駄のない最小矩形数
		int removeNum = coupleNum - connectionNum;		// 削除できる数
		
		// 削除の必要がないので、処理終了
		if(removeNum == 0)
		{
			return;
		}

		// 削除するカップルの数を決めて、ランダムにカップルを削除していく
		int selectCount = UnityEngine.Random.Range(1, removeNum + 1);
		int selectListIndex;
		for(int count = 1; count <= selectCount; count++)
		{
			// 削除する番号をピック
			selectListIndex = UnityEngine.Random.Range(0, coupleNum);
			
			// 削除するカップルを一時退避させる
			CoupleInfo coupleTemp = m_coupleList[selectListIndex];
			// After the removal, a flood fill starting from the first remaining couple tags every
			// reachable rectangle with the attempt number. The tag is new on each attempt because
			// count increases, so no tags need resetting. If any rectangle keeps an older tag, the
			// graph has split and the couple goes back at its old index.
			m_coupleList.RemoveAt(selectListIndex);
			
			// まず、検索のトラースとして、部屋どうしで連結情報をセットする
			checkConnect(m_coupleList[0].m_rect0, count);
			
			// 全部屋接続されているか検査
			if(!IsAllRoomConnect())
			{
				// 接続部屋数の条件をクリアしなかった場合は、戻す
				m_coupleList.Insert(selectListIndex, coupleTemp);
			}
			else
			{
				// 次の配管をするケースへ
				coupleNum = m_coupleList.Count;
				
				// 削除できないので処理終了
				if(coupleNum - connectionNum == 0)
				{
					// Stops once exactly n - 1 couples remain.
					return;
				}
			}
		}
	}

	/// <summary>
	/// 全ての矩形連結情報を検査して同じ連結情報にする
	/// </summary>
	/// <param name="searchRectInfo"></param>
	/// <param name="connectNo"></param>
	private void checkConnect(RectInfo searchRectInfo, int connectNo)
	{
		// A rectangle that already carries this tag has been visited; this stops recursion around
		// cycles of couples.
		if(searchRectInfo.m_connectNo == connectNo)
		{
			return;
		}
		
		// The rectangle is tagged before recursing, so a neighbour leading back here returns at
		// once. Recursion depth can reach the rectangle count.
		searchRectInfo.m_connectNo = connectNo;	
		foreach(CoupleInfo coupleInfo in m_coupleList)
		{
			if(searchRectInfo == coupleInfo.m_rect0)
			{
				checkConnect(coupleInfo.m_rect1, connectNo);
				continue;
			}
			
			if(searchRectInfo == coupleInfo.m_rect1)
			{
				checkConnect(coupleInfo.m_rect0, connectNo);
				continue;
			}
		}
	}
	
	/// <summary>
	/// 部屋が全て接続しているかチェック
	/// </summary>
	/// <returns></returns>
	private bool IsAllRoomConnect()
	{
		if(m_rectList == null || m_rectList.Count == 0)
		{
			// 矩形情報がない場合は処理しない
			Debug.Log("矩形情報が無い");
			// With no rectangles there is nothing to disconnect.
			return true;
		}

		// すべての部屋情報を探索し、同じ情報がなかった場合はFalse
		int connectNo = m_rectList[0].m_connectNo;
		foreach(RectInfo rectInfo	in m_rectList)
		{
			// 部屋の連結情報が
			if(connectNo != 	rectInfo.m_connectNo)
			{
				return false;
			}
		}
		return true;
	}

	// 通路の作成
	private void CreatePassage()
	{
		int x0, y0, x1, y1;
		
		foreach(CoupleInfo coupleInfo in m_coupleList)
		{
			// 部屋情報が存在しているでカップル情報を一度部屋に変える必要がある。
			if(coupleInfo.m_direction == COUPLE_BOTTOM)
			{
				// 下の場合
				do{
					// BOTTOM means rectangle 1 lies below rectangle 0. The exit column is drawn
					// from xMin + 1 to xMax - 2 of room 0, keeping off its corner columns (room x
					// 3..9 gives 4 to 7). It is redrawn while a neighbouring cell on the room's
					// bottom row is already PASSAGE, so two exits are not placed side by side.
					x0 = AdjustmentRandomRange((int)coupleInfo.m_rect0.m_room.xMin + 1,(int)coupleInfo.m_rect0.m_room.xMax - 1);
				}while(m_mapDataBase[x0 - 1, (int)coupleInfo.m_rect0.m_room.yMax - 1] == eMap2dBaseId.PASSAGE || 
				       m_mapDataBase[x0 + 1, (int)coupleInfo.m_rect0.m_room.yMax - 1] == eMap2dBaseId.PASSAGE);

				// The entry column into room 1 is drawn the same way, checked against room 1's top
				// row.
				do{
					x1 = AdjustmentRandomRange((int)coupleInfo.m_rect1.m_room.xMin + 1,(int)coupleInfo.m_rect1.m_room.xMax - 1);
				}while(m_mapDataBase[x1 - 1, (int)coupleInfo.m_rect1.m_room.yMin] == eMap2dBaseId.PASSAGE || 
				       m_mapDataBase[x1 + 1, (int)coupleInfo.m_rect1.m_room.yMin] == eMap2dBaseId.PASSAGE);

				// Both values are the shared boundary between the two rectangles, so the
				// connecting run lies on that line, outside both rooms.
				y0 = (int)coupleInfo.m_rect0.m_rect.yMax;
				y1 = (int)coupleInfo.m_rect1.m_rect.yMin;

				// Joins the exit and entry columns along the boundary.
				SetPassage(x0, y0, x1, y1);

				SetPassage(x0, (int)coupleInfo.m_rect0.m_room.yMax - 1, x0, y0 );	// とりあえず部屋を抜けるまで通路を伸ばす
				// Stub from room 1's top row up to the boundary; CreateDoor later turns its room
				// cell into DOOR.
				SetPassage(x1, (int)coupleInfo.m_rect1.m_room.yMin, x1, y1 );

			}
			else if(coupleInfo.m_direction == COUPLE_TOP)
			{
				// 上の場合
				do{
					// TOP mirrors BOTTOM: rectangle 1 lies above, so room 0 is left through its
					// top row and room 1 is entered through its bottom.
					x0 = AdjustmentRandomRange((int)coupleInfo.m_rect0.m_room.xMin + 1,(int)coupleInfo.m_rect0.m_room.xMax - 1);
				}while(m_mapDataBase[x0 - 1, (int)coupleInfo.m_rect0.m_room.yMin] == eMap2dBaseId.PASSAGE || 
				       m_mapDataBase[x0 + 1, (int)coupleInfo.m_rect0.m_room.yMin] == eMap2dBaseId.PASSAGE);
				do{
					x1 = AdjustmentRandomRange((int)coupleInfo.m_rect1.m_room.xMin + 1,(int)coupleInfo.m_rect1.m_room.xMax - 1);
				}while(m_mapDataBase[x1 - 1, (int)coupleInfo.m_rect1.m_rect.yMax - 1] == eMap2dBaseId.PASSAGE || 
				       m_mapDataBase[x1 + 1, (int)coupleInfo.m_rect1.m_rect.yMax - 1] == eMap2dBaseId.PASSAGE);
				y0 = (int)coupleInfo.m_rect0.m_rect.yMin;
				y1 = (int)coupleInfo.m_rect1.m_rect.yMax;
				
				SetPassage(x0, y0, x1, y1);
				
				SetPassage(x0, (int)coupleInfo.m_rect0.m_room.yMin, x0, y0 );
				SetPassage(x1, (int)coupleInfo.m_rect1.m_room.yMax - 1, x1, y1 );
			}
			else if(coupleInfo.m_direction == COUPLE_RIGHT)
			{
				// 右の場合
				do{
					// RIGHT means rectangle 1 lies to the right. Exit rows are drawn from yMin + 1
					// to yMax - 2 and checked against room 0's right column; entry rows are
					// checked against room 1's left column.
					y0 = AdjustmentRandomRange((int)coupleInfo.m_rect0.m_room.yMin + 1,(int)coupleInfo.m_rect0.m_room.yMax - 1);
				}while(m_mapDataBase[(int)coupleInfo.m_rect0.m_room.xMax - 1, y0 - 1] == eMap2dBaseId.PASSAGE || 
				       m_mapDataBase[(int)coupleInfo.m_rect0.m_room.xMax - 1, y0 + 1] == eMap2dBaseId.PASSAGE);
				do{
					y1 = AdjustmentRandomRange((int)coupleInfo.m_rect1.m_room.yMin + 1,(int)coupleInfo.m_rect1.m_room.yMax - 1);				
				}while(m_mapDataBase[(int)coupleInfo.m_rect1.m_room.xMin, y1 - 1] == eMap2dBaseId.PASSAGE || 
				       m_mapDataBase[(int)coupleInfo.m_rect1.m_room.xMin, y1 + 1] == eMap2dBaseId.PASSAGE);

				// Both x values are the shared vertical boundary.
				x0 = (int)coupleInfo.m_rect0.m_rect.xMax;
				x1 = (int)coupleInfo.m_rect1.m_rect.xMin;
				SetPassage(x0, y0, x1, y1);
				
				SetPassage((int)coupleInfo.m_rect0.m_room.xMax - 1, y0,	x0, y0 );
				SetPassage((int)coupleInfo.m_rect1.m_room.xMin, y1,	x1, y1 );
			}
			else if(coupleInfo.m_direction == COUPLE_LEFT)
			{
				// LEFT mirrors RIGHT.
				do{
					y0 = AdjustmentRandomRange((int)coupleInfo.m_rect0.m_room.yMin + 1,(int)coupleInfo.m_rect0.m_room.yMax - 1);				
				}while(m_mapDataBase[(int)coupleInfo.m_rect0.m_room.xMin, y0 - 1] == eMap2dBaseId.PASSAGE || 
				       m_mapDataBase[(int)coupleInfo.m_rect0.m_room.xMin, y0 + 1] == eMap2dBaseId.PASSAGE);
				do{
					y1 = AdjustmentRandomRange((int)coupleInfo.m_rect1.m_room.yMin + 1,(int)coupleInfo.m_rect1.m_room.yMax - 1);				
				}while(m_mapDataBase[(int)coupleInfo.m_rect1.m_room.xMax - 1, y1 - 1] == eMap2dBaseId.PASSAGE || 
				       m_mapDataBase[(int)coupleInfo.m_rect1.m_room.xMax - 1, y1 + 1] == eMap2dBaseId.PASSAGE);
				x0 = (int)coupleInfo.m_rect0.m_rect.xMin;
				x1 = (int)coupleInfo.m_rect1.m_rect.xMax;
				SetPassage(x0, y0, x1, y1);
				SetPassage((int)coupleInfo.m_rect0.m_room.xMin, y0,	x0, y0 );
				SetPassage((int)coupleInfo.m_rect1.m_room.xMax - 1, y1,	x1, y1 );
			}
		}
	}
	
	/// <summary>
	/// パッセージ設置
	/// </summary>
	/// <param name="i_x0"></param>
	/// <param name="i_y0"></param>
	/// <param name="i_x1"></param>
	/// <param name="i_y1"></param>
	private void SetPassage(int i_x0, int i_y0, int i_x1, int i_y1)
	{
		// Bounds are normalised first. Each branch then draws one horizontal and one vertical run
		// forming an L through both endpoints, and together the four branches cover every ordering
		// of the inputs. Example: (2, 5) to (8, 3) takes the first branch, giving row 5 from x 2
		// to 8, then column 8 from y 3 to 5. Equal y values, as on a boundary, give a straight
		// run.
		int x0 = Mathf.Min(i_x0,i_x1);
		int x1 = Mathf.Max(i_x0,i_x1);
		int y0 = Mathf.Min(i_y0,i_y1);
		int y1 = Mathf.Max(i_y0,i_y1);
		if(i_x0 <= i_x1 && i_y0 >= i_y1)
		{
			// Corner at (i_x1, i_y0): along the start's row, then down the end's column.
			for(int i = x0; i <= x1; i++)
				m_mapDataBase[i,y1] = eMap2dBaseId.PASSAGE;
			for(int j = y0; j <= y1; j++)
				m_mapDataBase[x1,j] = eMap2dBaseId.PASSAGE;
		}
		else if(i_x0 > i_x1 && i_y0 > i_y1)
		{
			// Corner at (i_x0, i_y1): along the start's column, then the end's row.
			for(int i = x0; i <= x1; i++)
				m_mapDataBase[i,y0] = eMap2dBaseId.PASSAGE;
			for(int j = y0; j <= y1; j++)
				m_mapDataBase[x1,j] = eMap2dBaseId.PASSAGE;
		}
		else if(i_x0 > i_x1 && i_y0 <= i_y1)
		{
			// Corner at (i_x1, i_y0): along the start's row, then the end's column.
			for(int i = x0; i <= x1; i++)
				m_mapDataBase[i,y0] = eMap2dBaseId.PASSAGE;
			for(int j = y0; j <= y1; j++)
				m_mapDataBase[x0,j] = eMap2dBaseId.PASSAGE;
		}
		else if(i_x0 <= i_x1 && i_y0 < i_y1)
		{
			// Corner at (i_x0, i_y1): along the start's column, then the end's row.
			for(int i = x0; i <= x1; i++)
				m_mapDataBase[i,y1] = eMap2dBaseId.PASSAGE;
			for(int j = y0; j <= y1; j++)
				m_mapDataBase[x0,j] = eMap2dBaseId.PASSAGE;
		}
		
	}

	// ドア生成
	private void CreateDoor()
	{
		// Any PASSAGE cell inside a room becomes DOOR. This is how the stub cells CreatePassage
		// draws into a room's edge row or column become that room's doors.
		foreach(RoomDataInfo.Data data in m_roomData.DataList)
		{
			int xMax = (int)data.Rect.xMax;
			int x = (int)data.Rect.xMin;
			int yMax = (int)data.Rect.yMax;
			int y = (int)data.Rect.yMin;
			
			for(int sx = x; sx < xMax; sx++)
			{
				for(int sy = y; sy < yMax; sy++)
				{
					if(m_mapDataBase[sx,sy] == eMap2dBaseId.PASSAGE)
					{
						m_mapDataBase[sx,sy] = eMap2dBaseId.DOOR;
					}
				}
			}
		}

	}

	// 階段の生成
	private void CreateStairs()
	{
		int x = 0;
		int y = 0;

		// 通常タイプで生成場所のチェック
		int settingType = 
			(UnityEngine.Random.Range(0,10000) < 1000) ? 
				(int)RoomSettings.eType.STAIRS:		// 1000 / 10000の確率で階段の設定、それ以外は階段2の設定
				(int)RoomSettings.eType.STAIRS2;				
		// Random.Range(0, 10000) < 1000 picks STAIRS on 10 % of floors; STAIRS2 additionally
		// rejects the room the player stands in. This runs after CreatePlayerPosition, so the
		// player's cell is already known.
		bool isOk = SearchPosition(ref x, ref y,m_roomSettings.DataList[settingType]);
		if(!isOk)
		{
			// 条件外で場所が見つけられなかった場合はなんでもよいの設定で再検査
			x = y = 0;
			// The fallback scans rooms in order under the same rule instead of drawing at random.
			ForceSearchPosition(ref x, ref y,m_roomSettings.DataList[settingType]);
		}

		m_stairsData.Position.X = x;
		m_stairsData.Position.Y = y;
	}
	
	// プレイヤーの座標決め
	private void CreatePlayerPosition()
	{
		int x = 0;
		int y = 0;
		// The player is placed first among the placed objects; the PLAYER rule does not test the
		// player's own cell or room.
		bool isOk = SearchPosition(ref x, ref y,m_roomSettings.DataList[(int)RoomSettings.eType.PLAYER]);
		if(!isOk)
		{
			// プレイヤーのは絶対作る
			x = y = 0;
			ForceSearchPosition(ref x, ref y,m_roomSettings.DataList[(int)RoomSettings.eType.PLAYER]);
		}

		UserData user = ga.SingletonMono<GameManager>.instance.UserData;
		user.Position.X = x;
		user.Position.Y = y;
		user.PrevPosition.X = x;
		user.PrevPosition.Y = y;
		// The previous position equals the start cell, and facing is reset to NORTH.
		user.Direction = UserData.eDirection.NORTH;
	}

	/// <summary>
	/// 位置を決める
	/// </summary>
	/// <param name="i_positionX"></param>
	/// <param name="i_positionY"></param>
	/// <param name="i_settings"></param>
	private bool SearchPosition(
		ref int i_positionX, 
		ref int i_positionY,
		RoomSettings.Data i_settings)
	{
		// プレイヤーが存在している部屋番号を取得
		int playerExistRoomIndex = AppDefine.INVALID_VALUE;
		// The player's room is computed once, and only when the rule rejects it.
		if(i_settings.m_isCheckPlayerExistRoom)
		{
			playerExistRoomIndex = GetPlayerExistRoomIndex();
		}

		bool isOk	= false;
		int retryCount = i_settings.m_retryCount;	// ランダムで決定できない時の上限増値
		// A room that was rejected, or that failed retryCount tries, makes the outer loop draw a room
		// again, up to retryCount rooms; then the search fails and the caller falls back or skips.
		for(int roomTryCount = 0; !isOk && roomTryCount < retryCount; roomTryCount++)
		{
			// With random rooms, a rejected room is simply redrawn on the next outer pass. With a
			// fixed index, as for the monster house, each pass retries the same room.
			int positionIndex = i_settings.m_isCheckRandomRoom ? UnityEngine.Random.Range(0,m_roomData.DataList.Count) : i_settings.m_roomIndex;

			// プレイヤーが存在している部屋は却下
			if(i_settings.m_isCheckPlayerExistRoom && playerExistRoomIndex == positionIndex)
			{
				continue;
			}

			// モンスターハウス判定
			if(i_settings.m_isCheckMonsterHouse && m_roomData.DataList[positionIndex].IsMonsterHouse)
			{
				// モンスターハウスの場合はキャンセル
				continue;
			}


			// 部屋情報からランダムで座標を決める
			for(int i = 0; i < retryCount; i++)	// レベルデザイン修正必須
			{
				// The cell offset runs from 0 to width - 1, so the cell stays in [xMin, xMax);
				// width 6 gives offsets 0 to 5. With 10 retries this tries at most 10 rooms × 10
				// cells.
				Rect rect = m_roomData.DataList[positionIndex].Rect;

				int positionX = UnityEngine.Random.Range(0,(int)rect.width);
				int positionY = UnityEngine.Random.Range(0,(int)rect.height);
				
				i_positionX = (int)rect.xMin + positionX;
				i_positionY = (int)rect.yMin + positionY;

				// ドア前判定　可否判定
				if(i_settings.m_isCheckDoorFront && IsDoorFront(i_positionX, i_positionY))
				{
					// ドアの前の場合は既定の回数ループする
					continue;
				}
				
				// 指定座標にプレイヤーがいないか検査(かぶらない場合 = false)
				if(i_settings.m_isCheckPlayer && IsOnPlayer(i_positionX, i_positionY))
				{
					continue;
				}


				// 指定座標に階段がいないか検査(かぶらない場合 = false)
				if(IsOnStairs(i_positionX, i_positionY))
				{
					continue;
				}
				
				// 指定座標に宝箱がいないか検査(かぶらない場合 = false)
				if(IsOnTreasureBox(i_positionX, i_positionY))
				{
					continue;
				}

				// 指定座標に敵がいないか検査(かぶらない場合 = false)
				if(IsOnEnemy(i_positionX, i_positionY))
				{
					continue;
				}
				
				// On success the outputs hold the accepted cell. On failure they hold the last
				// cell tried, which is why callers reset them before falling back.
				isOk = true;
				break;
			}


		}
		
		return isOk;
	}

	/// <summary>
	/// 最終手段のMpを走査してまっちしたらさよなら
	/// </summary>
	/// <param name="i_positionX"></param>
	/// <param name="i_positionY"></param>
	/// <param name="i_settings"></param>
	private bool ForceSearchPosition(
		ref int i_positionX, 
		ref int i_positionY,
		RoomSettings.Data i_settings)
	{
		// プレイヤーが存在している部屋番号を取得
		int playerExistRoomIndex = AppDefine.INVALID_VALUE;
		if(i_settings.m_isCheckPlayerExistRoom)
		{
			playerExistRoomIndex = GetPlayerExistRoomIndex();
		}
		
		// Deterministic fallback: rooms in list order, cells column by column (x outer, y inner),
		// and the first cell passing the same checks wins. The rule's retry count and random-room
		// flag are not used here.
		bool isOk	= false;

		// 部屋情報を走査
		for(int i = 0; i < m_roomData.DataList.Count;i++)	// レベルデザイン修正必須
		{
			int positionIndex = i;
			
			// プレイヤーが存在している部屋は却下
			if(i_settings.m_isCheckPlayerExistRoom && playerExistRoomIndex == positionIndex)
			{
				continue;
			}

			// モンスターハウス判定
			if(i_settings.m_isCheckMonsterHouse && m_roomData.DataList[positionIndex].IsMonsterHouse)
			{
				// モンスターハウスの場合はキャンセル
				continue;
			}

			Rect rect = m_roomData.DataList[positionIndex].Rect;

			// 部屋のマップ情報を走査
			for(int x = 0; x < (int)rect.width;x++)
			{
				for(int y = 0; y < (int)rect.height; y++)
				{
					i_positionX = (int)rect.xMin + x;
					i_positionY = (int)rect.yMin + y;

					// ドア前判定　可否判定
					if(i_settings.m_isCheckDoorFront && IsDoorFront(i_positionX, i_positionY))
					{
						continue;
					}
					
					// 指定座標にプレイヤーがいないか検査(かぶらない場合 = false)
					if(i_settings.m_isCheckPlayer && IsOnPlayer(i_positionX, i_positionY))
					{
						continue;
					}

					
					// 指定座標に階段がいないか検査(かぶらない場合 = false)
					if(IsOnStairs(i_positionX, i_positionY))
					{
						continue;
					}
					
					// 指定座標に宝箱がいないか検査(かぶらない場合 = false)
					if(IsOnTreasureBox(i_positionX, i_positionY))
					{
						continue;
					}
					
					// 指定座標に敵がいないか検査(かぶらない場合 = false)
					if(IsOnEnemy(i_positionX, i_positionY))
					{
						continue;
					}
					
					isOk = true;
					return isOk;
				}
			}
		}

		// Returns false when no cell in any allowed room passes; the outputs then hold the last
		// cell scanned.
		return isOk;
	}

	// プレイヤーが存在している部屋検索
	private int GetPlayerExistRoomIndex()
	{
		// INVALID_VALUE is returned when the player's cell does not pass DungeonUtil.IsFloor.
		int result = AppDefine.INVALID_VALUE;

		UserData user = ga.SingletonMono<GameManager>.instance.UserData;

		int x = user.Position.X;
		int y = user.Position.Y;

		// プレイヤーの下が床か？
		if(DungeonUtil.IsFloor(m_mapData[x, y].Id))
		{
			RoomDataInfo.Data data;

			int maxRoom = m_roomData.DataList.Count;
			// Half-open containment test, xMin ≤ x < xMax and the same for y. If no room matches,
			// the loop ends with result equal to the room count, which matches no room index.
			for(result = 0; result < maxRoom; result++)
			{
				data = m_roomData.DataList[result];
				
				if(data.Rect.xMin > x || data.Rect.xMax <= x)
				{
					continue;
				}

				if(data.Rect.yMin > y || data.Rect.yMax <= y)
				{
					continue;
				}

				// ここにきた後はプレイヤーがいる部屋のインデックスが存在
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// ドアの前判定
	/// </summary>
	/// <returns></returns>
	private bool IsDoorFront(int i_positionX, int i_positionY)
	{
		// A cell counts as in front of a door when any of its sides is DOOR.
		// ConvertMap2dBaseIdToMap3dBaseId gives DOOR sides only to door cells facing a passage and
		// to passage cells facing a door, so inside a room this excludes the door cells
		// themselves.
		MapData map = m_mapData[i_positionX, i_positionY];

		bool result = 
			map.SideTop == DungeonDefine.eMap3dId.DOOR || 
			map.SideBottom == DungeonDefine.eMap3dId.DOOR || 
			map.SideLeft == DungeonDefine.eMap3dId.DOOR || 
			map.SideRight == DungeonDefine.eMap3dId.DOOR;
		
		return result;
	}

	/// <summary>
	/// 指定座標に階段がいるか
	/// </summary>
	/// <returns></returns>
	private bool IsOnStairs(int i_positionX, int i_positionY)
	{
		return 	i_positionX == m_stairsData.Position.X && i_positionY == m_stairsData.Position.Y;
	}

	/// <summary>
	/// 指定座標に宝箱がいるか
	/// </summary>
	/// <returns></returns>
	private bool IsOnTreasureBox(int i_positionX, int i_positionY)
	{
		// Linear scan that stops at the first box on the cell.
		bool result = false;
		foreach(TreasureBoxDataInfo data in m_tresureBoxDataInfoList)
		{
			result = i_positionX == data.Position.X && i_positionY == data.Position.Y;
			if(result)
			{
				break;
			}
		}

		return result;
	}

	/// <summary>
	/// 指定座標に敵がいるか
	/// </summary>
	/// <returns></returns>
	private bool IsOnEnemy(int i_positionX, int i_positionY)
	{
		bool result = false;
		foreach(EnemyData data in m_enemyDataList)
		{
			result = i_positionX == data.Position.X && i_positionY == data.Position.Y;
			if(result)
			{
				break;
			}
		}
		
		return result;
	}

	/// <summary>
	/// 主人公のプレイヤー座標にいるか
	/// </summary>
	/// <returns></returns>
	private bool IsOnPlayer(int i_positionX, int i_positionY)
	{
		// Reads the live player position from the game manager.
		UserData user = ga.SingletonMono<GameManager>.instance.UserData;	
		return i_positionX == user.Position.X && i_positionY == user.Position.Y;
	}

	
	// 宝箱の生成
	private void CreateTreasureBox()
	{
		// Both bounds come from m_minTreasureBoxNum, so the count equals that value; with 3,
		// Range(3, 4) returns 3.
		int createNum = Random.Range(m_dgData.DungeonFloorData.m_minTreasureBoxNum,m_dgData.DungeonFloorData.m_minTreasureBoxNum + 1);
		CreateTreasureBox(createNum,m_roomSettings.DataList[(int)RoomSettings.eType.NORMAL]);
	}
	private void CreateTreasureBox(int i_createNum, RoomSettings.Data i_roomSettings)
	{
		if(m_roomData == null || m_dgData == null)
		{
			return;
		}

		int x = 0;
		int y = 0;
		bool isOk = false;
		for(int i = 0; i < i_createNum; i++)
		{
			// Stops at the floor-wide cap; monster-house boxes count toward it too because they
			// share the list.
			if(m_tresureBoxDataInfoList.Count >= DungeonDefine.FLOOR_TREASURE_BOX_NUM)
			{
				break;
			}

			// A failed search skips this box without a retry, so fewer boxes than requested may
			// appear.
			isOk = SearchPosition(ref x, ref y, i_roomSettings);
			if(!isOk)
			{
				continue;
			}

			TreasureBoxDataInfo data = new TreasureBoxDataInfo();
			DecideTreasureBox(data);
			data.Position.X = x;
			data.Position.Y = y;

			m_tresureBoxDataInfoList.Add(data);
		}
	}

	/// <summary>
	/// 宝箱の内容物を決める
	/// </summary>
	private void DecideTreasureBox(TreasureBoxDataInfo i_data)
	{
		DungeonFloorTreasureBoxTableData.Param	param = m_dgData.DungeonFloorTreasureBoxTableData;
		DungeonFloorData.Param					second = m_dgData.DungeonFloorData;

		// 抽選回数を決める
		int openNum = 1;
		// The item count starts at 1, and each of maxRelotteryNum rolls below relotteryRate adds
		// one. With 3 rolls at 40, a box holds 1 to 4 items, 2.2 on average.
		int maxRelotteryNum = second.m_maxRelotteryNum;			// 抽選する回数の限度
		int relotteryRate = second.m_relotteryRate;	// 再抽選で追加レートが加算される契機(0-100)
		for(int i = 0; i < maxRelotteryNum; i++)
		{
			// 再抽選は１００分率
			int relotteryRateRangeMax = 100;
			int result = Random.Range(0,relotteryRateRangeMax);
			if(result < relotteryRate)
			{
				openNum++;
			}
		}

		// レート管理リストを沿わせる　※毎回newだとGCかかる
		m_rateDataList.Clear();

		// アイテム出現用の加算レートを作る
		int rangeMax = 0;		// 排出番号範囲
		int appearRate = 0;		// 排出
		int maxPattern = AppDefine.DUNGEON_FLOOR_TREASURE_BOX_PATTERN_NUM;
		// Builds cumulative thresholds over the non-zero patterns. Rates 10, 0 and 30 give entries
		// (0, 10) and (2, 40) with rangeMax 40, so pattern 0 wins 25 % of draws and pattern 2 wins
		// 75 %.
		for(int i = 0; i < maxPattern; i++)
		{
			appearRate = param.m_detail[i].m_appearRate;
			if(appearRate == 0)
			{
				continue;
			}

			rangeMax += appearRate;	// 排出レート加算
			m_rateDataList.Add(new RateData(i, rangeMax));
		}


		// 処理停止
		if(m_rateDataList.Count == 0)
		{
			// なにか間違っているかもしれないので
			return;
		}

		// Each draw takes the first entry that has not been picked yet and whose threshold exceeds
		// the draw, so a pattern appears at most once per box. A draw landing on an already-picked
		// band falls through to a later unpicked one, or adds nothing if none remains; draw 5
		// after pattern 0 was taken yields pattern 2.
		for(int i = 0; i < openNum; i++)	// 宝箱の中のアイテム数分ループ
		{
			// アイテム選定
			int selectRate = Random.Range(0,rangeMax);
			foreach(RateData temp in m_rateDataList)
			{
				if(temp.m_selectCount != 0)
				{
					continue;
				}

				if(selectRate >= temp.m_rateSum)
				{
					continue;
				}

				DungeonFloorTreasureBoxTableData.Detail detail = param.m_detail[temp.m_index];
				
				TreasureBoxDataInfo.ItemData itemData = new TreasureBoxDataInfo.ItemData();
				itemData.m_itemId = detail.m_itemId;
				// The quantity range includes both bounds.
				itemData.m_itemNum = Random.Range(detail.m_minItemNum, detail.m_maxItemNum + 1);
				
				i_data.ItemDataList.Add(itemData);

				temp.m_selectCount++;	// 重複不可選定カウントを進める

				break;
			}
		}
	}


	// 敵の生成
	private void CreateEnemy()
	{
		// Inclusive range; a zero draw creates no ordinary enemies.
		int createNum = Random.Range(m_dgData.DungeonFloorData.m_minAppearEnemyNum,m_dgData.DungeonFloorData.m_maxAppearEnemyNum + 1);
		if(createNum == 0) return;

		CreateEnemy(createNum, m_roomSettings.DataList[(int)RoomSettings.eType.NORMAL]);
	}

	private void CreateEnemy(int i_createNum, RoomSettings.Data i_roomSettings)
	{
		// レート管理リストを沿わせる　※毎回newだとGCかかる
		m_rateDataList.Clear();

		// 敵用の加算レートを作る
		int rangeMax = 0;		// 排出番号範囲
		int maxUintage = 100;
		int maxPattern = AppDefine.DUNGEON_FLOOR_MONSTER_PATTERN_NUM;
		DungeonFloorMonsterTableData.Param param = m_dgData.DungeonFloorMonsterTableData;
		DungeonFloorMonsterTableData.Detail detail;
		for(int i = 0; i < maxPattern; i++)
		{
			detail = param.m_detail[i];
			// Rate 100 marks the boss pattern, which CreateEnemyBoss handles; rate 0 never
			// appears.
			if(detail.m_appearRate == 0 || detail.m_appearRate == 100)	// ボスは除外
			{
				continue;
			}

			// Multiplying by 100 scales every threshold equally, so the odds are unchanged. Rates
			// 20 and 60 give thresholds 2000 and 8000, and a draw below 2000 (25 %) selects the
			// first pattern.
			rangeMax += detail.m_appearRate * maxUintage;	// 排出レート加算
			m_rateDataList.Add(new RateData(i, rangeMax));
		}

		// 処理停止
		if(m_rateDataList.Count == 0)
		{
			// なにか間違っているかもしれないので
			return;
		}

		int rate = 0;
		int enemyId = 0;
		int moveTypeId = 0;
		int x = 0;
		int y = 0;
		bool isOk = false;
		for(int i = 0; i < i_createNum; i++)
		{
			// Stops at the floor-wide enemy cap, which the boss and monster-house spawns share.
			if(m_enemyDataList.Count >= DungeonDefine.FLOOR_ENEMY_NUM)
			{
				// 敵制限
				break;
			}

			// The position is found before the type is drawn; if no cell is found, this enemy is
			// skipped.
			isOk = SearchPosition(ref x, ref y, i_roomSettings);
			if(!isOk)
			{
				continue;	// 見つけられなかったときは無視
			}

			// 敵を出す
			rate = UnityEngine.Random.Range(0,rangeMax);
			enemyId = 0;
			moveTypeId = 0;
			// Unlike treasure picks, already-selected patterns stay eligible, so the same enemy
			// type can appear many times; the count only records how often it was picked.
			foreach(RateData temp in m_rateDataList)
			{
				if(rate >= temp.m_rateSum)
				{
					continue;
				}

				// ここに来る＝ここのIdが敵データ
				enemyId = param.m_detail[temp.m_index].m_enemyId;
				moveTypeId = param.m_detail[temp.m_index].m_moveType;
				temp.m_selectCount++;	// 選定カウント
				break;
			}

			// A zero id or move type ends the whole batch, not just this enemy.
			if(enemyId == 0 || moveTypeId == 0)
			{
				// エネミーIdないし移動タイプ設定が壊れている
				Debug.Log("敵出現テーブルの敵IDまた移動タイプ設定が間違っているかも...");
				return;
			}

			_CreateEnemy(enemyId, moveTypeId, x, y, false);

		}
		
	}

	// エネミーデータ作成
	private void _CreateEnemy(int i_enemyId, int i_moveTypeId, int i_x, int i_y, bool i_isBoss)
	{
		EnemyData enemyData = null;

		// MonsterDataManager builds the enemy. HP starts at the base maximum, and the position is
		// the cell the caller found.
		enemyData = ga.SingletonMono<MonsterDataManager>.instance.CreateEnemyData(i_enemyId, i_isBoss, null);
		enemyData.HP = enemyData.BaseParam.m_hpMax;
		enemyData.IsDead = false;
		enemyData.IsBoss = i_isBoss;
		enemyData.Position.X = i_x;
		enemyData.Position.Y = i_y;

		// The move-type id selects the AI class; an id matching none of the five assigns no AI
		// here.
		if(i_moveTypeId == DungeonDefine.AI_TYPE_STAND_BY)
		{
			enemyData.MoveAI = new MoveAIStandby();
		}
		else if(i_moveTypeId == DungeonDefine.AI_TYPE_RANDOM)
		{
			enemyData.MoveAI = new MoveAIRandom();
		}
		else if(i_moveTypeId == DungeonDefine.AI_TYPE_CHASE)
		{
			enemyData.MoveAI = new MoveAIChase();
		}
		else if(i_moveTypeId == DungeonDefine.AI_TYPE_AROUND_LEFT)
		{
			enemyData.MoveAI = new MoveAIAroundLeft();
		}
		else if(i_moveTypeId == DungeonDefine.AI_TYPE_AROUND_RIGHT)
		{
			enemyData.MoveAI = new MoveAIAroundRight();
		}

		m_enemyDataList.Add(enemyData);
	}

	// エネミーデータ作成
	private void CreateEnemyFromSaveData(SaveDungeonEnemyData i_data)
	{
		EnemyData enemyData = null;

		// Same construction as _CreateEnemy, but HP, death state, boss flag, position and move
		// type come from the save, and the save record is passed to CreateEnemyData.
		enemyData = ga.SingletonMono<MonsterDataManager>.instance.CreateEnemyData(i_data.m_monsterId, i_data.m_bBoss, i_data);
		enemyData.HP = i_data.m_hp;
		enemyData.IsDead = i_data.m_bDead;
		enemyData.IsBoss = i_data.m_bBoss;
		enemyData.Position.X = i_data.m_posX;
		enemyData.Position.Y = i_data.m_posY;

		int moveTypeId = i_data.m_moveTypeId;
		if(moveTypeId == DungeonDefine.AI_TYPE_STAND_BY)
		{
			enemyData.MoveAI = new MoveAIStandby();
		}
		else if(moveTypeId == DungeonDefine.AI_TYPE_RANDOM)
		{
			enemyData.MoveAI = new MoveAIRandom();
		}
		else if(moveTypeId == DungeonDefine.AI_TYPE_CHASE)
		{
			enemyData.MoveAI = new MoveAIChase();
		}
		else if(moveTypeId == DungeonDefine.AI_TYPE_AROUND_LEFT)
		{
			enemyData.MoveAI = new MoveAIAroundLeft();
		}
		else if(moveTypeId == DungeonDefine.AI_TYPE_AROUND_RIGHT)
		{
			enemyData.MoveAI = new MoveAIAroundRight();
		}
		
		m_enemyDataList.Add(enemyData);
	}

	private void CreateEnemyBoss()
	{
		// Gives up when ordinary enemies have already filled the cap.
		if(m_enemyDataList.Count >= DungeonDefine.FLOOR_ENEMY_NUM)
		{
			// 諦め
			Debug.Log("[E] Enemy Data list over");
			return;
		}

		bool bossFound = false;
		int elementIndex = 0;
		int maxBoss = AppDefine.DUNGEON_FLOOR_MONSTER_PATTERN_NUM;
		DungeonFloorMonsterTableData.Param bossTableRefData = m_dgData.DungeonFloorMonsterTableData;
		// The first pattern with rate exactly 100 is the boss, so at most one boss is created.
		for(int i = 0; i < maxBoss; i++)
		{
			if(bossTableRefData.m_detail[i].m_appearRate != 100)
			{
				continue;
			}

			bossFound = true;
			elementIndex = i;
			break;
		}

		if(bossFound)
		{
			int positionX = 0;
			int positionY = 0;
			int enemyId = bossTableRefData.m_detail[elementIndex].m_enemyId;
			int enemyMoveType = bossTableRefData.m_detail[elementIndex].m_moveType;

			// The boss uses the NORMAL rule, falling back to the ordered scan when the random
			// search fails.
			bool isOk = SearchPosition(ref positionX, ref positionY, m_roomSettings.DataList[(int)RoomSettings.eType.NORMAL]);	// NORMALの設定でOK
			if(!isOk)
			{
				positionX = positionY = 0;

				ForceSearchPosition(ref positionX, ref positionY, m_roomSettings.DataList[(int)RoomSettings.eType.NORMAL]);
			}	

			_CreateEnemy(enemyId, enemyMoveType, positionX, positionY, true);
		}

	}

	public void CreateEnemyPop()
	{
		// Public entry that spawns one extra enemy under the ENEMY_POP rule. It needs
		// m_roomSettings and m_rateDataList, which CreateMapData and CreateMapDataForSaveData both
		// prepare.
		CreateEnemy(1, m_roomSettings.DataList[(int)RoomSettings.eType.ENEMY_POP]);
	}
	
	private void CreateMonsterHouse()
	{
		if(m_roomData.MounsterHouseNum <= 0)
		{
			// モンスターハウスが０の場合は終了
			return;
		}

		RoomSettings.Data settings = m_roomSettings.DataList[(int)RoomSettings.eType.MONSTER_HOUSE];

		// The room index comes from the MONSTER_HOUSE rule set in CreateRoomSettings. That rule
		// uses a fixed room, so every spawn below targets this room.
		int roomIndex = settings.m_roomIndex;
		Rect rect = m_roomData.DataList[roomIndex].Rect;
		// モンスターハウス部屋のスペースを検索
		int maxSpace = 0;
		// Counts the room's cells, width × height; a 6 × 5 room gives 30.
		for(int x = 0; x < rect.width; x++)
		{
			for(int y = 0;y < rect.height;y++)
			{
				maxSpace++;
			}
		}

		// モンスターハウスの場合はアイテムが取れないと辛いので結構するとおもうお
		int createEnemyNum = (int)(maxSpace * UnityEngine.Random.Range(0.3f,0.5f));	
		// Float Random.Range includes both bounds, and the product is truncated. For 30 cells this
		// gives 9 to 15 enemies and 3 to 6 boxes, still limited by the floor caps.
		int treasureBoxNum = (int)(maxSpace * UnityEngine.Random.Range(0.1f,0.2f));

		// This runs after the ordinary enemies and boxes are placed, so their cells are already
		// occupied and this search avoids them.
		CreateEnemy(createEnemyNum, settings);
		CreateTreasureBox(treasureBoxNum, settings);
	}

	// マップ情報３D生成
	private void CreateMap3dData()
	{
		if(m_mapData == null)
		{
			return;
		}


		int maxWidth = m_dgData.MapWidth;
		int maxHeight = m_dgData.MapHeight;

		for(int i = 0; i < maxWidth; i++)
		{
			for(int j = 0; j < maxHeight; j++)
			{
				// NONE (0) cells are solid and get no sides.
				if((int)m_mapDataBase[i,j] == 0)
				{
					continue;
				}

				// 左側
				if(i-1 >= 0)
				{
					// Sides beyond the map edge are not written.
					m_mapData[i,j].SideLeft = ConvertMap2dBaseIdToMap3dBaseId(m_mapDataBase[i,j],i-1,j);
				}
				// 右側
				if(i+1 < maxWidth)
				{
					m_mapData[i,j].SideRight = ConvertMap2dBaseIdToMap3dBaseId(m_mapDataBase[i,j],i+1,j);
				}

				// 上
				if(j-1 >= 0)
				{
					m_mapData[i,j].SideTop = ConvertMap2dBaseIdToMap3dBaseId(m_mapDataBase[i,j],i ,j-1);
				}
				// 下
				if(j+1 < maxHeight)
				{
					m_mapData[i,j].SideBottom = ConvertMap2dBaseIdToMap3dBaseId(m_mapDataBase[i,j],i,j+1);
				}
			}
		}

	}

	// map base idから map3d Idへコンバート
	private DungeonDefine.eMap3dId ConvertMap2dBaseIdToMap3dBaseId(eMap2dBaseId i_mySelf, int i_w, int i_h)
	{		
		// Maps a (cell, neighbour) pair to that side's type. Floor next to nothing gives WALL;
		// next to floor or door it gives FLOOR. A door facing a passage gives DOOR; facing floor
		// it gives FLOOR. A passage next to nothing gives WALL, next to a passage PASSAGE, next to
		// a door DOOR. Any other pair, such as floor next to passage, gives NONE. A door on a
		// room's bottom row with passage below gets FLOOR, DOOR, FLOOR, FLOOR, matching FLOOR_D_B.
		if(i_mySelf == eMap2dBaseId.FLOOR)
		{
			switch(m_mapDataBase[i_w, i_h])
			{
			case eMap2dBaseId.NONE:
				return DungeonDefine.eMap3dId.WALL;
			case eMap2dBaseId.FLOOR:
			case eMap2dBaseId.DOOR:
				return DungeonDefine.eMap3dId.FLOOR;
			}
		}
		else if(i_mySelf == eMap2dBaseId.DOOR)
		{
			switch(m_mapDataBase[i_w, i_h])
			{
			case eMap2dBaseId.PASSAGE:
				return DungeonDefine.eMap3dId.DOOR;
			case eMap2dBaseId.FLOOR:
				return DungeonDefine.eMap3dId.FLOOR;
				
			}
		}
		else if(i_mySelf == eMap2dBaseId.PASSAGE)
		{
			switch(m_mapDataBase[i_w, i_h])
			{
			case eMap2dBaseId.NONE:
				return DungeonDefine.eMap3dId.WALL;
			case eMap2dBaseId.PASSAGE:
				return DungeonDefine.eMap3dId.PASSAGE;
			case eMap2dBaseId.DOOR:
				return DungeonDefine.eMap3dId.DOOR;
			}

		}

		return DungeonDefine.eMap3dId.NONE;

	}

	// マップ情報２D生成
	private void CreateMap2dData()
	{
		// map3dto2d変換テーブルも作らないと
		CreateConvertMapTip3DTo2DArray();

		int maxWidth = m_dgData.MapWidth;
		int maxHeight = m_dgData.MapHeight;

		for(int i = 0; i < maxWidth; i++)
		{
			for(int j = 0; j < maxHeight; j++)
			{
				// Solid cells are skipped; every other cell takes its tile id from the side
				// lookup.
				if((int)m_mapDataBase[i,j] == 0)
				{
					continue;
				}

				// mapデータに2D配列登録
				m_mapData[i,j].Id = ConvertMapTipId3DToMapTipId2D(m_mapData[i,j]);

			}
		}
	}

	// 3Dmapの対象をもとに、どのmaptipのidが使われているか検査してmaptipのIDを返す
	private DungeonDefine.eMap2dId ConvertMapTipId3DToMapTipId2D(MapData i_info)
	{
		// The first entry whose four sides all match wins, and any combination absent from the
		// table yields NONE. A passage with walls above and below and passages left and right
		// matches PASSAGE_W_TB.
		foreach(MapData3DTo2D temp in m_convertMapData3DTo2DArray)
		{
			if(i_info.SideTop == temp.m_sideMapTipArray[0] && 
				i_info.SideBottom == temp.m_sideMapTipArray[1] && 
				i_info.SideLeft == temp.m_sideMapTipArray[2] && 
				i_info.SideRight == temp.m_sideMapTipArray[3])
			{
				return temp.m_mapTipId;
			}
		}
		return DungeonDefine.eMap2dId.NONE;
	}
	private void CreateConvertMapTip3DTo2DArray()
	{
		
		// Built once per factory; later floors reuse it.
		if(m_convertMapData3DTo2DArray != null)
		{
			// すでに作ってある
			return;
		}

		// 29 is the number of SetData calls below (indices 0 to 28). Adding an entry means raising
		// it, or the extra write goes past the end of the array.
		int maxArray = 29;	// マップティップの配列数を考慮して設計が必須
		m_convertMapData3DTo2DArray = new MapData3DTo2D[maxArray];
		
		// 各要素の3DMapInfoData作る
		for(int i = 0; i < maxArray; i++)
		{
			if(m_convertMapData3DTo2DArray[i] == null)
			{
				m_convertMapData3DTo2DArray[i] = new MapData3DTo2D();
			}
			m_convertMapData3DTo2DArray[i].initialize();
		}

		// Each SetData call increments the index, so an entry's position follows call order.
		int index = 0;

		// memo:
		// top,bottom,left,right
		// ほんとはコンストラクタとか作りたいけどなんかのデータ構造になってるから仕方があるまい...
		/* index 0 */m_convertMapData3DTo2DArray[index++].SetData(
			DungeonDefine.eMap3dId.NONE,
			DungeonDefine.eMap3dId.NONE,
			DungeonDefine.eMap3dId.NONE,
			DungeonDefine.eMap3dId.NONE,
			DungeonDefine.eMap2dId.NONE);
		/* index 1 */m_convertMapData3DTo2DArray[index++].SetData(
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap2dId.FLOOR_W_NONE);
		/* index 2 */m_convertMapData3DTo2DArray[index++].SetData(	// 壁t
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap2dId.FLOOR_W_T);
		/* index 3 */m_convertMapData3DTo2DArray[index++].SetData(	// 壁b
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap2dId.FLOOR_W_B);
		/* index 4 */m_convertMapData3DTo2DArray[index++].SetData(	// 壁l
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap2dId.FLOOR_W_L);
		/* index 5 */m_convertMapData3DTo2DArray[index++].SetData(	// 壁r
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap2dId.FLOOR_W_R);
		/* index 6 */m_convertMapData3DTo2DArray[index++].SetData(	// 壁tl
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap2dId.FLOOR_W_TL);
		/* index 7 */m_convertMapData3DTo2DArray[index++].SetData(	// 壁tr
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap2dId.FLOOR_W_TR);
		/* index 8 */m_convertMapData3DTo2DArray[index++].SetData(	// 壁bl
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap2dId.FLOOR_W_BL);
		/* index 9 */m_convertMapData3DTo2DArray[index++].SetData( // 壁br
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap2dId.FLOOR_W_BR);
		/* index 10 */m_convertMapData3DTo2DArray[index++].SetData( // ドアt
			DungeonDefine.eMap3dId.DOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap2dId.FLOOR_D_T);
		/* index 11 */m_convertMapData3DTo2DArray[index++].SetData(	// ドアb
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.DOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap2dId.FLOOR_D_B);
		/* index 12 */m_convertMapData3DTo2DArray[index++].SetData(	// ドアl
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.DOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap2dId.FLOOR_D_L);
		/* index 13 */m_convertMapData3DTo2DArray[index++].SetData(	// ドアr
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.FLOOR,
			DungeonDefine.eMap3dId.DOOR,
			DungeonDefine.eMap2dId.FLOOR_D_R);
		/* index 14 */m_convertMapData3DTo2DArray[index++].SetData(
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap2dId.PASSAGE_W_NONE);
		/* index 15 */m_convertMapData3DTo2DArray[index++].SetData(	// 通路t
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap2dId.PASSAGE_W_T);
		/* index 16 */m_convertMapData3DTo2DArray[index++].SetData(	// 通路b
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap2dId.PASSAGE_W_B);
		/* index 17 */m_convertMapData3DTo2DArray[index++].SetData(	// 通路l
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap2dId.PASSAGE_W_L);
		/* index 18 */m_convertMapData3DTo2DArray[index++].SetData(	// 通路r
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap2dId.PASSAGE_W_R);
		/* index 19 */m_convertMapData3DTo2DArray[index++].SetData(	// 通路tl
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap2dId.PASSAGE_W_TL);
		/* index 20 */m_convertMapData3DTo2DArray[index++].SetData(	// 通路tr
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap2dId.PASSAGE_W_TR);
		/* index 21 */m_convertMapData3DTo2DArray[index++].SetData(	// 通路bl
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap2dId.PASSAGE_W_BL);
		/* index 22 */m_convertMapData3DTo2DArray[index++].SetData(	// 通路br
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap2dId.PASSAGE_W_BR);
		/* index23 */m_convertMapData3DTo2DArray[index++].SetData(
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap2dId.PASSAGE_W_TB);	// 通路tb
		/* index24 */m_convertMapData3DTo2DArray[index++].SetData(
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.DOOR,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap2dId.PASSAGE_W_TB);	// 通路tb
		/* index25 */m_convertMapData3DTo2DArray[index++].SetData(
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.DOOR,
			DungeonDefine.eMap2dId.PASSAGE_W_TB);	// 通路tb
		/* index26 */m_convertMapData3DTo2DArray[index++].SetData(
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap2dId.PASSAGE_W_LR);
		/* index27 */m_convertMapData3DTo2DArray[index++].SetData(	// 通路lr
			DungeonDefine.eMap3dId.DOOR,
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap2dId.PASSAGE_W_LR);
		/* index28 */m_convertMapData3DTo2DArray[index++].SetData(
			DungeonDefine.eMap3dId.PASSAGE,
			DungeonDefine.eMap3dId.DOOR,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap3dId.WALL,
			DungeonDefine.eMap2dId.PASSAGE_W_LR);	
	}

	private void DebugConsoleMinimap()
	{
		// Builds a text grid row by row (y outer, x inner), printing (##) for id 0 and the
		// two-digit id otherwise, for example 7 as (07), then logs it in one call.
		string result = string.Empty;
		int maxWidth = m_dgData.MapWidth;
		int maxHeight = m_dgData.MapHeight;

		for(int h = 0; h < maxHeight; h++)
		{
			for(int w = 0; w < maxWidth; w++)
			{
				if((int)m_mapData[w,h].Id == 0)
				{
					result += "(##)";
				}
				else
				{
					result += string.Format("({0:00})", (int)m_mapData[w,h].Id);
				}
			}
			result += "\n";
		}

		Debug.Log(result);	
	}
}
