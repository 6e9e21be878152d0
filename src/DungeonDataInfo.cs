/*
 * Holds the state of one dungeon run (ids, floor number, turn, fever and battle counters, map
 * snapshot, battle and result data) and builds the DungeonGenerationData used to generate floors.
 * Initialize zeroes everything and allocates new map, battle and result objects. Reset clears
 * counters and battle state but keeps the dungeon id, floor number, map, turn limit and drop flag.
 * Create fills in sizes and the dungeon row, then calls Update, which loads the floor row and,
 * only when the floor id changes, that floor's turn limit and tables. Create must precede Update,
 * which writes into m_dungeonGenerationData without creating it.
 */
using UnityEngine;
using System.Collections.Generic;


//ダンジョン情報
public class DungeonDataInfo  {
	//ダンジョンId
	int					m_dungeonId;
	//ダンジョン階数
	int					m_floorNum;
	//フロアデータId
	int					m_floorId;
	//ターン数
	int					m_turnNum;
	//フィーバー数
	int					m_ferverNum;
	//バトル数
	int					m_battleNum;
	//マップ情報
	MapInfo				m_mapInfo;
	//バトルデータ
	BattleData			m_battleData;
	//戦闘結果データ
	DungeonResultData	m_resultData;
	//フロアターン数
	int					m_floorTurnNum;
	//フロアターン数MAX
	int					m_floorTurnMax;


	//攻撃時の欠片入手率UPフラグ
	int					m_rareDropRateUp;

	//ダンジョン生成用データ
	DungeonGenerationData	m_dungeonGenerationData;


	#region プロパティ
	public int DungeonId{
		set{m_dungeonId = value;}
		get {return m_dungeonId;}
	}

	public int FloorNum{
		set{m_floorNum = value;}
		get {return m_floorNum;}
	}

	public int FloorId{
		set{m_floorId = value;}
		get {return m_floorId;}
	}

	public int TurnNum{
		set{m_turnNum = value;}
		get {return m_turnNum;}

	}
	public int FeverNum{
		set{m_ferverNum = value;}
		get {return m_ferverNum;}
	}

	public int BattleNum{
		set{m_battleNum = value;}
		get {return m_battleNum;}
	}

	/// <summary>
	/// No setter; Create assigns it, so it is null until Create runs.
	/// </summary>
	public DungeonGenerationData	GetDungeonGenerationData{
		get {return m_dungeonGenerationData;}
	}

	//マップデータ
	public MapInfo	Map{
		set{m_mapInfo = value;}
		get {return m_mapInfo;}
	}

	//バトルデータ
	public BattleData BattleData{
		set{m_battleData = value;}
		get {return m_battleData;}
	}

	//戦闘結果データ
	public DungeonResultData ResultData{
		set{m_resultData = value;}
		get {return m_resultData;}
	}

	//フロアターン数		フロアを移動した回数
	public int FloorTurnNum{
		set{m_floorTurnNum = value;}
		get {return m_floorTurnNum;}
	}

	//フロアターン上限数
	public int FloorTurnMax{
		// Read-only from outside; Update sets it from the floor row's m_floorTurn whenever the
		// floor id changes, and Initialize sets it to 0.
		get {return m_floorTurnMax;}
	}

	//レア欠片のドロップ率UPフラグセット
	public int RareDropRateUp{
		set{m_rareDropRateUp = value;}
		get {return m_rareDropRateUp;}
	}

	#endregion

	//ダンジョンマップデータ
	public class MapInfo{
		//------1ターン毎に記録
		//マップデータ
		MapData[,]				m_mapData;
		//プレイヤーデータ
		RoomDataInfo			m_roomData;
		//出口の階段データ
		private	StairsDataInfo	m_stairsData;
		//宝箱データ
		private	List<TreasureBoxDataInfo>	m_tresureBoxDataInfoList;																															
		//敵キャラデータ								
		private	List<EnemyData> m_enemyDataList;																															

		public StairsDataInfo StairsData{
			set {m_stairsData = value;}
			get { return m_stairsData;}
		}

		public List<TreasureBoxDataInfo> TresureBoxDataList
		{
			set {m_tresureBoxDataInfoList = value;}
			get { return m_tresureBoxDataInfoList;}
		}

		public List< EnemyData> EnemyDataList{
			set {m_enemyDataList = value;}
			get { return m_enemyDataList;}
		}

		public RoomDataInfo RoomData{
			set {m_roomData = value;}
			get { return m_roomData;}
		}

		public MapData[,]	MapData
		{
			set{m_mapData= value;}
			get{return m_mapData;}
		}

	}

