/*
 * Holds the player's state: stats, rune attack and stock, two item lists, gold and gems,
 * equipment, abnormal-state resistances and composit slots. AddItem and AddItemDungeon send gold
 * and gem item ids to currency fields, and all other ids to a list. InitUserData writes defaults
 * and ends with ResetStatus, which rebuilds HP, defence, rune attack and resistances from base
 * data plus equipped items. ResetStatusDungeon moves rune stock into DungeonItemList on the first
 * entry to a dungeon, or restores it from save data otherwise. Each RuneData.ItemInfo points at an
 * entry inside one of the lists, so count changes made through a list show through the runes.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ユーザーデータ.
/// </summary>
public class UserData
{
	private string				m_name;					// 主人公名.
	private int					m_hp;					// 現在HP.
	private int					m_hpMax;				// 最大HP.
	private int					m_defence;				// 守備力.
	private PositionData		m_positionData;			// 現在位置.
	private PositionData		m_prevPositionData;		// 前回位置.
	private RuneData[]			m_runeData;				// ルーン情報.
	private GameObject			m_map2dObj;				// 2Dマップオブジェクト.
	private int					m_assetBundleVersion;	// アセットバンドルバージョン.
	private eDirection			m_direction;			// 向き.
	private List<ItemInfo>		m_itemList;				// アイテムリスト.
	private List<ItemInfo>		m_dungeonItemList;		// ダンジョン内アイテムリスト.
	private int[]				m_EquipItemId;			// 装備中アイテムを保持する配列.
	private AbnormalData		m_abnormalData;			// 異常状態管理情報.
	private int[]				m_abnormalPreventParam;	// 異常状態回復パラメータ.
	private CompositSlotInfo[]	m_compositSlotList;		// 錬成スロットリスト.
	/// <summary>
	/// GameMoney reads the sum of this field and m_dungeonGameMoney, capped, but its setter writes
	/// only this field.
	/// </summary>
	private int					m_gameMoney = 0;		// ゲーム内通貨（ゴールド）.
	private int					m_dungeonGameMoney= 0;	// ダンジョン内ゲーム内通貨（ゴールド）.
	private int					m_virtualMoney = 0;		// バーチャル内通貨（ジェム）.
	private int					m_equipmentSlotNum;		// 装備スロット.
	/// <summary>
	/// This counter is raised and lowered by AddItem, ReplaceItemHaveNum and both SubItem overloads
	/// whenever an equipment entry is added or reduced.
	/// </summary>
	private int					m_equipmentHaveNum;		// 装備アイテム所持数.
	private int					m_equipmentHaveMaxNum;	// 装備アイテム最大所持

	// 向きの定義.
	public enum eDirection
	{
		/// <summary>
		/// eDirectionMax is the count of the four directions, and eDirectionMin has the same value
		/// as NORTH.
		/// </summary>
		NORTH = 0,
		EAST,
		SOURTH,
		WEST,
		eDirectionMax,
		eDirectionMin = 0,
	}

	/// <summary>
	/// アイテム情報.
	/// </summary>
	public class ItemInfo
	{
		private int m_id;			// アイテム番号.
		private int m_haveNum;		// 所持数.
		private int m_category;		// カテゴリID.
		private int m_state;

		public void Setup( int i_itemId, int i_haveNum, int i_category)
		{
			m_id = i_itemId;
			m_haveNum = i_haveNum;
			m_category = i_category;
		}

		public int Id
		{
			get { return m_id;}
			set { m_id = value;	}
		}

		public int HaveNum
		{
			get { return m_haveNum;}
			// The count is clamped to the range 0 to LIMIT_STOCK_ITEM_NUM, so a value of -3 is
			// stored as 0. Setup writes the field directly, so this clamp does not apply there.
			set
			{
				m_haveNum = value;
				if( m_haveNum < 0){
					m_haveNum = 0;
				}else if( m_haveNum > AppDefine.LIMIT_STOCK_ITEM_NUM){
					m_haveNum = AppDefine.LIMIT_STOCK_ITEM_NUM;
				}
			}
		}

		public int Category
		{
			get { return m_category;}
			set { m_category = value;}
		}

		public int State
		{
			get { return m_state;}
			set { m_state = value;}
		}
	}

	/// <summary>
	/// ルーン情報.
	/// </summary>
	public class RuneData
	{
		private int 		m_attack;
		private ItemInfo	m_itemInfo;

		public int Attack
		{
			get { return m_attack; }
			set { m_attack = value; }
		}

		public ItemInfo ItemInfo
		{
			get { return m_itemInfo; }
			set { m_itemInfo = value; }
		}
	}

	/// <summary>
	/// 装備による加算パラメータ.
	/// </summary>
	public class EquipmentAddParam
	{
		private int m_hp;
		private int m_defence;
		private int[] m_attack;

		public int Hp
		{
			get { return m_hp; }
			set { m_hp = value; }
		}

		public int Defence
		{
			get { return m_defence; }
			set { m_defence = value; }
		}

		public int[] Attack
		{
			get { return m_attack; }
		}

		public EquipmentAddParam()
		{
			// There is one attack total per rune color.
			m_attack = new int[AppDefine.RUNE_COLOR_NUM];
		}
	}

	public UserData()
	{
		// The rune and slot arrays are filled with fresh objects. Each RuneData.ItemInfo stays
		// null until a reset or init assigns it, and equipment ids start at 0.
		m_runeData = new RuneData[AppDefine.RUNE_COLOR_NUM];
		m_positionData = new PositionData();
		m_prevPositionData = new PositionData();

		m_itemList = new List<ItemInfo>();
		m_dungeonItemList = new List<ItemInfo>();

		m_abnormalData = new AbnormalData();

		m_EquipItemId = new int[AppDefine.LIMIT_FRAME_EQUIP_NUM];

		m_abnormalPreventParam = new int[AppDefine.ABNORMAL_STATE_ID_NUM];

		m_compositSlotList = new CompositSlotInfo[AppDefine.COMPOSIT_SLOT_NUM];
		for( int i = 0; i < AppDefine.COMPOSIT_SLOT_NUM; i++){
			m_compositSlotList[i] = new CompositSlotInfo();
		}

		for( int i = 0; i < AppDefine.RUNE_COLOR_NUM; ++i){
			m_runeData[i] = new RuneData();
		}
	}

	// 主人公名.
	public string Name
	{
		get { return m_name; }
		set { m_name = value; }
	}

	// 現在HP.
	public int Hp
	{
		get { return m_hp; }
		set { m_hp = value; }
	}

	// 最大HP.
	public int HpMax
	{
		get { return m_hpMax; }
		set { m_hpMax = value; }
	}

	// ルーン情報.
	public RuneData[] RuneDataArray
	{
		get { return m_runeData; }
		set { m_runeData = value; }
	}

	// 守備力.
	public int Defence
	{
		get { return m_defence; }
		set { m_defence = value; }
	}

	public PositionData Position
	{
		get {return m_positionData;}
		set {m_positionData = value;}
	}

	public PositionData PrevPosition
	{
		get {return m_prevPositionData;}
		set {m_prevPositionData = value;}
	}

	/// <summary>
	/// 異常状態回復パラメータを取得.
	/// </summary>
	/// <returns>異常状態現在パラメータの0～100%の値</returns>
	/// <param name="i_statusId">異常ステータスID</param>
	public int GetAbnormalPreventParam( int i_statusId)
	{
		return m_abnormalPreventParam[i_statusId];
	}

	/// <summary>
	/// 異常状態回復パラメータを設定する.
	/// </summary>
	/// <param name="i_statusId">設定したいステータスID</param>
	/// <param name="i_PreventParam">異常状態回復パラメータ</param>
	public void SetAbnormalPreventParam( int i_statusId, int i_PreventParam)
	{
		// Only the upper bound is clamped: 130 is stored as 100, while negative values are stored
		// unchanged.
		if( i_PreventParam > 100){
			i_PreventParam = 100;
		}
		m_abnormalPreventParam[i_statusId] = i_PreventParam;
	}

	/// <summary>
	/// ゲーム内通貨（ゴールド）.
	/// </summary>
	public int GameMoney
	{
		// 最大値はクリップ.
		get
		{
			// For example, setting GameMoney to 100 while dungeon gold is 20 reads back as 120,
			// unless the cap is lower.
			int retValue = m_gameMoney + m_dungeonGameMoney;
			return retValue < AppDefine.GAME_MONEY_MAX_NUM ? retValue : AppDefine.GAME_MONEY_MAX_NUM;
		}
		set{
			m_gameMoney = CheckMoneyMaxNum(value);
		}
	}

	/// <summary>
	/// ダンジョン内ゲーム内通貨（ゴールド）.
	/// </summary>
	public int DungeonGameMoney
	{
		get{return m_dungeonGameMoney;}
		set{
			m_dungeonGameMoney = CheckMoneyMaxNum(value);
		}
	}

	private int CheckMoneyMaxNum( int i_money)
	{
		// Clamps only the upper bound.
		if( i_money > AppDefine.GAME_MONEY_MAX_NUM){ i_money = AppDefine.GAME_MONEY_MAX_NUM; }
		return i_money;
	}

	/// <summary>
	/// バーチャル内通貨（ジェム）.
	/// </summary>
	public int VirtualMoney
	{
		get
		{
			return m_virtualMoney;

		}
		set
		{
			m_virtualMoney = value;

			// Gems are clamped on both ends, to the range 0 to VIRTUAL_MONEY_MAX_NUM.
			if( m_virtualMoney > AppDefine.VIRTUAL_MONEY_MAX_NUM){
				m_virtualMoney = AppDefine.VIRTUAL_MONEY_MAX_NUM;
			}else if( m_virtualMoney < 0){
				m_virtualMoney = 0;
			}
		}
	}

	/// <summary>
	/// 2Dマップのゲームオブジェクト.
	/// </summary>
	public GameObject Map2dObj
	{
		get{return m_map2dObj;}
		set{m_map2dObj = value;}
	}

	/// <summary>
	/// アセットバンドルバージョン.
	/// </summary>
	public int AssetBundleVersion
	{
		get{return m_assetBundleVersion;}
		set{m_assetBundleVersion = value;}
	}

	/// <summary>
	/// 装備スロット数.
	/// </summary>
	public int EquipmentSlotNum
	{
		get{return m_equipmentSlotNum;}
		set{m_equipmentSlotNum = value;}
	}

	/// <summary>
	/// 装備アイテム所持数.
	/// </summary>
	public int EquipmentHaveNum
	{
		get{return m_equipmentHaveNum;}
		set{m_equipmentHaveNum = value;}
	}

	/// <summary>
	/// 装備アイテム最大所持数.
	/// </summary>
	public int EquipmentHaveMaxNum
	{
		get{return m_equipmentHaveMaxNum;}
		set{m_equipmentHaveMaxNum = value;}
	}

	/// <summary>
	/// 向き.
	/// </summary>
	public eDirection Direction
	{
		get{return m_direction;}
		set{m_direction = value;}
	}

	/// <summary>
	/// アイテムリスト.
	/// </summary>
	public List<ItemInfo> ItemList
	{
		get{return m_itemList;}
		set{m_itemList = value;}
	}

	public List<ItemInfo> DungeonItemList
	{
		get{return m_dungeonItemList;}
		set{m_dungeonItemList = value;}
	}

	public ItemInfo GetItemInfo( List<ItemInfo> i_list, int i_itemId)
	{
		// Returns the first entry with the id, or null when there is none.
		return i_list.Find(p => p.Id == i_itemId);
	}

	/// <summary>
	/// Gold goes to dungeon gold, but gems go straight to the shared VirtualMoney. Only other items
	/// go to DungeonItemList.
	/// </summary>
	public void AddItemDungeon( int i_itemId, int i_addNum = 1)
	{
		// ゲーム内通貨（ゴールド）.
		if( AppUtil.IsGameMoneyFromItemId(i_itemId)){
			this.DungeonGameMoney += i_addNum;
			return;
		}
		// バーチャル内通貨（ジェム）.
		else if( AppUtil.IsVirtualMoneyItemId(i_itemId)){
			this.VirtualMoney += i_addNum;
			return;
		}

		AddItem( m_dungeonItemList, i_itemId, i_addNum);
	}

	public void SubItemDungeon( int i_itemId, int i_subNum = 1)
	{
		SubItem( m_dungeonItemList, i_itemId, i_subNum);
	}

	public void AddItem( List<ItemInfo> i_list, int i_itemId, int i_addNum = 1, bool i_bSort = true)
	{
		// ゲーム内通貨（ゴールド）.
		if( AppUtil.IsGameMoneyFromItemId(i_itemId)){
			// Gold is added to m_gameMoney directly with the same cap as the setter, so dungeon
			// gold is not touched.
			m_gameMoney = CheckMoneyMaxNum(m_gameMoney + i_addNum);
			return;
		}
		// バーチャル内通貨（ジェム）.
		else if( AppUtil.IsVirtualMoneyItemId(i_itemId)){
			this.VirtualMoney += i_addNum;
			return;
		}

		ItemInfo info = GetItemInfo( i_list, i_itemId);

		// 新規入手じゃないかつ消耗品.
		if( info != null && ! AppUtil.IsEquipmentItem(info.Category)){
			info.HaveNum += i_addNum;
		}else{
			// 新規入手.
			info = new ItemInfo();
			// The category comes from the item master data, so the id must resolve there.
			info.Setup( i_itemId, i_addNum, ga.SingletonMono<ItemDataManager>.instance.GetItemData(i_itemId).m_categoryId);
			
			// 所有者に追加.
			i_list.Add(info);

			// ソートID順に並び終えてからデータベースに送付する方が、漏れやダブリのリスクが少ない.
			if( i_bSort){
				AppUtil.SortItemId(i_list);
			}
			
			// 装備品ならスロット分増えた扱い.
			if( AppUtil.IsEquipmentItem(info.Category)){
				// Goes through the clamping setter to force the single-piece count.
				info.HaveNum = 1;
				m_equipmentHaveNum++;
			}
		}
	}

	/// <summary>
	/// アイテムの所持数を上書きする.
	/// </summary>
	/// <param name="i_itemId">アイテムID</param>
	/// <param name="i_num">上書きする所持数</param>
	public void ReplaceItemHaveNum( int i_itemId, int i_num = 1, int i_state = 0, bool i_bSort = true)
	{
		// Works on ItemList only. It overwrites the count of an existing consumable. A new entry
		// also receives i_state.
		ItemInfo info = GetItemInfo( ItemList, i_itemId);

		// 新規入手じゃないかつ消耗品.
		if( info != null && ! AppUtil.IsEquipmentItem(info.Category)){
			info.HaveNum = i_num;
		}else{
			// 新規入手.
			info = new ItemInfo();
			info.Setup( i_itemId, i_num, ga.SingletonMono<ItemDataManager>.instance.GetItemData(i_itemId).m_categoryId);
			info.State = i_state;
			
			// 所有者に追加.
			ItemList.Add(info);

			// ソートID順に並び終えてからデータベースに送付する方が、漏れやダブリのリスクが少ない.
			if( i_bSort){
				AppUtil.SortItemId(ItemList);
			}
			
			// 装備品ならスロット分増えた扱い.
			if( AppUtil.IsEquipmentItem(info.Category) && i_num > 0){
				info.HaveNum = 1;
				m_equipmentHaveNum++;
			}
		}
	}

	public void SubItem( List<ItemInfo> i_list, int i_itemId, int i_subNum = 1)
	{
		ItemInfo info = i_list.Find(p => p.Id == i_itemId && p.HaveNum > 0);
		if( info != null){
			// Only the first matching entry that still has a count is reduced. The entry stays in
			// the list even when its count reaches 0.
			info.HaveNum -= i_subNum;
			// Reduces the equipment counter once per call, whatever i_subNum is.
			if( AppUtil.IsEquipmentItem(info.Category)){
				m_equipmentHaveNum--;
			}
		}
	}

	/// <summary>
	/// Acts on the given entry instead of searching by id. Nothing happens when it is null.
	/// </summary>
	public void SubItem( List<ItemInfo> i_list, ItemInfo i_itemInfo, int i_subNum = 1)
	{
		if( i_itemInfo != null){
			i_itemInfo.HaveNum -= i_subNum;
			// An equipment entry is removed, then added back at the end only if no other entry
			// with the same id remains. For example, with two entries of one id, the reduced entry
			// disappears; with only one entry, it stays but moves to the end, unsorted, with its
			// lowered count.
			if( AppUtil.IsEquipmentItem(i_itemInfo.Category)){
				// リストから削除.
				i_list.Remove(i_itemInfo);

				// 他に同じアイテムを持っていない場合は、再リストへ追加.
				ItemInfo info = GetItemInfo( i_list, i_itemInfo.Id);
				if( info == null){
					i_list.Add(i_itemInfo);
				}

				m_equipmentHaveNum--;
			}
		}
	}

	/// <summary>
	/// 装備している全アイテムIDの配列.
	/// </summary>
	public int[] EquipItemIdList
	{
		get{return m_EquipItemId; }
	}

	/// <summary>
	/// 異常状態管理情報、
	/// </summary>
	public AbnormalData AbnormalInfo
	{
		get {return m_abnormalData;}
		set {m_abnormalData = value;}
	}

	/// <summary>
	/// 錬成スロットリストを取得.
	/// </summary>
	public CompositSlotInfo[] CompositSlotList
	{
		get { return m_compositSlotList;}
	}

	/// <summary>
	/// 使用可能な錬成スロットの数を取得.
	/// </summary>
	/// <returns>使用可能な錬成スロットの数</returns>
	public int GetUsableCompositSlotNum()
	{
		int usableSlot = 0;
		// Counting stops at the first locked slot. With states EMPTY, EMPTY, LOCKED, EMPTY, the
		// result is 2.
		foreach( CompositSlotInfo slotInfo in this.CompositSlotList){
			// 未開放スロットは計上しない.
			if( slotInfo.SlotState == AppDefine.COMPOSIT_SLOT_STATE_LOCKED){
				break;
			}
			usableSlot++;
		}

		return usableSlot;
	}

	/// <summary>
	/// 装備スロットから装備による加算パラメータを算出する.
	/// </summary>
	public EquipmentAddParam CalcEquipmentAddParameter()
	{
		// Sums bonuses over all LIMIT_FRAME_EQUIP_NUM slots. The resistance loop in ResetStatus
		// reads only the first EquipmentSlotNum slots.
		EquipmentAddParam param = new EquipmentAddParam();

		// すべての装備スロットをチェック.
		for( int i = 0; i < AppDefine.LIMIT_FRAME_EQUIP_NUM; i++){
			// アイテムがセットされていなければ次へ.
			ItemData.Param itemParam = ga.SingletonMono<ItemDataManager>.instance.GetItemData( this.m_EquipItemId[i]);
			if( itemParam == null){ continue; }

			param.Hp += itemParam.m_useData.m_hp;
			param.Defence += itemParam.m_useData.m_def;
			for( int j = 0; j < AppDefine.RUNE_COLOR_NUM; ++j){
				param.Attack[j] += itemParam.m_useData.m_atk[j];
			}
		}

		return param;
	}

	/// <summary>
	/// Adds each rune's current count into ItemList through AddItem. Every RuneData.ItemInfo must
	/// be set before this runs.
	/// </summary>
	public void AddRuneDataArrayToItemList()
	{
		for( int i = 0; i < AppDefine.RUNE_COLOR_NUM; ++i){
			ItemInfo itemInfo = RuneDataArray[i].ItemInfo;
			AddItem( ItemList, itemInfo.Id, itemInfo.HaveNum);
		}
	}

	/// <summary>
	/// ダンジョン開始時にステータスにリセットする.
	/// </summary>
	/// <param name="i_runeMaxHaveNum">結晶石の持ち越し上限数.持ち越し無制限の場合は0.</param>
	/// <param name="i_bFirst">初回リセットフラグ</param>
	public void ResetStatusDungeon( int i_runeMaxHaveNum, bool i_bFirst)
	{
		// Runs first so the base stats and rune links exist; the resume branch below then
		// overwrites part of them.
		ResetStatus();	// 装備品などは毎回リセット.

		int[] runeItemId =
		{
			AppDefine.ITEM_ID_RUNE_COLOR_RED,
			AppDefine.ITEM_ID_RUNE_COLOR_BLUE,
			AppDefine.ITEM_ID_RUNE_COLOR_GREEN,
			AppDefine.ITEM_ID_RUNE_COLOR_YELLOW,
			AppDefine.ITEM_ID_RUNE_COLOR_PERPLE,
		};

		// On the first entry, ItemList must hold an entry for every rune id. Each rune's stock is
		// moved, at most up to the cap, from ItemList into DungeonItemList, and the rune is then
		// linked to the dungeon entry.
		if( i_bFirst){
			DungeonItemList.Clear();	// ダンジョン内アイテムリストをクリアする.
			for( int i = 0; i < AppDefine.RUNE_COLOR_NUM; ++i){
				ItemInfo info = ItemList.Find(p => p.Id == runeItemId[i]);
				int haveNum = info.HaveNum;

				// ダンジョンごとのルーン上限数限定の場合.
				if( i_runeMaxHaveNum > 0 && haveNum > i_runeMaxHaveNum){
					haveNum = i_runeMaxHaveNum;
				}

				// ダンジョン内アイテムリストで管理.
				AddItemDungeon( info.Id, haveNum);
				// ユーザーアイテムリストから減らす.
				SubItem( ItemList, info.Id, haveNum);

				RuneDataArray[i].ItemInfo = DungeonItemList.Find(p => p.Id == runeItemId[i]);
			}
		}else{
			// セーブデータからステータスを再設定する.
			SaveDungeonData saveData = ga.SingletonMono<SaveDataManager>.instance.SaveDungeonData;

			// Saved HP, max HP, defence and rune attack replace the values ResetStatus just
			// calculated. Runes are linked to the existing dungeon entries.
			Hp = saveData.m_hp;
			HpMax = saveData.m_maxHp;
			Defence = saveData.m_defence;
			for( int i = 0; i < AppDefine.RUNE_COLOR_NUM; ++i){
				ItemInfo info = DungeonItemList.Find(p => p.Id == runeItemId[i]);
				RuneDataArray[i].Attack = saveData.m_attackPower[i];
				RuneDataArray[i].ItemInfo = info;
			}
		}
	}

	/// <summary>
	/// ステータスにリセットする.
	/// </summary>
	public void ResetStatus()
	{
		// 装備品による加算パラメータ.
		UserData.EquipmentAddParam equipmentAddParam = CalcEquipmentAddParameter();

		// HP.
		PlayerBaseData.Param playerBaseData = ga.SingletonMono<PlayerBaseDataManager>.instance.GetPlayerBaseData(1);

		// Max HP is the base value plus equipment bonuses, and current HP is refilled to that
		// maximum.
		m_hpMax = playerBaseData.m_hp + equipmentAddParam.Hp;
		m_hp = m_hpMax;

		// 守備力.
		Defence = playerBaseData.m_defence + equipmentAddParam.Defence;

		// 結晶石.
		int[] runeItemId =
		{
			AppDefine.ITEM_ID_RUNE_COLOR_RED,
			AppDefine.ITEM_ID_RUNE_COLOR_BLUE,
			AppDefine.ITEM_ID_RUNE_COLOR_GREEN,
			AppDefine.ITEM_ID_RUNE_COLOR_YELLOW,
			AppDefine.ITEM_ID_RUNE_COLOR_PERPLE,
		};
		List<ItemInfo> itemList = ItemList;
		for( int i = 0; i < AppDefine.RUNE_COLOR_NUM; ++i){
			// Rune attack is the base plus equipment bonus, and each rune is linked back to its
			// ItemList entry.
			RuneDataArray[i].Attack = playerBaseData.m_attack[i] + equipmentAddParam.Attack[i];
			// IDからinfo情報へ差し替え.
			RuneDataArray[i].ItemInfo = itemList.Find(p => p.Id == runeItemId[i]);
		}

		// 異常状態耐性.
		for( int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; i++){
			// All resistances are cleared before equipped items add theirs back.
			SetAbnormalPreventParam( i, 0);
		}

		ItemDataManager itemDataMgr = ga.SingletonMono<ItemDataManager>.instance;

		// 盾を装備していたら、盾の情報から異常耐性をつける.
		for( int i = 0; i < EquipmentSlotNum; i++){
			ItemData.Param itemData = itemDataMgr.GetItemData( EquipItemIdList[i]);
			if( itemData == null){ continue; }

			// The recovery status id is 1-based, and 0 or below means none. For example, id 3
			// raises index 2. An id past the array raises every status by the rate, and each
			// result is capped at 100.
			int id = itemData.m_useData.m_recoveryStatusId-1;
			if( id < 0){ continue; }

			// 耐性属性が指定されているとき.
			if( id < m_abnormalPreventParam.Length){
				SetAbnormalPreventParam( id, GetAbnormalPreventParam(id) + itemData.m_useData.m_recoveryStatusRate);

			// 全状態異常への耐性.
			}else{
				for( int j = 0; j < AppDefine.ABNORMAL_STATE_ID_NUM; j++){
					SetAbnormalPreventParam( j, GetAbnormalPreventParam(j) + itemData.m_useData.m_recoveryStatusRate);
				}
			}
		}
	}

	public void InitUserData()
	{
		// 初期値.
		HpMax = 100;
		Hp = HpMax;

		int[] runeItemId =
		{
			AppDefine.ITEM_ID_RUNE_COLOR_RED,
			AppDefine.ITEM_ID_RUNE_COLOR_BLUE,
			AppDefine.ITEM_ID_RUNE_COLOR_GREEN,
			AppDefine.ITEM_ID_RUNE_COLOR_YELLOW,
			AppDefine.ITEM_ID_RUNE_COLOR_PERPLE,
		};

		// ルーン.
		ItemInfo itemInfo = null;
		// Only ItemList is reset here. DungeonItemList is left as it is.
		m_itemList.Clear();
		foreach( int id in runeItemId){
			itemInfo = new ItemInfo();
			// Each rune color starts with 50 pieces and attack 5, but ResetStatus at the end
			// replaces that attack with base plus equipment values.
			itemInfo.Setup( id, 50, AppDefine.ITEM_CATEGORY_RUNE);
			m_itemList.Add(itemInfo);
		}

		for( int i = 0; i < AppDefine.RUNE_COLOR_NUM; ++i){
			m_runeData[i].Attack = 5;
			m_runeData[i].ItemInfo = m_itemList.Find(p => p.Id == runeItemId[i]);
		}

		for( int i = 0; i < AppDefine.COMPOSIT_SLOT_NUM; i++){
			m_compositSlotList[i].MakeItemId = 0;
			m_compositSlotList[i].MakeStartTime = 0;
			// Only the first COMPOSIT_SLOT_FIRST_NUM slots start open; the rest are locked.
			if( i < AppDefine.COMPOSIT_SLOT_FIRST_NUM){
				m_compositSlotList[i].SlotState = AppDefine.COMPOSIT_SLOT_STATE_EMPTY;
			}else{
				m_compositSlotList[i].SlotState = AppDefine.COMPOSIT_SLOT_STATE_LOCKED;
			}
		}

		for( int i = 0; i < AppDefine.LIMIT_FRAME_EQUIP_NUM; i++){
			m_EquipItemId[i] = 0;
		}

		m_equipmentHaveNum = 0;

		Defence = 0;

		Position.X = 0;
		Position.Y = 0;

		// This setter writes only m_gameMoney, so dungeon gold is cleared on its own line below.
		GameMoney = 0;
		VirtualMoney = 0;
		m_dungeonGameMoney = 0;

		m_equipmentSlotNum = 1;

		m_equipmentHaveMaxNum = 20;

		Direction = eDirection.NORTH;

		// Recomputes HP, defence, rune attack and resistances, overwriting the HP and attack
		// defaults set above.
		ResetStatus();
	}
}
