using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class QuestTests : EngineTest
{
	static QuestData.Param Quest(int i_id, int i_category, int i_start, int i_startSub, int i_clear, int i_clearSub, int i_clearNum)
	{
		return new QuestData.Param { m_id = i_id, m_title = "quest" + i_id, m_category = i_category, m_startCondition = i_start, m_startConditionSub = i_startSub,
			m_clearCondition = i_clear, m_clearConditionSub = i_clearSub, m_clearConditionNum = i_clearNum, m_rewardItemId = AppDefine.ITEM_ID_GAME_MONEY, m_rewardItemNum = 500 };
	}

	static DungeonData Dungeons(int i_num)
	{
		DungeonData dungeons = new DungeonData();
		for (int id = 1; id <= i_num; id++) dungeons.list.Add(SceneKit.Dungeon(id, id));
		return dungeons;
	}

	static ItemData Items(params int[] i_ids)
	{
		ItemData items = new ItemData();
		foreach (int id in i_ids) items.list.Add(SceneKit.Item(id, 2));
		return items;
	}

	static GameObject Row(int i_index) { return GameObject.Find("UiHome/Bar/Panel/Quest/WinMiddle/Scroll View/Grid/Row_" + i_index); }

	[Fact]
	public void Quest_ListsCategoriesAndQuestsAndCollectsReward()
	{
		StartServer();
		BootTests.Boot();
		SceneKit.CommonObjects();
		QuestData quests = new QuestData();
		int open = AppDefine.QUEST_START_CONDITION_APPEAR_DUNGEON, clears = AppDefine.QUEST_CLEAR_CONDITION_CLEAR_DUNGEON_NUM;
		quests.list.Add(Quest(1, AppDefine.QUEST_CATEGORY_DUNGEON, open, 1, clears, 1, 3));
		quests.list.Add(Quest(2, AppDefine.QUEST_CATEGORY_DUNGEON, open, 1, clears, 1, 1));
		quests.list.Add(Quest(3, AppDefine.QUEST_CATEGORY_DUNGEON, AppDefine.QUEST_START_CONDITION_CLEAR_QUEST, 2, clears, 1, 2));
		TxHome.NewGame(Dungeons(1), quests, Items(AppDefine.ITEM_ID_GAME_MONEY));
		GameManager.instance.DungeonClearData[0].ClearCount = 1;
		TxHome.Open();
		// A reward waits: the quest tab button and the home's quest button show their marks.
		Assert.True(GameObject.Find("HomeMain").GetComponent<HomeButton>().IsVisibleNoticeMark(0));
		TxHome.OpenHomeTab();

		// Categories: dungeon first, flagged for its reward.
		SceneKit.Tap(GameObject.Find("UiHome/Bar/Panel/Button01"));
		Assert.Equal("h_0001", SceneKit.Label(Row(0), "TxtCategory"));
		Assert.True(SceneKit.Shows(Row(0), "RedMark"));
		Assert.False(SceneKit.Shows(Row(1), "RedMark"));
		Assert.NotNull(Row(3));
		Assert.Equal("icon_dungeon", Row(0).transform.FindChild("CategoryIcon").GetComponent<UISprite>().spriteName);
		Assert.Equal("icon_other", Row(3).transform.FindChild("CategoryIcon").GetComponent<UISprite>().spriteName);

		// The dungeon quests: cleared first, then in progress with its count; quest 3 waits on quest 2.
		SceneKit.Tap(Row(0));
		Assert.Equal("quest2", SceneKit.Label(Row(0), "TxtQuest"));
		Assert.True(SceneKit.Shows(Row(0), "ClearMark"));
		Assert.Equal("quest1", SceneKit.Label(Row(1), "TxtQuest"));
		Assert.Equal("1/3", SceneKit.Label(Row(1), "TxtNo"));
		Assert.Null(Row(2));

		// A quest in progress opens its detail; opening it marks it seen.
		SceneKit.Tap(Row(1));
		Assert.Equal("quest1", SceneKit.DialogText("Quest/QuestTitTxt"));
		Assert.Equal("1/3", SceneKit.DialogText("Quest/QuestTxtNo"));
		Assert.Equal(AppDefine.QUEST_STATE_PROGRESS, GameManager.instance.GetQuestProgressData(1).State);
		SceneKit.ClickDialog("ButtonX");
		Engine.Run(3);

		// The cleared quest asks to collect: yes pays the reward and ends the quest.
		int money = GameManager.instance.UserData.GameMoney;
		SceneKit.Tap(Row(0));
		SceneKit.ClickDialog("ButtonR");
		Engine.Run(3);
		Assert.Equal(money + 500, GameManager.instance.UserData.GameMoney);
		Assert.Equal(AppDefine.QUEST_STATE_END, GameManager.instance.GetQuestProgressData(2).State);
		SceneKit.ClickDialog("ButtonC");
		Engine.Run(3);

		// Back in the list: quest 3 has started, quest 2 is collected and last.
		Assert.Equal("quest1", SceneKit.Label(Row(0), "TxtQuest"));
		Assert.Equal("quest3", SceneKit.Label(Row(1), "TxtQuest"));
		Assert.Equal("quest2", SceneKit.Label(Row(2), "TxtQuest"));
		Assert.True(SceneKit.Shows(Row(2), "FinishMark"));
		Assert.False(GameObject.Find("HomeMain").GetComponent<HomeButton>().IsVisibleNoticeMark(0));
	}

	/// <summary>The updates Home runs on each return: new quests, progress, clears, new quests again.</summary>
	static void Refresh(GameManager i_gm)
	{
		i_gm.UpdateNewQuestData();
		i_gm.UpdateQuestProgress();
		i_gm.UpdateStateClearQuest();
		i_gm.UpdateNewQuestData();
	}

	static int State(int i_id) { return GameManager.instance.GetQuestProgressData(i_id).State; }

	[Fact]
	public void Quest_StartsAndClearsByItsConditions()
	{
		QuestData quests = new QuestData();
		quests.list.Add(Quest(1, AppDefine.QUEST_CATEGORY_DUNGEON, AppDefine.QUEST_START_CONDITION_APPEAR_DUNGEON, 2, AppDefine.QUEST_CLEAR_CONDITION_CLEAR_DUNGEON_NUM, 2, 1));
		quests.list.Add(Quest(2, AppDefine.QUEST_CATEGORY_OTHER, AppDefine.QUEST_START_CONDITION_CLEAR_QUEST, 1, AppDefine.QUEST_CLEAR_CONDITION_MONEY_HAVE_NUM, 0, 100));
		quests.list.Add(Quest(3, AppDefine.QUEST_CATEGORY_ITEM, AppDefine.QUEST_START_CONDITION_GET_ITEM, 20, AppDefine.QUEST_CLEAR_CONDITION_ITEM_HAVE_NUM, 20, 3));
		quests.list.Add(Quest(4, AppDefine.QUEST_CATEGORY_OTHER, AppDefine.QUEST_START_CONDITION_GET_ITEM, 0, AppDefine.QUEST_CLEAR_CONDITION_DUNGEON_CLEAR_TURN, 1, 20));
		TxHome.NewGame(Dungeons(2), quests, Items(AppDefine.ITEM_ID_GAME_MONEY, 20));
		GameManager gm = GameManager.instance;
		UserData me = gm.UserData;

		// Only quest 4 starts (an item start outside the item and monster categories): dungeon 2 is closed,
		// quest 1 not ended, item 20 not owned. Its turn count, never played, does not clear it.
		Refresh(gm);
		Assert.Null(gm.GetQuestProgressData(1));
		Assert.Null(gm.GetQuestProgressData(2));
		Assert.Null(gm.GetQuestProgressData(3));
		Assert.Equal(AppDefine.QUEST_STATE_PROGRESS_NEW, State(4));

		// Dungeon 2 opens and item 20 is owned: quests 1 and 3 start, new.
		gm.DungeonClearData[1].State = AppDefine.DUNGEON_STATE_OPEN_NEW;
		me.AddItem(me.ItemList, 20, 2);
		Refresh(gm);
		Assert.Equal(AppDefine.QUEST_STATE_PROGRESS_NEW, State(1));
		Assert.Equal(AppDefine.QUEST_STATE_PROGRESS_NEW, State(3));
		Assert.Equal(2, gm.GetQuestProgressData(3).Progress);

		// Counts clear at or above the target; turns at or below it, from the dungeon just cleared.
		me.AddItem(me.ItemList, 20, 1);
		gm.LastClearDungeonId = 1;
		gm.DungeonDataInfo.TurnNum = 25;
		Refresh(gm);
		Assert.Equal(AppDefine.QUEST_STATE_CLEAR_NEW, State(3));
		Assert.Equal(AppDefine.QUEST_STATE_PROGRESS_NEW, State(4));
		gm.DungeonDataInfo.TurnNum = 20;
		Refresh(gm);
		Assert.Equal(AppDefine.QUEST_STATE_CLEAR_NEW, State(4));

		// Quest 2 waits for quest 1 to be collected (END), not only cleared.
		gm.DungeonClearData[1].ClearCount = 1;
		Refresh(gm);
		Assert.Equal(AppDefine.QUEST_STATE_CLEAR_NEW, State(1));
		Assert.Null(gm.GetQuestProgressData(2));
		gm.GetQuestProgressData(1).State = AppDefine.QUEST_STATE_END;
		Refresh(gm);
		Assert.Equal(AppDefine.QUEST_STATE_PROGRESS_NEW, State(2));
	}
}
