using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class DungeonSelectTests : EngineTest
{
	/// <summary>A new game with these dungeons (dungeon 1 open, as a new game has it), cleared as given, opened at Home.</summary>
	void Home(DungeonData i_dungeons, params int[] i_clearCounts)
	{
		StartServer();
		BootTests.Boot();
		SceneKit.CommonObjects();
		TxHome.NewGame(i_dungeons);
		for (int i = 0; i < i_clearCounts.Length; i++) GameManager.instance.DungeonClearData[i].ClearCount = i_clearCounts[i];
		TxHome.Open();
	}

	static GameObject Row(int i_index) { return GameObject.Find("UiHome/DungeonSelect/Panel/Scroll View/Grid/Row_" + i_index); }

	[Fact]
	public void DungeonSelect_ListsOpenDungeonsAndAsksBeforeEntering()
	{
		Home(SceneKit.Dungeons(SceneKit.Dungeon(1, 1), SceneKit.Dungeon(2, 1)), 1);

		// Newest first: dungeon 2 (opened by the clear of dungeon 1, marked new), then dungeon 1 (cleared).
		Assert.Equal("dungeon2", SceneKit.Label(Row(0), "TxtName"));
		Assert.Equal("10F", SceneKit.Label(Row(0), "TxtFloor"));
		Assert.True(SceneKit.Shows(Row(0), "New"));
		Assert.False(SceneKit.Shows(Row(0), "ClearMark"));
		Assert.Equal("dungeon1", SceneKit.Label(Row(1), "TxtName"));
		Assert.False(SceneKit.Shows(Row(1), "New"));
		Assert.True(SceneKit.Shows(Row(1), "ClearMark"));

		// A pick asks first; No returns to the list.
		SceneKit.Tap(Row(1));
		Assert.Equal("dungeon1 5F?", SceneKit.DialogText("Txt"));
		SceneKit.ClickDialog("ButtonL");
		Engine.Run(3);
		Assert.False(DialogWindowManager.instance.IsOpen());

		// Yes checks the game data version first: with no asset bundle content the check fails into the
		// network error, and OK returns to the list without entering.
		SceneKit.Tap(Row(1));
		SceneKit.ClickDialog("ButtonR");
		StepUntil(() => SceneKit.DialogText("Txt") == AppStringDefine.TEXT_NETWORK_ERROR);
		Assert.All(Engine.Exceptions, e => Assert.StartsWith("WWW download had an error", e.Message));
		Engine.Exceptions.Clear();
		SceneKit.ClickDialog("ButtonC");
		Engine.Run(3);
		Assert.False(DialogWindowManager.instance.IsOpen());
		Assert.Equal(SceneManager.SCENE_HOME, SceneManager.instance.CurrentSceneName);
		SceneKit.Tap(Row(0));
		Assert.Equal("dungeon2 10F?", SceneKit.DialogText("Txt"));
	}

	[Fact]
	public void DungeonSelect_OpensDungeonsAfterTheirCheckDungeonAndMarksTodaysRareDrop()
	{
		int today = ((int)DateTime.Now.DayOfWeek + 6) % 7;
		int[] onlyToday = new int[7], notToday = new int[7];
		onlyToday[today] = 1;
		for (int i = 0; i < 7; i++) notToday[i] = i == today ? 0 : 1;
		// Dungeon 2 waits on dungeon 1 (cleared), dungeon 3 on dungeon 2 (not cleared).
		Home(SceneKit.Dungeons(SceneKit.Dungeon(1, 1, notToday), SceneKit.Dungeon(2, 1, onlyToday), SceneKit.Dungeon(3, 2, onlyToday)), 1);
		GameManager gm = GameManager.instance;
		Assert.Equal(AppDefine.DUNGEON_STATE_OPEN, gm.DungeonClearData[0].State);
		Assert.Equal(AppDefine.DUNGEON_STATE_OPEN_NEW, gm.DungeonClearData[1].State);
		Assert.Equal(AppDefine.DUNGEON_STATE_CLOSE, gm.DungeonClearData[2].State);
		HomeButton tabs = GameObject.Find("HomeMain").GetComponent<HomeButton>();
		Assert.True(tabs.IsVisibleNoticeMark((int)HomeDefine.eState.DUNGEON_SELECT));

		// A closed dungeon is not listed; the rare drop mark follows the server's weekday (Monday = 0).
		Assert.Null(Row(2));
		Assert.Equal("dungeon2", SceneKit.Label(Row(0), "TxtName"));
		Assert.True(SceneKit.Shows(Row(0), "RareDrop"));
		Assert.False(SceneKit.Shows(Row(1), "RareDrop"));
		Assert.Equal(today, GameObject.Find("HomeMain/DungeonSelect").GetComponent<DayOfWeekTimer>().GetDayOfWeekIndex());
	}
}