	//初期化
	public void Initialize(){
		m_floorId = 0;
		m_turnNum = 0;
		m_ferverNum = 0;
		m_battleNum = 0;
		m_dungeonId = 0;
		m_floorNum = 0;

		// New objects replace the old ones, so any holder of the previous map, battle or result
		// objects keeps the old instances.
		m_mapInfo = new MapInfo();

		m_battleData = new BattleData();
		m_resultData = new DungeonResultData();
		
		m_floorTurnNum = 0;
		m_floorTurnMax = 0;
		m_rareDropRateUp = 0;
	}
	//リセット.
	public void Reset(){
		Debug.Log("@@@ DungeonDataInfo::Reset()");
		m_floorId = 0;
		m_turnNum = 0;
		m_ferverNum = 0;
		m_battleNum = 0;

		m_floorTurnNum = 0;

		// Null checks let Reset run on an instance that was never initialized.
		if( m_resultData != null){
			m_resultData.State = DungeonResultData.eResultState.NONE;
		}

		if( m_battleData != null){
			m_battleData.m_bBattle = false;
			m_battleData.m_bPreemptiveAttack = false;
			m_battleData.m_isHitAll = false;
			m_battleData.m_state = 0;
			m_battleData.m_step = 0;
			m_battleData.m_param1 = 0;
			// Cleared in place rather than replaced, so anything holding these lists sees them
			// empty.
			m_battleData.m_battleHistoryList.Clear();
			m_battleData.m_enemyDeck.Clear();
			m_battleData.m_userDeck.Clear();
		}
	}

	//生成用データの作成
	public void Create(){
		// Either value at 0 resets both values; for example, dungeon 3 with floor 0 becomes
		// dungeon 1, floor 1.
		if( m_dungeonId == 0 || m_floorNum == 0){
			Debug.Log("ダンジョンId or フロア階数が 未設定 なので ダンジョン1, 階数1 に設定されました");
			m_dungeonId = 1;
			m_floorNum	= 1;
		}
		if( m_dungeonGenerationData == null){
			m_dungeonGenerationData = new DungeonGenerationData();
		}

		//マップデータのセットアップ
		m_dungeonGenerationData.MapWidth	= DungeonDefine.DUNGEON_MAP_WIDTH;
		// The rectangle size computed below works out to 3 + 2 * 2 = 7 cells on a 34 by 30 map.
		m_dungeonGenerationData.MapHeight	= DungeonDefine.DUNGEON_MAP_HIGHT;

		// 生成用のデータ設定
		// 矩形の最小サイズ
		m_dungeonGenerationData.MinimumRoomSize = 3;
		// 矩形と矩形の間のマージン
		m_dungeonGenerationData.MarginBetweenRectRoom = 2;	//最低でも1は無いと一直線
		// 分割用
		m_dungeonGenerationData.MinimumRectSize	= m_dungeonGenerationData.MinimumRoomSize + m_dungeonGenerationData.MarginBetweenRectRoom * 2;
		
		DungeonDataManager	inst = ga.SingletonMono<DungeonDataManager>.instance;
		m_dungeonGenerationData.DungeonData	= new DungeonData.Param( inst.GetDungeonData( m_dungeonId));

		// Loads the first floor's data through the same path used for later floor moves.
		Update();
	}

	//フロア移動した場合などのために生成用データを更新
	public void Update(){
		DungeonDataManager	inst = ga.SingletonMono<DungeonDataManager>.instance;
		
		//フロア情報の取得
		DungeonFloorData.Param floorData = inst.GetDungeonFloorData( m_dungeonId, m_floorNum);
		// Only logs; execution continues and the null row is passed to the Param constructor.
		if(floorData == null){
			Debug.Log("[E]フロアデータが存在しません dungeonId[" + m_dungeonId + "]floorNum[" + m_floorNum + "]");
		}
		m_dungeonGenerationData.DungeonFloorData	= new DungeonFloorData.Param( floorData);

		int		floorId = m_dungeonGenerationData.DungeonFloorData.m_id;
		//フロアIdに変更がなければ 処理をぬける
		if( m_floorId == floorId){return;}
		m_floorId = floorId;

		//フロアに設定されたターン数の制限数
		m_floorTurnMax	= m_dungeonGenerationData.DungeonFloorData.m_floorTurn;

		//フロアモンスターテーブル情報の取得
		m_dungeonGenerationData.DungeonFloorMonsterTableData	= new DungeonFloorMonsterTableData.Param( inst.GetDungeonFloorMonsterTableData( m_floorId));

		//フロア罠テーブル情報の取得
		m_dungeonGenerationData.DungeonFloorTrapTableData	= new DungeonFloorTrapTableData.Param( inst.GetDungeonFloorTrapTableData( m_floorId));

		//フロア宝箱テーブル情報の取得
		m_dungeonGenerationData.DungeonFloorTreasureBoxTableData	= new DungeonFloorTreasureBoxTableData.Param( inst.GetDungeonFloorTreasureBoxTableData( m_floorId));

		//モンスターの強さテーブルの取得
		m_dungeonGenerationData.MonsterStrengthTableData = inst.m_monsterStrengthTableData.list;

	}

	
}
