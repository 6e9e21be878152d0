using System;
using StandIn.GameServer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The Home scene (not written) as the code looks it up: UiHome with the tab buttons, scroll text and one root
/// per tab, the HomeMain object holding the six tabs, and HomeController; and the game data Title loads.
/// </summary>
internal static class TxHome
{
	/// <summary>Master rows as Title's data load hands them to the managers, then a new game as the save loads make it.</summary>
	internal static void NewGame(DungeonData i_dungeons, QuestData i_quests = null, ItemData i_items = null)
	{
		TextData text = new TextData();
		foreach (string prefix in new[] { "h_", "c_" })
			for (int i = 0; i < 10000; i++) text.list.Add(new TextData.Param { m_stringId = prefix + i.ToString("0000"), m_text = prefix + i.ToString("0000") });
		// Serial code and ad offer periods: over.
		foreach (string id in new[] { "c_9800", "c_9801", "c_9802", "c_9803" }) text.list.Find(p => p.m_stringId == id).m_text = "2000/1/1";
		text.list.Find(p => p.m_stringId == "h_0101").m_text = "{0}F";
		text.list.Find(p => p.m_stringId == "h_0103").m_text = "{0} {1}F?";
		TextDataManager.instance.SetTextData(text);
		DungeonDataManager.instance.SetDungeonData(i_dungeons);
		QuestDataManager.instance.SetQuestData(i_quests ?? new QuestData());
		ItemDataManager.instance.SetItemData(i_items ?? new ItemData());
		ShopData shop = new ShopData();
		for (int id = 1; id <= 5; id++) shop.list.Add(new ShopData.Param { m_id = id, m_order = id, m_unlock = 1 });
		ShopDataManager.instance.SetShopData(shop);
		ListenData listen = new ListenData();
		listen.list.Add(new ListenData.Param { m_id = 1, m_text = "hint", m_startId = 1, m_endId = 99 });
		ListenDataManager.instance.SetListenData(listen);
		MonsterDataManager.instance.SetMonsterData(new MonsterData());
		PlayerBaseData player = new PlayerBaseData();
		player.list.Add(new PlayerBaseData.Param { m_id = 1, m_hp = 100 });
		PlayerBaseDataManager.instance.SetPlayerBaseData(player);
		GameManager gm = GameManager.instance;
		gm.CreateData();
		gm.InitOptionData();
		gm.InitGameCommonData();
		gm.InitGameHomeData();
		gm.InitGameDungeonData();
	}

	internal static DungeonData.Param Dungeon(int i_id, int i_checkAppearId, params int[] i_rateUp)
	{
		DungeonData.Param p = new DungeonData.Param { m_id = i_id, m_dungeonName = "dungeon" + i_id, m_floorNum = 5 * i_id, m_checkAppearId = i_checkAppearId };
		if (i_rateUp.Length > 0) p.m_dropUpRateDataArray = i_rateUp;
		return p;
	}

	/// <summary>A vertical scroll list "Scroll View/Grid" under parent whose rows are copies of a template with these parts.</summary>
	internal static GameObject List(GameObject i_parent, params string[] i_rowParts)
	{
		GameObject view = TxUi.Go(i_parent, "Scroll View", typeof(UIPanel), typeof(UIScrollView));
		view.GetComponent<UIPanel>().clipSize = new Vector2(400, 600);
		view.GetComponent<UIScrollView>().movement = UIScrollView.Movement.Vertical;
		view.GetComponent<UIScrollView>().verticalScrollBar = TxUi.Go(i_parent, "ScrollBar", typeof(UIScrollBar)).GetComponent<UIScrollBar>();
		GameObject holder = TxUi.Go(null, "Templates");
		holder.SetActive(false);
		GameObject row = TxUi.Button(holder, "Row");
		row.AddComponent<Animation>();
		foreach (string part in i_rowParts) TxUi.Go(row, part, typeof(UILabel), typeof(UISprite), typeof(Animation));
		MenuListItem2 grid = TxUi.Go(view, "Grid", typeof(MenuListItem2)).GetComponent<MenuListItem2>();
		grid.m_itemPrefab = row;
		grid.m_ItemSize = 100;
		return grid.gameObject;
	}

	static T Tab<T>(GameObject i_homeMain, string i_name, GameObject i_root, params Type[] i_more) where T : UiHomeBase
	{
		GameObject tab = TxUi.Go(i_homeMain, i_name, i_more);
		T ui = tab.AddComponent<T>();
		ui.m_root = i_root;
		return ui;
	}

	static GameObject Root(GameObject i_uiHome, string i_name)
	{
		GameObject root = TxUi.Go(i_uiHome, i_name, typeof(UIWidget), typeof(FadeAnim), typeof(Animation));
		TxUi.Go(root, "Panel/BackGround");
		TxUi.Go(root, "Panel/Index");
		return root;
	}

