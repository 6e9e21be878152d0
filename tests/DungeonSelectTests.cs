using System;
using StandIn.GameServer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class DungeonSelectTests : EngineTest
{
	GameServer m_server = new GameServer();

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", null);
		m_server.Stop();
		base.Dispose();
	}

	/// <summary>A new game with these dungeons (dungeon 1 open, as a new game has it), cleared as given, opened at Home.</summary>
	void Home(DungeonData i_dungeons, params int[] i_clearCounts)
	{
		m_server.Start();
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", m_server.BaseUrl);
		BootTests.Boot();
		TxUi.Common();
		TxUi.StatusBar();
		TxHome.NewGame(i_dungeons);
		for (int i = 0; i < i_clearCounts.Length; i++) GameManager.instance.DungeonClearData[i].ClearCount = i_clearCounts[i];
		TxHome.Open();
	}

	static GameObject Row(int i_index) { return GameObject.Find("UiHome/DungeonSelect/Panel/Scroll View/Grid/Row_" + i_index); }

	static bool Shows(GameObject i_row, string i_part) { return i_row.transform.Find(i_part).gameObject.activeSelf; }

	static void Tap(GameObject i_go)
	{
		TxUi.Click(i_go);
		Engine.Run(3);
	}

	[Fact]
	public void DungeonSelect_ListsOpenDungeonsAndAsksBeforeEntering()
	{
		DungeonData dungeons = new DungeonData();
		dungeons.list.Add(TxHome.Dungeon(1, 1));
		dungeons.list.Add(TxHome.Dungeon(2, 1));
		Home(dungeons, 1);

		// Newest first: dungeon 2 (opened by the clear of dungeon 1, marked new), then dungeon 1 (cleared).
		Assert.Equal("dungeon2", Row(0).transform.Find("TxtName").GetComponent<UILabel>().text);
		Assert.Equal("10F", Row(0).transform.Find("TxtFloor").GetComponent<UILabel>().text);
		Assert.True(Shows(Row(0), "New"));
		Assert.False(Shows(Row(0), "ClearMark"));
		Assert.Equal("dungeon1", Row(1).transform.Find("TxtName").GetComponent<UILabel>().text);
		Assert.False(Shows(Row(1), "New"));
		Assert.True(Shows(Row(1), "ClearMark"));

		// A pick asks first; No returns to the list.
		Tap(Row(1));
		Assert.Equal("dungeon1 5F?", TxUi.DialogText("Txt"));
		TxUi.ClickDialog("ButtonL");
		Engine.Run(3);
		Assert.False(DialogWindowManager.instance.IsOpen());

		// Yes checks the game data version first: with no asset bundle content the check fails into the
		// network error, and OK returns to the list without entering.
		Tap(Row(1));
		TxUi.ClickDialog("ButtonR");
		for (int i = 0; TxUi.DialogText("Txt") != AppStringDefine.TEXT_NETWORK_ERROR; i++) { Assert.True(i < 2000); Engine.Step(); System.Threading.Thread.Sleep(1); }
		Assert.All(Engine.Exceptions, e => Assert.StartsWith("WWW download had an error", e.Message));
		Engine.Exceptions.Clear();
		TxUi.ClickDialog("ButtonC");
		Engine.Run(3);
		Assert.False(DialogWindowManager.instance.IsOpen());
		Assert.Equal(SceneManager.SCENE_HOME, SceneManager.instance.CurrentSceneName);
		Tap(Row(0));
		Assert.Equal("dungeon2 10F?", TxUi.DialogText("Txt"));
	}

	[Fact]
	public void DungeonSelect_OpensDungeonsAfterTheirCheckDungeonAndMarksTodaysRareDrop()
	{
		int today = ((int)DateTime.Now.DayOfWeek + 6) % 7;
		int[] onlyToday = new int[7], notToday = new int[7];
		onlyToday[today] = 1;
		for (int i = 0; i < 7; i++) notToday[i] = i == today ? 0 : 1;
		DungeonData dungeons = new DungeonData();
		dungeons.list.Add(TxHome.Dungeon(1, 1, notToday));
		dungeons.list.Add(TxHome.Dungeon(2, 1, onlyToday));
		dungeons.list.Add(TxHome.Dungeon(3, 2, onlyToday));
		// Dungeon 2 waits on dungeon 1 (cleared), dungeon 3 on dungeon 2 (not cleared).
		Home(dungeons, 1);
		GameManager gm = GameManager.instance;
		Assert.Equal(AppDefine.DUNGEON_STATE_OPEN, gm.DungeonClearData[0].State);
		Assert.Equal(AppDefine.DUNGEON_STATE_OPEN_NEW, gm.DungeonClearData[1].State);
		Assert.Equal(AppDefine.DUNGEON_STATE_CLOSE, gm.DungeonClearData[2].State);
		HomeButton tabs = GameObject.Find("HomeMain").GetComponent<HomeButton>();
		Assert.True(tabs.IsVisibleNoticeMark((int)HomeDefine.eState.DUNGEON_SELECT));

		// A closed dungeon is not listed; the rare drop mark follows the server's weekday (Monday = 0).
		Assert.Null(Row(2));
		Assert.Equal("dungeon2", Row(0).transform.Find("TxtName").GetComponent<UILabel>().text);
		Assert.True(Shows(Row(0), "RareDrop"));
		Assert.False(Shows(Row(1), "RareDrop"));
		Assert.Equal(today, GameObject.Find("HomeMain/DungeonSelect").GetComponent<DayOfWeekTimer>().GetDayOfWeekIndex());
	}
}
