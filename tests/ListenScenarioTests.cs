using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ListenScenarioTests : EngineTest
{
	[Fact]
	public void Listen_ShowsAHintForTheOpenDungeonsAndReturnsHome()
	{
		StartServer();
		BootTests.Boot();
		SceneKit.CommonObjects();
		TxHome.NewGame(SceneKit.Dungeons(SceneKit.Dungeon(1, 1), SceneKit.Dungeon(2, 2)));
		// Hints name the dungeons they belong to: start id included, end id not. Only dungeon 1 is open.
		ListenData hints = new ListenData();
		hints.list.Add(new ListenData.Param { m_id = 1, m_text = "first steps", m_startId = 1, m_endId = 2 });
		hints.list.Add(new ListenData.Param { m_id = 2, m_text = "deeper down", m_startId = 2, m_endId = 99 });
		ListenDataManager.instance.SetListenData(hints);
		TxHome.Open();
		TxHome.OpenHomeTab();

		GameObject hint = GameObject.Find("UiHome/Bar/Panel/Button02");
		SceneKit.Tap(hint);
		Assert.Equal("h_0020", SceneKit.DialogText("TitTxt"));
		Assert.Equal("first steps", SceneKit.DialogText("Txt"));
		Assert.False(TxHome.TabButton(1).GetComponent<UIButton>().enabled);

		SceneKit.ClickDialog("ButtonC");
		Engine.Run(3);
		Assert.False(DialogWindowManager.instance.IsOpen());
		Assert.True(TxHome.TabButton(1).GetComponent<UIButton>().enabled);
		SceneKit.Tap(hint);
		Assert.Equal("first steps", SceneKit.DialogText("Txt"));
	}

	/// <summary>A new game with dungeon 1 (the tutorial) and 2, and talks for floor 1 of each on the way in.</summary>
	static ScenarioManager Talks()
	{
		SceneKit.CommonObjects();
		TxHome.NewGame(SceneKit.Dungeons(SceneKit.Dungeon(1, 1), SceneKit.Dungeon(2, 1)));
		TextData pages = new TextData();
		for (int id = 10; id <= 12; id++) pages.list.Add(new TextData.Param { m_id = id, m_text = "page" + id });
		ScenarioDataManager.instance.SetScenarioTextData(pages);
		ScenarioData talks = new ScenarioData();
		talks.list.Add(new ScenarioData.Param { m_id = 1, m_dungeonId = 2, m_floorNum = 1, m_condition = DungeonDefine.SCENARIO_CONDITION_DUNGEON_FLOOR_IN, m_startTextId = 10, m_endTextId = 11 });
		talks.list.Add(new ScenarioData.Param { m_id = 2, m_dungeonId = 1, m_floorNum = 1, m_condition = DungeonDefine.SCENARIO_CONDITION_DUNGEON_FLOOR_IN, m_startTextId = 12, m_endTextId = 12 });
		ScenarioDataManager.instance.SetScenarioData(talks);
		Engine.Run(2);
		return ScenarioManager.instance;
	}

	/// <summary>Starts the talk as DungeonMain does on entering a floor, and reads it to the end; returns the pages shown.</summary>
	static string Play(ScenarioManager i_sm, int i_dungeonId)
	{
		i_sm.ScenarioStart(i_dungeonId, 1, DungeonDefine.SCENARIO_CONDITION_DUNGEON_FLOOR_IN);
		string shown = "";
		for (int i = 0; i_sm.IsExec(); i++)
		{
			Assert.True(i < 10);
			shown += SceneKit.DialogText("Txt") + ";";
			SceneKit.ClickDialog("ButtonC");
			i_sm.UpdateScenarioWindow();
			Engine.Step();
		}
		Assert.False(DialogWindowManager.instance.IsOpen());
		return shown;
	}

	[Fact]
	public void Scenario_TalksPageByPageAndRemembersItRead()
	{
		ScenarioManager sm = Talks();
		Assert.Equal("page10;page11;", Play(sm, 2));
		ScenarioDataLight read = GameManager.instance.ScenarioDataLight[0];
		Assert.Equal(2, read.DungeonId);
		Assert.Equal(1, read.FloorNum);
		Assert.Equal(DungeonDefine.SCENARIO_CONDITION_DUNGEON_FLOOR_IN, read.Condition);
		// Another floor has no talk.
		sm.ScenarioStart(2, 2, DungeonDefine.SCENARIO_CONDITION_DUNGEON_FLOOR_IN);
		Assert.False(sm.IsExec());
	}

	[Fact]
	public void Scenario_ReplaysAReadTalkOnlyWithTheOptionOrInTheTutorial()
	{
		ScenarioManager sm = Talks();
		Play(sm, 2);
		Play(sm, 1);
		Assert.Equal("", Play(sm, 2));
		// The tutorial dungeon always talks.
		Assert.Equal("page12;", Play(sm, 1));
		// With story reading on a read talk plays again, and is not recorded twice.
		GameManager.instance.Option.EnableStoryRead = true;
		Assert.Equal("page10;page11;", Play(sm, 2));
		Assert.Equal(0, GameManager.instance.ScenarioDataLight[2].DungeonId);
	}
}
