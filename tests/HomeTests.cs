using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The Home scene (not written) as the code looks it up: UiHome with one root per tab, the HomeMain object
/// holding the six tabs, and HomeController; and the game data Title loads.
/// </summary>
internal static class TxHome
{
	/// <summary>Master rows as Title's data load hands them to the managers, then a new game as the save loads make it.</summary>
	internal static void NewGame(DungeonData i_dungeons, QuestData i_quests = null, ItemData i_items = null)
	{
		// Serial code and ad offer periods: over; the ad points notice.
		SceneKit.Texts(new[] { "h_", "c_" }, 10000, "c_9800", "2000/1/1", "c_9801", "2000/1/1", "c_9802", "2000/1/1", "c_9803", "2000/1/1",
			"h_0101", "{0}F", "h_0103", "{0} {1}F?", "c_1500", "{0} ad points");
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
		SceneKit.Player(100);
		SceneKit.NewGame();
	}

	/// <summary>The Home scene's objects; HomeController starts it once the scene manager reports the level loaded.</summary>
	internal static HomeController Scene()
	{
		GameObject uiHome = SceneKit.UiHome();
		GameObject homeMain = SceneKit.Go(null, "HomeMain", typeof(HomeButton));
		SceneKit.HomeTab(uiHome, homeMain);
		// The dungeon select tab, which only these tests open: the dungeon list.
		GameObject dungeon = SceneKit.TabRoot(uiHome, "DungeonSelect");
		SceneKit.List(SceneKit.Go(dungeon, "Panel"), "Scroll View", SceneKit.Row("TxtName", "TxtFloor", "ClearMark", "New", "RareDrop"));
		SceneKit.Tab<UiDungeonSelect>(homeMain, "DungeonSelect", dungeon, typeof(DungeonSelectMain), typeof(DayOfWeekTimer), typeof(AssetBundleDownLoader))
			.m_gridObjPath = "Panel/Scroll View/Grid";
		SceneKit.EquipTab(uiHome, homeMain);
		SceneKit.WorkShopTab(uiHome, homeMain);
		SceneKit.ShopTab(uiHome, homeMain);
		SceneKit.SystemTab(uiHome, homeMain);
		return SceneKit.Go(null, "HomeController", typeof(HomeController)).GetComponent<HomeController>();
	}

	/// <summary>Changes to Home as Title does and runs the Home scene until its start tab takes taps.</summary>
	internal static HomeController Open()
	{
		string level = null;
		Engine.LevelLoaded += name => level = name;
		SceneManager.instance.ChangeScene(SceneManager.SCENE_HOME);
		SceneKit.StepUntil(() => level != null, 300);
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
		SceneKit.Click(TabButton((int)HomeDefine.eState.HOME));
		for (int i = 0; !daughter.gameObject.activeInHierarchy || daughter.GetComponent<FadeAnim>().IsPlaying() || i < 5; i++) { Assert.True(i < 600); Engine.Step(); }
		Engine.Run(3);
	}

	internal static GameObject TabButton(int i_state) { return GameObject.Find("UiHome/HomeButton/Container/Button" + (i_state + 1)); }
}

public class HomeTests : EngineTest
{
	[Fact]
	public void Home_StartsWithServerTimeStatusBarAndSwitchesTabs()
	{
		StartServer();
		BootTests.Boot();
		UiStatusBar status = SceneKit.CommonObjects();
		TxHome.NewGame(SceneKit.Dungeons(SceneKit.Dungeon(1, 1)));
		GameManager.instance.UserData.Name = "Runa";
		GameManager.instance.UserData.GameMoney = 1234;

		HomeController ctrl = TxHome.Open();

		// Server time from the game server; the status bar shows the player.
		Assert.True(ctrl.IsGetTimeFirst);
		Assert.True(Math.Abs((DateTime.Now - ctrl.NowTime).TotalMinutes) < 1);
		Assert.True(status.m_statusBarObj.activeSelf);
		Assert.Equal("Runa", SceneKit.StatusLabel("LabelName"));
		Assert.Equal("1,234", SceneKit.StatusLabel("LabelMoney"));
		Assert.Equal(SceneManager.SCENE_HOME, GameManager.instance.LastSceneName);

		// The home opens on dungeon select; the first tab button changes to the home tab.
		GameObject dungeonTab = GameObject.Find("UiHome/DungeonSelect");
		Assert.NotNull(dungeonTab);
		Assert.Null(GameObject.Find("UiHome/Bar"));
		SceneKit.Click(TxHome.TabButton((int)HomeDefine.eState.HOME));
		StepUntil(() => !dungeonTab.activeSelf, 300);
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
