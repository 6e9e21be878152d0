using System;
using System.IO;
using StandIn.GameServer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class DungeonSelectTests : EngineTest
{
	GameServer m_server;

	/// <summary>A new game with these dungeons (dungeon 1 open, as a new game has it), cleared as given, opened at Home.</summary>
	void Home(DungeonData i_dungeons, params int[] i_clearCounts)
	{
		m_server = StartServer();
		BootTests.Boot();
		SceneKit.CommonObjects();
		TxHome.NewGame(i_dungeons);
		for (int i = 0; i < i_clearCounts.Length; i++) GameManager.instance.DungeonClearData[i].ClearCount = i_clearCounts[i];
		TxHome.Open();
	}

	static GameObject Row(int i_index) { return GameObject.Find("UiHome/DungeonSelect/Panel/Scroll View/Grid/Row_" + i_index); }

	/// <summary>The server's content (in the test's own folder): the game data version file of this app version.</summary>
	void ServerDataVersion(int i_version)
	{
		m_server.ContentFolder = Path.Combine(m_saveDir, "ServerContent");
		string text = Path.Combine(m_server.ContentFolder, "Android", AppDefine.APP_VERSION, "Text");
		Directory.CreateDirectory(text);
		File.WriteAllText(Path.Combine(text, "AssetBundleVersion.unity3d"), i_version.ToString());
	}

	/// <summary>Yes on the pick's question, then frames until a scene loads; gives its name.</summary>
	static string Enter(int i_row, Action i_whileWaiting = null)
	{
		string level = null;
		Engine.LevelLoaded += name => level = name;
		SceneKit.Tap(Row(i_row));
		SceneKit.ClickDialog("ButtonR");
		if (i_whileWaiting != null) i_whileWaiting();
		SceneKit.StepUntil(() => level != null);
		return level;
	}

	[Fact]
	public void DungeonSelect_ListsOpenDungeonsAsksAndEntersThePickedOne()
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

		// Yes checks the game data version on the server first: the version the save holds enters the
		// picked dungeon at its first floor.
		ServerDataVersion(GameManager.instance.UserData.AssetBundleVersion);
		Assert.Equal(SceneManager.SCENE_DUNGEON, Enter(1));
		Assert.Equal((1, 1), (GameManager.instance.DungeonDataInfo.DungeonId, GameManager.instance.DungeonDataInfo.FloorNum));
	}

	[Fact]
	public void DungeonSelect_NewerGameDataOnTheServerSendsToTitle()
	{
		Home(SceneKit.Dungeons(SceneKit.Dungeon(1, 1)));
		int version = GameManager.instance.UserData.AssetBundleVersion;
		ServerDataVersion(version + 1);

		// The notice (h_0104) is shown; its OK changes to Title, the save's version left for Title's download.
		Assert.Equal(SceneManager.SCENE_TITLE, Enter(0, () =>
		{
			StepUntil(() => SceneKit.DialogText("Txt") == "h_0104");
			SceneKit.ClickDialog("ButtonC");
		}));
		Assert.Equal(version, GameManager.instance.UserData.AssetBundleVersion);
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