	/// <summary>The Home scene's objects; HomeController starts it once the scene manager reports the level loaded.</summary>
	internal static HomeController Scene()
	{
		GameObject uiHome = TxUi.Go(null, "UiHome");
		TxUi.Go(uiHome, "ScrollText/Label", typeof(UILabel));
		uiHome.transform.Find("ScrollText").gameObject.AddComponent<UIPanel>();
		uiHome.transform.Find("ScrollText").gameObject.AddComponent<UiScrollText>();
		for (int i = 1; i <= HomeDefine.HOME_BUTTON_NUM; i++)
		{
			GameObject b = TxUi.Button(uiHome, "HomeButton/Container/Button" + i);
			b.AddComponent<Animation>();
			TxUi.Go(b, "RedMark");
		}
		GameObject homeMain = TxUi.Go(null, "HomeMain", typeof(HomeButton));

		// Home: main buttons quest / hint / gift code, the daughter, the quest list window.
		GameObject bar = Root(uiHome, "Bar");
		GameObject[] main = new GameObject[3];
		for (int i = 0; i < 3; i++) main[i] = TxUi.Button(bar, "Panel/Button0" + (i + 1));
		main[0].AddComponent<Animation>();
		TxUi.Go(main[0], "RedMark");
		TxUi.Go(bar, "Panel/daughter", typeof(UIWidget), typeof(FadeAnim));
		GameObject quest = TxUi.Go(bar, "Panel/Quest/WinMiddle", typeof(BoxCollider));
		TxUi.Button(quest, "ButtonX");
		TxUi.Go(quest, "IndexOrnament/TxtIndex", typeof(UILabel));
		List(quest, "TxtCategory", "TxtQuest", "RedMark", "ClearMark", "FinishMark", "TxtNo", "CategoryIcon", "QuestBase");
		Tab<UiHome>(homeMain, "Home", bar, typeof(HomeMain)).m_mainButton = main;

		// Dungeon select: the dungeon list.
		GameObject dungeon = Root(uiHome, "DungeonSelect");
		List(dungeon.transform.Find("Panel").gameObject, "TxtName", "TxtFloor", "ClearMark", "New", "RareDrop");
		Tab<UiDungeonSelect>(homeMain, "DungeonSelect", dungeon, typeof(DungeonSelectMain), typeof(DayOfWeekTimer), typeof(AssetBundleDownLoader))
			.m_gridObjPath = "Panel/Scroll View/Grid";

		// Equip: status panel and equip window.
		GameObject equip = Root(uiHome, "Equip");
		foreach (string name in new[] { "TxtHp", "TxtDef", "TxtEle01", "TxtEle02", "TxtEle03", "TxtEle04", "TxtEle05", "IconPoison", "IconPalsy", "IconDarkness", "IconSlow" })
			TxUi.Go(equip, "Panel/Status/" + name, typeof(UILabel));
		TxUi.Go(equip, "Panel/WinMiddle/Equip");
		UiEquip uiEquip = Tab<UiEquip>(homeMain, "Equip", equip, typeof(EquipMain));
		uiEquip.m_mainButton = uiEquip.m_equipButton = new GameObject[0];

		// Workshop: animation and item window, no slots here.
		GameObject work = Root(uiHome, "WorkShop");
		TxUi.Go(work, "Panel/Anm");
		TxUi.Go(work, "Panel/WinMiddle");
		UiWorkShop uiWork = Tab<UiWorkShop>(homeMain, "WorkShop", work, typeof(WorkShopMain));
		uiWork.m_compositButton = new GameObject[0];
		uiWork.m_expressButton = TxUi.Go(work, "Panel/Express");

		// Shop: main buttons buy / sell / gem / free gem and the list window.
		GameObject shop = Root(uiHome, "Shop");
		GameObject[] shopMain = new GameObject[4];
		for (int i = 0; i < 4; i++) shopMain[i] = TxUi.Button(shop, "Panel/Button0" + (i + 1), "TxtBuy", "TxtSell", "TxtGem", "TxtFreeGem");
		shopMain[0].AddComponent<Animation>();
		TxUi.Go(shopMain[0], "RedMark");
		TxUi.Go(shopMain[3], "Present");
		TxUi.Go(shop, "Panel/WinMiddle/IndexOrnament/TxtIndex", typeof(UILabel));
		shop.transform.Find("Panel/WinMiddle").gameObject.AddComponent<BoxCollider>();
		Tab<UiShop>(homeMain, "Shop", shop, typeof(ShopMain)).m_mainButton = shopMain;

		// System: option window and monster picture book list.
		GameObject system = Root(uiHome, "System");
		GameObject option = TxUi.Go(system, "PanelWindow/WinMiddle");
		foreach (string name in new[] { "ButtonX", "ButtonC", "Flick/ButtonFlick", "Sound/ButtonBgm", "Sound/ButtonSe", "Story/ButtonRead" })
			TxUi.Button(option, name, "TextOn", "TextOff");
		List(TxUi.Go(system, "PanelWindow/WinMiddleMonster"), "TxtNo", "TxtName");
		Tab<UiSystem>(homeMain, "System", system, typeof(SystemMain));

		return TxUi.Go(null, "HomeController", typeof(HomeController)).GetComponent<HomeController>();
	}

