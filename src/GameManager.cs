/*
 * Keeps the player's progress in one singleton: dungeon clear records, monster book entries,
 * scenario flags, quest progress slots, shop item states and serial code slots, plus option, user
 * and age data. CreateData sizes and fills these arrays once, from the dungeon and shop tables and
 * fixed counts. It must run before the Init methods, the lookups or the quest updates, since they
 * index the arrays directly. Quests move in steps: UpdateNewQuestData claims empty slots for
 * quests whose start condition holds, UpdateQuestProgress refreshes each slot's count, and
 * UpdateStateClearQuest compares counts with goals to mark clears.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;		// 文字操作
using System.Xml;		// XML

public class GameManager : ga.SingletonMono<GameManager>
{
	private DungeonDataInfo m_dungeonDataInfo;
	/// <summary>
	/// One record per dungeon table entry; where a quest names a dungeon the index is its id minus
	/// one, so dungeon 3 reads element 2.
	/// </summary>
	private DungeonClearData[] m_dungeonClearData;
	/// <summary>
	/// Fixed number of slots; an Id of 0 marks a free slot, and SetDefeatMonster fills slots from
	/// the front.
	/// </summary>
	private MonsterPictureBookData[] m_monsterPbData;
	/// <summary>
	/// One state per shop table entry, sized in CreateData.
	/// </summary>
	private int[] m_shopState;
	private ScenarioDataLight[] m_scenarioDataLight;
	/// <summary>
	/// QUEST_NUM slots filled from the front; lookups stop at the first slot whose Id is 0.
	/// </summary>
	private QuestProgressData[] m_questProgressData;
	private bool m_bInitialStartupGame;
	/// <summary>
	/// Slots where Id 0 means free, filled front to back by RegistSerialCodeState.
	/// </summary>
	private SerialCodeStateData[] m_serialCodeState;
	private int m_tjRewardPoint;
	private bool m_bCreateDungeonFloor;
	private int m_overHaveItemSaleAmount;
	/// <summary>
	/// Compared with a quest's dungeon in GetProgressDungeonQuest to decide whether the current
	/// DungeonDataInfo counts belong to that quest.
	/// </summary>
	private int m_lastClearDungeonId;
	private bool m_bFailedDungeon;
	/// <summary>
	/// Set at the end of CreateData so the arrays are built only once.
	/// </summary>
	private bool m_bCreated;
	private OptionData m_option = new OptionData();
	private UserData m_userData = new UserData();
	private string m_lastSceneName = string.Empty;
	private AgeCertificationData m_ageCertification = new AgeCertificationData();
	private bool m_bFirstTitle = true;
	private bool m_bAppVersionUpdate = true;
	private string m_curAppVersion = string.Empty;
	private string m_secretKey = string.Empty;
	private string m_answerKey = string.Empty;

	public string CurrentAppVersion {
		get { return m_curAppVersion; }
		set { m_curAppVersion = value; } 
	}
		
	public bool IsAppVersionUpdate {
		get { return m_bAppVersionUpdate; }
		set { m_bAppVersionUpdate = value; } 
	}
		
	public bool IsFirstTitle {
		get { return m_bFirstTitle; }
		set { m_bFirstTitle = value; } 
	}
	
	public bool IsInitialStartupGame {
		get { return m_bInitialStartupGame; }
		set { m_bInitialStartupGame = value; } 
	}
		
	public string LastSceneName {
		get { return m_lastSceneName; }
		set { m_lastSceneName = value; } 
	}
	
	public UserData UserData {
		get { return m_userData; } 
	}

	public DungeonClearData[] DungeonClearData {
		get { return m_dungeonClearData; } 
	}

	public OptionData Option {
		get { return m_option; } 
	}
	
	public DungeonDataInfo DungeonDataInfo {
		get { return m_dungeonDataInfo; } 
		set { m_dungeonDataInfo = value; } 
	}

	public ScenarioDataLight[] ScenarioDataLight {
		get { return m_scenarioDataLight; } 
		set { m_scenarioDataLight = value; } 
	}

	public AgeCertificationData AgeCertification {
		get { return m_ageCertification; } 
	}
		
	public bool IsCreateDungeonFloor {
		get { return m_bCreateDungeonFloor; } 
		set { m_bCreateDungeonFloor = value; } 
	}
		
	public int TjRewardPoint {
		get { return m_tjRewardPoint; } 
		set { m_tjRewardPoint = value; } 
	}

	/// 商品状態 

	//商品リストのときは商品登録順(on 09/07)
	public int[] ShopState { 
		get { return m_shopState; } 
		set { m_shopState = value; } 
	}	
	
	/// <summary>
	/// True as soon as any shop entry is in the new-lineup state; needs CreateData first, as
	/// foreach over a null array throws.
	/// </summary>
	public bool IsShopAddNewLineup() {
		foreach( int val in m_shopState ) {
			if( val == AppDefine.SHOP_STATE_ADD_NEW_LINEUP ) {
				return true;
			}
		}
		return false;
	}

	//　シリアルコード状態
	public SerialCodeStateData[] SerialCodeState {
		get { return m_serialCodeState; }
	}
	
	/// <summary>
	/// Linear scan returning the first slot with the id, or null when none matches.
	/// </summary>
	public SerialCodeStateData GetSerialCodeStateData(int i_id) {
		foreach( SerialCodeStateData work in m_serialCodeState ) {
			if( work.Id != i_id ) {
				continue;
			}
			return work;
		}
		return null;
	}
	
	/// <summary>
	/// Walks the slots in order: returns if the id is already stored in a slot before the first
	/// free one, otherwise writes it into the first slot with Id 0. When every slot is taken by
	/// other ids, nothing is stored.
	/// </summary>
	public void RegistSerialCodeState(int i_id) {
		foreach( SerialCodeStateData work in m_serialCodeState ) {
			if( work.Id == i_id ) {//IDがかぶってたら登録しなくていい
				return;
			}
			if( work.Id != 0 ) {//空データ以外は飛ばす
				continue;
			}
			work.Id = i_id;
			break;
		}
		return;
	}

	public int OverHaveItemSaleAmount {
		get { return m_overHaveItemSaleAmount; }
		set { m_overHaveItemSaleAmount = value; }
	}
	
	public int LastClearDungeonId {
		get { return m_lastClearDungeonId; }
		set { m_lastClearDungeonId = value; }
	}
	
	public bool IsFailedDungeon {
		get { return m_bFailedDungeon; }
		set { m_bFailedDungeon = value; }
	}
	
	public string SecretKey {
		get { return m_secretKey; }
		set { m_secretKey = value; }
	}
	
	public string AnswerKey {
		get { return m_answerKey; }
		set { m_answerKey = value; }
	}

	public void InitOptionData() 
	{
		Option.EnableBGM = true;
		Option.EnableSE = true;
		Option.EnablePerspectiveCamera = false;
		Option.EnableStoryRead = false;
	}
	
	/// <summary>
	/// Needs CreateData first and at least one dungeon, because element 0 is set afterwards.
	/// </summary>
	public void InitGameCommonData()
	{
		UserData.InitUserData();
		for( int ii = 0, num = DungeonClearData.Length; ii < num; ii++ ) {
			DungeonClearData[ii].Reset();
		}
		// After every record is reset, the first dungeon is opened so a fresh game has one dungeon
		// to enter.
		DungeonClearData[ 0 ].State = AppDefine.DUNGEON_STATE_OPEN;
		
		OverHaveItemSaleAmount = 0;
		
		m_ageCertification.Reset();
	}

	public void InitGameHomeData()
	{
		// Loops over QUEST_NUM, the same size CreateData gives the array.
		for( int ii = 0; ii < AppDefine.QUEST_NUM; ii++ ) {
			m_questProgressData[ ii ].Reset();
		}
		
        for( int ii = 0; ii < m_shopState.Length ; ii++ ) {
            m_shopState[ii] = AppDefine.SHOP_STATE_NONE;
        }
        // The first five shop entries start already in the lineup; the shop table must have at
        // least five entries or these writes go out of range.
        m_shopState[0] = AppDefine.SHOP_STATE_ADDED_LINEUP;
        m_shopState[1] = AppDefine.SHOP_STATE_ADDED_LINEUP;
        m_shopState[2] = AppDefine.SHOP_STATE_ADDED_LINEUP;
        m_shopState[3] = AppDefine.SHOP_STATE_ADDED_LINEUP;
        m_shopState[4] = AppDefine.SHOP_STATE_ADDED_LINEUP;

        for( int ii = 0; ii < AppDefine.SERIAL_CODE_NUM; ii++ ) {
            m_serialCodeState[ ii ].Reset();
        }
	}
	
	public void InitGameDungeonData()
	{
		for( int ii = 0; ii < AppDefine.SAVE_MONSTER_NUM; ii++ ) {
			MonsterPictureBookData[ ii ].Reset();
		}
		for( int ii = 0; ii < AppDefine.SAVE_SCENARIO_NUM; ii++ ) {
			m_scenarioDataLight[ ii ].Reset();
		}
	}
	
	/// <summary>
	/// Later calls return at once. Array sizes come from the DungeonDataManager and ShopDataManager
	/// tables, so those must be loaded before this runs.
	/// </summary>
	public void CreateData()
	{
		if( m_bCreated == true ) {
			return;
		}
		
		//ダンジョン
		int dungeonDataNum = ga.SingletonMono<DungeonDataManager>.instance.DungeonDataList.Count;
		m_dungeonClearData = new DungeonClearData[ dungeonDataNum ];
		for( int ii = 0 ; ii < dungeonDataNum ; ii++ ) {
			DungeonClearData[ ii ] = new DungeonClearData();
			DungeonClearData[ ii ].Initialize();
		}

		//モンスター図鑑 
		m_monsterPbData = new MonsterPictureBookData[ AppDefine.SAVE_MONSTER_NUM ];
    	for( int ii = 0; ii < AppDefine.SAVE_MONSTER_NUM; ii++ ) {
			MonsterPictureBookData[ ii ] = new MonsterPictureBookData();
			MonsterPictureBookData[ ii ].Initialize();
		}
		
		//シナリオ wait 010913追加
		m_scenarioDataLight = new ScenarioDataLight[AppDefine.SAVE_SCENARIO_NUM];
    	for( int ii = 0; ii < AppDefine.SAVE_SCENARIO_NUM; ii++ ) {
			m_scenarioDataLight[ii] = new ScenarioDataLight();
		}
		//クエスト
		m_questProgressData = new QuestProgressData[ AppDefine.QUEST_NUM ];
    	for( int ii = 0; ii < AppDefine.QUEST_NUM; ii++ ) {
			m_questProgressData[ ii ] = new QuestProgressData();
		}
		
		m_dungeonDataInfo = new DungeonDataInfo();
		m_dungeonDataInfo.Initialize();
		
		//商品ショップ情報
		int tmpAmount = ga.SingletonMono<ShopDataManager>.instance.GetList().Count;
        
        // Every entry starts at 0 until InitGameHomeData assigns shop states.
        m_shopState = new int[tmpAmount];
        
        m_serialCodeState = new SerialCodeStateData[AppDefine.SERIAL_CODE_NUM];
    	for( int ii = 0; ii < AppDefine.SERIAL_CODE_NUM; ii++ ) {
			m_serialCodeState[ii] = new SerialCodeStateData();
		}
		
		//年齢認証
		m_ageCertification.Reset();
		m_bCreated = true;
	}

	private void Start()
	{
		// Unity ignores targetFrameRate while vSync is on, so vSync is turned off to let the 30
		// fps cap apply.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30;
	}

	private void Update()
	{
	}
	
	public MonsterPictureBookData[] MonsterPictureBookData {
		get { return m_monsterPbData; } 
	}
	
	public MonsterPictureBookData GetMonsterPictureBook(int i_monsterId)
	{
		// Id 0 marks a free slot, so looking it up returns null rather than an empty entry.
		if( i_monsterId == 0 ) {
			return null;
		}
		
		for( int ii = 0; ii < AppDefine.SAVE_MONSTER_NUM; ii++ ) {
			if( m_monsterPbData[ ii ].Id == i_monsterId ) {
				return m_monsterPbData[ ii ];
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Finds the monster's slot or claims the first free one; since slots fill from the front, a
	/// stored monster always comes before any free slot. When all slots hold other monsters,
	/// nothing is recorded.
	/// </summary>
	public void SetDefeatMonster(int i_monsterId, int i_itemId, int i_itemNum)
	{
		MonsterPictureBookData work = null;
		
		for( int ii = 0; ii < AppDefine.SAVE_MONSTER_NUM; ii++ ) {
			if( m_monsterPbData[ ii ].Id == i_monsterId ) {
				work = m_monsterPbData[ ii ];
				break;
			}
			if( m_monsterPbData[ ii ].Id == 0 ) {
				work = m_monsterPbData[ ii ];
				break;
			}
		}
		
		if( work != null ) {
			work.Id = i_monsterId;
			// One defeat is added per call, whatever item dropped.
			work.AddDefeatNum();
			
			MonsterData.Param monsterData = ga.SingletonMono<MonsterDataManager>.instance.GetMonsterData( i_monsterId );
			MonsterDropItemTableData.Param monsterDropTableData = ga.SingletonMono<MonsterDataManager>.instance.GetMonsterDropItemTableData( monsterData.m_itemDropTableId );

			// Matches the item against the monster's drop table; for example an item equal to
			// m_detail[1] gives dropIndex 1.
			int dropIndex = -1;
			for( int ii = 0; ii < AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM ; ii++)
			{
				if( i_itemId == monsterDropTableData.m_detail[ ii ].m_itemId ) {
					dropIndex = ii;
					break;
				}
			}

			// エラー処理
			if( dropIndex > -1 && i_itemNum > 0 ) {
				work.AddItemDropNum( dropIndex, 1 );
			}
		}
	}

	/// <summary>
	/// Placeholder for turn and battle quests, where lower is better; it exceeds any goal, so
	/// IsClearQuest treats it as not cleared, for example 999999999 &gt; 20 turns.
	/// </summary>
	private static readonly int INVALID_QUEST_PROGRESS_NUM = 999999999;
	
	public QuestProgressData[] QuestProgressDataList {
		get { return m_questProgressData; } 
	}
		
	/// <summary>
	/// Stops if the quest already has a slot; otherwise claims the first free slot, marks it new
	/// and seeds its progress. Nothing happens when no slot is free.
	/// </summary>
	private void RegistQuestProgressData(QuestData.Param i_quest)
	{//i_questのIDで登録するデータを作成していいか確認して、間違ってなかったら登録する
		foreach( QuestProgressData progressData in m_questProgressData ) 
		{//AppDefine.QUEST_NUMの数分検索
			//既に登録されていれば無視する
			if( progressData.Id == i_quest.m_id ) {
				break;
			}
			
			//以下は新規作成 つまりidがセットされてなかったら
			if( progressData.Id != 0 ) { //だめなら作らない
				continue;
			}
			
			progressData.Id = i_quest.m_id;
			progressData.State = AppDefine.QUEST_STATE_PROGRESS_NEW;

			if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_CLEAR_TURN ||
				i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_BATTLE_NUM ) {
				progressData.Progress = INVALID_QUEST_PROGRESS_NUM;
			}
			else {
				progressData.Progress = 0;
			}
			
			//初期進捗セット
			progressData.Progress = GetQuestProgressQuest( i_quest );
			
			break;
		}
	}
	
	/// <summary>
	/// Slots fill from the front, so the first empty slot ends the search; returns null when the
	/// quest has no slot.
	/// </summary>
	public QuestProgressData GetQuestProgressData(int i_questId)
	{
		QuestProgressData retData = null;
		
		foreach( QuestProgressData progressData in m_questProgressData ) 
		{//AppDefine.QUEST_NUMの数分検索
			if( progressData.Id == 0 ) { //もし空データだったら探しても意味ない
				break;
			}
			if( progressData.Id == i_questId ) {
				retData = progressData;
				break;
			}
		}
		
		return retData;
	}
	
	/// <summary>
	/// Keeps, in slot order, the progress slots whose Id matches a quest in the category's table
	/// list.
	/// </summary>
	public List<QuestProgressData> CreateQuestProgressDataListByCategory( int i_category )
	{
		List<QuestProgressData> questList = new List<QuestProgressData>();
		List<QuestData.Param>  list = ga.SingletonMono<QuestDataManager>.instance.ByCategoryList[ i_category ];
		
		foreach( QuestProgressData questProgress in m_questProgressData )
		{
			QuestData.Param quest = list.Find( p=>p.m_id == questProgress.Id );
			if( quest == null ) {
				continue;
			}
			//進行中クエストを追加すればおけ 
			if( quest.m_category == i_category ) {
				questList.Add( questProgress );
			}
		}
		
		return questList;
	}
	
	/// <summary>
	/// Returns the table rows of the category's registered quests, leaving out those still waiting
	/// to open.
	/// </summary>
	public List<QuestData.Param> CreateValidQuestList( int i_category ) {
		List<QuestData.Param> retData = new List<QuestData.Param>();
 
		List<QuestData.Param> idList = ga.SingletonMono<QuestDataManager>.instance.ByCategoryList[ i_category ];
		List<QuestProgressData> questList = CreateQuestProgressDataListByCategory( i_category );
		
		foreach( QuestProgressData progress in questList ) {
			QuestData.Param quest = idList.Find( p=>p.m_id == progress.Id );
			if( quest == null ) {
				continue;
			}
			//未開放は無視
			if( progress.State == AppDefine.QUEST_STATE_WAIT ) {
				continue;
			}

			retData.Add( quest );
		}
		
		return retData;
	}

	/// <summary>
	/// Returns the table rows of the category's quests that are cleared or newly cleared.
	/// </summary>
	public List<QuestData.Param> CreateRecieveRewardQuestList( int i_category ) {
		List<QuestData.Param> retData = new List<QuestData.Param>();
		
		List<QuestData.Param> idList = ga.SingletonMono<QuestDataManager>.instance.ByCategoryList[ i_category ];
		List<QuestProgressData> questList = CreateQuestProgressDataListByCategory( i_category );
		
		foreach( QuestProgressData progress in questList )
		{
			QuestData.Param quest = idList.Find( p=>p.m_id == progress.Id );
			if( quest == null ) {
				continue;
			}
			//未開放は無視
			if( progress.State != AppDefine.QUEST_STATE_CLEAR_NEW &&
				progress.State != AppDefine.QUEST_STATE_CLEAR ) {
				continue;
			}

			retData.Add( quest );
		}
		
		return retData;
	}

	//新規クエストの存在を確認して、あったら進捗を作る
	public void UpdateNewQuestData()
	{
		// Checks each quest of each category. Quests with start conditions other than the three
		// below are never registered here, and a quest that already has a slot is left as is.
		QuestDataManager menuTable = ga.SingletonMono<QuestDataManager>.instance;
		
		for( int ii = 0; ii < AppDefine.QUEST_CATEGORY_NUM; ii++ )
		{//全カテゴリ検索
			List<QuestData.Param> list2  = menuTable.ByCategoryList[ ii ];

			foreach( QuestData.Param quest in list2 ) 
			{
				if( quest.m_startCondition == AppDefine.QUEST_START_CONDITION_APPEAR_DUNGEON )
				{
					if( IsQuestProgressAppearDungeon( quest ) == true ) {
						RegistQuestProgressData( quest );
					}
				}
				else if( quest.m_startCondition == AppDefine.QUEST_START_CONDITION_CLEAR_QUEST )
				{
					if( IsQuestProgressQuestClear( quest ) == true ) {
						RegistQuestProgressData( quest );
					}
				}
				else if( quest.m_startCondition == AppDefine.QUEST_START_CONDITION_GET_ITEM )
				{
					if( IsQuestProgressGetItem( quest ) == true ) {
						RegistQuestProgressData( quest );
					}
				}
			}
		}
	}
	
	private bool IsQuestProgressAppearDungeon( QuestData.Param i_quest )
	{
		// m_startConditionSub holds a dungeon id; the quest starts once that dungeon is open or
		// newly open.
		int state = DungeonClearData[ i_quest.m_startConditionSub - 1 ].State;
		if( state != AppDefine.DUNGEON_STATE_OPEN_NEW &&
			state != AppDefine.DUNGEON_STATE_OPEN ) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Item quests need at least one of the item in m_startConditionSub owned; monster quests need
	/// a progress count above zero; every other category passes.
	/// </summary>
	private bool IsQuestProgressGetItem( QuestData.Param i_quest )
	{
		bool bIsQuestProgress = true;
		if( i_quest.m_category == AppDefine.QUEST_CATEGORY_ITEM ) {//じゃなかったらアウト 
			UserData.ItemInfo item = UserData.ItemList.Find( p=>p.Id ==  i_quest.m_startConditionSub );
			if( item == null ) {
				bIsQuestProgress = false;
			}
			else if( item.HaveNum <= 0 ) {
				bIsQuestProgress = false;
			}
		}
		else if( i_quest.m_category == AppDefine.QUEST_CATEGORY_MONSTER ) {
			bIsQuestProgress = false;
			int monsterKillNum = GetQuestProgressQuest( i_quest );
			if( monsterKillNum > 0 ) {
				bIsQuestProgress = true;
			}
		}

		return bIsQuestProgress;
	}
	
	private bool IsQuestProgressQuestClear( QuestData.Param i_quest )
	{
		// The quest starts only when the quest it depends on has a slot in the end state.
		QuestData.Param targetQuest =  ga.SingletonMono<QuestDataManager>.instance.GetQuestData( i_quest.m_startConditionSub );
		
		QuestProgressData progressData = GetQuestProgressData( targetQuest.m_id );
		if( progressData == null ) {
			return false;
		}

		if( progressData.State != AppDefine.QUEST_STATE_END ) {
			return false;
		}

		return true;
	}

	//進捗を更新
	public void UpdateQuestProgress()
	{
		// Walks slots in order and stops at the first one whose Id has no quest data.
		foreach( QuestProgressData progressData in m_questProgressData ) 
		{//AppDefine.QUEST_NUMの数分検索
			QuestData.Param questData = ga.SingletonMono<QuestDataManager>.instance.GetQuestData( progressData.Id );
			//中身ない処理の数は情報チェックできない 
			if( questData == null ) {
				break;
			}
			progressData.Progress = GetQuestProgressQuest( questData );
		}
	}

	//クリアしてるかのステートかえる
	public void UpdateStateClearQuest()
	{
		// Only in-progress and new in-progress slots are checked; a met goal moves them to newly
		// cleared, and every other state is untouched.
		foreach( QuestProgressData progressData in m_questProgressData ) 
		{
			//進捗中の処理のみ抽出
			if( progressData.State != AppDefine.QUEST_STATE_PROGRESS &&
				progressData.State != AppDefine.QUEST_STATE_PROGRESS_NEW ) {
				continue;
			}
			
			if( IsClearQuest( progressData ) == true ) {
				progressData.State = AppDefine.QUEST_STATE_CLEAR_NEW;
			}
		}
	}
	
	/// <summary>
	/// Turn and battle quests clear when progress is at or below the goal; the others clear when it
	/// is at or above. For example 10 kills against a goal of 10 clears, while 16 turns against 15
	/// does not. An unknown quest id returns false.
	/// </summary>
	public bool IsClearQuest( QuestProgressData i_progress )
	{
		bool bClear = true;
		QuestData.Param quest = ga.SingletonMono<QuestDataManager>.instance.GetQuestData( i_progress.Id );
		if( quest == null ) {
			return false;
		}

		//ターン数・戦闘数は条件値以下ならクリア
		if( quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_CLEAR_TURN ||
			quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_BATTLE_NUM ) {
			if( i_progress.Progress > quest.m_clearConditionNum ) {
				bClear = false;
			}
		}
		else {
			if( i_progress.Progress < quest.m_clearConditionNum ) {
				bClear = false;
			}
		}

		return bClear;
	}
	
	//クエストのクリア条件にみあった値をQuestProgressDataからとってくる
	//そのあとクリア条件をチェックしてクリアかどうか調べる
	//で　クエストを受注する・報酬を受け取るで状態更新と報酬チェックしよう
	public int GetQuestProgressQuest( QuestData.Param i_quest )
	{
		// Maps the clear condition to the live counter it measures; conditions not listed give 0.
		int retNum = 0;
		if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_CLEAR_DUNGEON_NUM )
		{
			// m_clearConditionSub is a dungeon id, so id 4 reads record 3.
			retNum = DungeonClearData[ i_quest.m_clearConditionSub - 1 ].ClearCount;
		}
		else if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DROP_MONSTER_ITEM1_NUM ) {
			// The ITEM1 to ITEM3 conditions read drop indices 0 to 2 of the monster named in
			// m_clearConditionSub.
			retNum = GetQuestMonsterItemDropQuest( i_quest, 0 );
		}
		else if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DROP_MONSTER_ITEM2_NUM ) {
			retNum = GetQuestMonsterItemDropQuest( i_quest, 1 );
		}
		else if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DROP_MONSTER_ITEM3_NUM ) {
			retNum = GetQuestMonsterItemDropQuest( i_quest, 2 );
		}
		else if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_ITEM_HAVE_NUM )
		{
			UserData.ItemInfo work = UserData.ItemList.Find( p=>p.Id == i_quest.m_clearConditionSub );
			if( work == null ) {
				retNum = 0;
			}
			else {
				// This second Find looks up the same id as work, so it yields the same entry.
				retNum = UserData.ItemList.Find( p=>p.Id == work.Id ).HaveNum;
			}
		}
		else if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_KILL_MONSTER_NUM )
		{
			MonsterPictureBookData work = GetMonsterPictureBook( i_quest.m_clearConditionSub );
			if( work == null ) {
				retNum = 0;
			}
			else {
				retNum = work.DefeatNum;
			}
		}
		else if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_MONEY_HAVE_NUM )
		{
			retNum = UserData.GameMoney;
		}
		else if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_BATTLE_NUM )
		{
			// Turn and battle counts fall back to the placeholder, while hit counts fall back to
			// 0.
			retNum = GetProgressDungeonQuest( i_quest, INVALID_QUEST_PROGRESS_NUM, DungeonDataInfo.BattleNum );
		}
		else if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_CLEAN_HIT_NUM )
		{
			retNum = GetProgressDungeonQuest( i_quest, 0, DungeonDataInfo.FeverNum );
		}
		else if( i_quest.m_clearCondition == AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_CLEAR_TURN )
		{
			retNum = GetProgressDungeonQuest( i_quest, INVALID_QUEST_PROGRESS_NUM, DungeonDataInfo.TurnNum );
		}

		return retNum;
	}
	
	//直前にクリアしたダンジョンかチェックして返す 
	//+ ダンジョンクリア 
	private int GetProgressDungeonQuest( QuestData.Param i_quest, int i_defaultNum, int i_retParam ) 
	{
		// The fresh run value is used when the quest's dungeon is the one just cleared, even if it
		// is worse than the stored value. Otherwise the stored progress is used, or the default
		// when there is no slot. For example, with quest dungeon 4, last cleared 4 and TurnNum 12
		// the result is 12; with last cleared 2 and a stored 9 it is 9.
		int retNum = i_defaultNum;

		QuestProgressData progressData = GetQuestProgressData( i_quest.m_id );
		
		if( i_quest.m_clearConditionSub == LastClearDungeonId ) //直前にクリアしたダンジョンなら代入したのを返す
		{
			retNum = i_retParam;
		}
		else if( progressData != null ) {
			retNum = progressData.Progress; 
		}
		
		return retNum;
	}
	
	//クエストとその番号でどの素材を集めるかきめて、個数を報告 
	private int GetQuestMonsterItemDropQuest( QuestData.Param i_quest, int i_dropIndex ) 
	{
		int retNum = 0;

		// m_clearConditionSub is the monster id; a monster not in the book counts as 0.
		MonsterPictureBookData work = GetMonsterPictureBook( i_quest.m_clearConditionSub );
		
		if( work == null ) {
			retNum = 0;
		}
		else {
			retNum = work.ItemDropNum[ i_dropIndex ];
		}
		
		return retNum;
	}
}