	/// <summary>Changes to Home as Title does and runs the Home scene until its start tab takes taps.</summary>
	internal static HomeController Open()
	{
		string level = null;
		Engine.LevelLoaded += name => level = name;
		SceneManager.instance.ChangeScene(SceneManager.SCENE_HOME);
		for (int i = 0; level == null; i++) { Assert.True(i < 300); Engine.Step(); }
		HomeController ctrl = Scene();
		// Started once the status bar shows, ready once its ad step gives the tab buttons back their touch.
		UIButton tab = TabButton(0).GetComponent<UIButton>();
		for (int i = 0; !UiStatusBar.instance.m_statusBarObj.activeSelf || !tab.enabled; i++)
		{
			Assert.True(i < 2000 && Engine.Exceptions.Count == 0, "Home not started");
			Engine.Step();
			System.Threading.Thread.Sleep(1);
		}
		return ctrl;
	}

	/// <summary>Taps the home tab and waits for its opening (the daughter's fade-in) to end on the main buttons.</summary>
	internal static void OpenHomeTab()
	{
		Transform daughter = GameObject.Find("HomeMain").GetComponentInChildren<UiHome>(true).m_root.transform.Find("Panel/daughter");
		TxUi.Click(TabButton((int)HomeDefine.eState.HOME));
		for (int i = 0; !daughter.gameObject.activeInHierarchy || daughter.GetComponent<FadeAnim>().IsPlaying() || i < 5; i++) { Assert.True(i < 600); Engine.Step(); }
		Engine.Run(3);
	}

	internal static GameObject TabButton(int i_state) { return GameObject.Find("UiHome/HomeButton/Container/Button" + (i_state + 1)); }
}

public class HomeTests : EngineTest
{
	GameServer m_server = new GameServer();

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", null);
		m_server.Stop();
		base.Dispose();
	}

	[Fact]
	public void Home_StartsWithServerTimeStatusBarAndSwitchesTabs()
	{
		m_server.Start();
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", m_server.BaseUrl);
		BootTests.Boot();
		TxUi.Common();
		UiStatusBar status = TxUi.StatusBar();
		DungeonData dungeons = new DungeonData();
		dungeons.list.Add(TxHome.Dungeon(1, 1));
		TxHome.NewGame(dungeons);
		GameManager.instance.UserData.Name = "Runa";
		GameManager.instance.UserData.GameMoney = 1234;

		HomeController ctrl = TxHome.Open();

		// Server time from the game server; the status bar shows the player.
		Assert.True(ctrl.IsGetTimeFirst);
		Assert.True(Math.Abs((DateTime.Now - ctrl.NowTime).TotalMinutes) < 1);
		Assert.True(status.m_statusBarObj.activeSelf);
		Assert.Equal("Runa", status.m_statusBarObj.transform.Find("LabelName").GetComponent<UILabel>().text);
		Assert.Equal("1,234", status.m_statusBarObj.transform.Find("LabelMoney").GetComponent<UILabel>().text);
		Assert.Equal(SceneManager.SCENE_HOME, GameManager.instance.LastSceneName);

		// The home opens on dungeon select; the first tab button changes to the home tab.
		GameObject dungeonTab = GameObject.Find("UiHome/DungeonSelect");
		Assert.NotNull(dungeonTab);
		Assert.Null(GameObject.Find("UiHome/Bar"));
		TxUi.Click(TxHome.TabButton((int)HomeDefine.eState.HOME));
		for (int i = 0; dungeonTab.activeSelf; i++) { Assert.True(i < 300); Engine.Step(); }
		Assert.NotNull(GameObject.Find("UiHome/Bar"));
		Assert.False(TxHome.TabButton((int)HomeDefine.eState.HOME).GetComponent<UIButton>().isEnabled);
		Assert.True(TxHome.TabButton((int)HomeDefine.eState.DUNGEON_SELECT).GetComponent<UIButton>().isEnabled);
	}

	[Fact]
	public void DayOfWeekTimer_CountsMondayAsZeroAndRollsOverWithTheClock()
	{
		DayOfWeekTimer timer = new GameObject("DungeonSelect").AddComponent<DayOfWeekTimer>();
		// Sunday is 6; the running clock carries the server time past midnight into Monday, 0.
		timer.Play(true, new DateTime(2024, 6, 2, 23, 59, 59, 950));
		Assert.Equal(6, timer.GetDayOfWeekIndex());
		System.Threading.Thread.Sleep(100);
		Engine.Step();
		Assert.Equal(0, timer.GetDayOfWeekIndex());

		// Play while running keeps the running clock; after Stop it takes the new time.
		timer.Play(true, new DateTime(2024, 6, 5));
		Assert.Equal(0, timer.GetDayOfWeekIndex());
		timer.Stop();
		timer.Play(true, new DateTime(2024, 6, 5));
		Assert.Equal(2, timer.GetDayOfWeekIndex());

		// Without server time the device clock is used.
		timer.Stop();
		timer.Play(false, new DateTime(2024, 6, 5));
		Assert.Equal(((int)DateTime.Now.DayOfWeek + 6) % 7, timer.GetDayOfWeekIndex());
	}
}
