using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class DungeonResultTests : EngineTest
{
	/// <summary>
	/// The stairs of the last floor clear the dungeon; the result window waits for a touch,
	/// the first-clear reward dialog is confirmed, and on the way home the dungeon bag, the runes
	/// and the reward go to the player's items, the clear is counted and saved.
	/// </summary>
	[Fact]
	public void DungeonResult_ClearShowsResultGivesFirstClearRewardAndGoesHome()
	{
		string level = null;
		DungeonWorld.StartGame(i_floorNum: 1, i_floorTurn: 0, i_minEnemy: 0, i_maxEnemy: 0);
		Engine.LevelLoaded += name => level = name;
		DungeonWorld.EnterDungeon();
		DungeonWorld.Step(DungeonWorld.ReadyToMove);
		GameManager gm = GameManager.instance;
		DungeonDataInfo info = gm.DungeonDataInfo;
		UserData user = gm.UserData;
		Assert.Equal(30, user.GetItemInfo(user.ItemList, AppDefine.ITEM_ID_RUNE_COLOR_RED).HaveNum);

		TreasureBoxDataInfo chest = info.Map.TresureBoxDataList[0];
		DungeonWorld.WalkTo(chest.Position.X, chest.Position.Y);
		DungeonWorld.Step(() => DungeonWorld.MainState == "TREASURE_BOX");
		DungeonWorld.CloseItemDialog();
		DungeonWorld.WalkTo(info.Map.StairsData.Position.X, info.Map.StairsData.Position.Y);
		DungeonWorld.Step(() => DungeonWorld.MainState == "RESULT");
		Assert.Equal(DungeonResultData.eResultState.CLEAR, info.ResultData.State);
		DungeonWorld.Step(() => GameObject.Find("UiDungeon/panel/Result/ResultWindow") != null);

		DungeonWorld.Step(() => { UICamera.Click(null, 0); return DungeonWorld.MainState == "REWARD"; });
		DungeonWorld.ClickDialog("WindowSmall", "ButtonC");
		DungeonWorld.Step(() => level == SceneManager.SCENE_HOME);

		Assert.Equal(1, gm.DungeonClearData[DungeonWorld.DungeonId - 1].ClearCount);
		Assert.Equal(DungeonWorld.DungeonId, gm.LastClearDungeonId);
		Assert.False(gm.IsFailedDungeon);
		Assert.Empty(user.DungeonItemList);
		Assert.Equal(50, user.GetItemInfo(user.ItemList, AppDefine.ITEM_ID_RUNE_COLOR_RED).HaveNum);
		Assert.Equal(2, user.GetItemInfo(user.ItemList, DungeonWorld.BoxItemId).HaveNum);
		Assert.Equal(3, user.GetItemInfo(user.ItemList, DungeonWorld.DropItemId).HaveNum);
		Assert.Equal(500, user.GameMoney);
		Assert.Equal(500, SaveDataManager.instance.GameCommon.SaveData.m_gameMoney);
	}

	/// <summary>
	/// Rewards: the first-clear reward is there only while the dungeon was never cleared and has
	/// something to give; the clean-hit reward needs a fever and gives the rune colour the player
	/// holds fewest of, fever count plus 1 to 3; both land in the item list.
	/// </summary>
	[Fact]
	public void Rewards_FirstClearOnlyOnceCleanHitNeedsFeverAndGivesTheScarcestRune()
	{
		DungeonWorld.StartGame();
		GameManager gm = GameManager.instance;
		UserData user = gm.UserData;
		gm.DungeonDataInfo.DungeonId = DungeonWorld.DungeonId;
		DungeonReward reward = new DungeonReward();
		reward.Initialize();
		Assert.Equal(1, reward.CalcRewardNum());

		RewardFirstClear first = new RewardFirstClear();
		Assert.True(first.IsPresent());
		Assert.Equal("Txt", first.GetTextData().ObjName);
		Assert.Equal(new[] { DungeonWorld.DropItemId, 3, 500 }, new[] { first.GetReward().m_itemId, first.GetReward().m_num, first.GetReward().m_gameMoney });
		gm.DungeonDataInfo.DungeonId = 1;
		Assert.False(new RewardFirstClear().IsPresent());
		gm.DungeonDataInfo.DungeonId = DungeonWorld.DungeonId;
		gm.DungeonClearData[DungeonWorld.DungeonId - 1].ClearCount = 1;
		Assert.False(first.IsPresent());
		gm.DungeonClearData[DungeonWorld.DungeonId - 1].ClearCount = 0;

		RewardCleanHit cleanHit = new RewardCleanHit();
		Assert.False(cleanHit.IsPresent());
		gm.DungeonDataInfo.FeverNum = 2;
		user.GetItemInfo(user.ItemList, AppDefine.ITEM_ID_RUNE_COLOR_GREEN).HaveNum = 7;
		Assert.True(cleanHit.IsPresent());
		cleanHit.GetTextData();
		Assert.Equal(AppDefine.ITEM_ID_RUNE_COLOR_GREEN, cleanHit.GetReward().m_itemId);
		Assert.InRange(cleanHit.GetReward().m_num, 3, 5);

		// The player's rune entries and the dialogs' text are read as the reward screen does.
		Assert.Equal(2, reward.CalcRewardNum());
		reward.RewardStart();
		DungeonWorld.ClickDialog("WindowSmall", "ButtonC");
		Engine.Step();
		reward.Update();
		DungeonWorld.ClickDialog("WindowSmall", "ButtonC");
		Engine.Step();
		reward.Update();
		Assert.False(reward.IsReward());
		int green = user.GetItemInfo(user.ItemList, AppDefine.ITEM_ID_RUNE_COLOR_GREEN).HaveNum;
		user.DungeonGameMoney = 40;			// gold found in the dungeon counts once beside the reward
		reward.ReflectReward();
		Assert.Equal(3, user.GetItemInfo(user.ItemList, DungeonWorld.DropItemId).HaveNum);
		Assert.Equal(540, user.GameMoney);
		Assert.InRange(user.GetItemInfo(user.ItemList, AppDefine.ITEM_ID_RUNE_COLOR_GREEN).HaveNum - green, 3, 5);
	}

	/// <summary>
	/// Going home from the dungeon menu: the free return is a forced exit that loses what was found
	/// in the dungeon but keeps the runes; the paid return costs the go-home price in gems and keeps
	/// the finds. Neither counts as a clear.
	/// </summary>
	[Fact]
	public void GoHome_FreeReturnLosesTheFindsAndPaidReturnKeepsThemForGems()
	{
		string level = null;
		DungeonWorld.StartGame(i_floorTurn: 0, i_minEnemy: 0, i_maxEnemy: 0);
		Engine.LevelLoaded += name => level = name;
		GameManager gm = GameManager.instance;
		UserData user = gm.UserData;
		foreach (bool paid in new[] { false, true })
		{
			level = null;
			gm.LastSceneName = SceneManager.SCENE_HOME;
			user.VirtualMoney = 8;
			DungeonWorld.EnterDungeon();
			DungeonWorld.Step(DungeonWorld.ReadyToMove);
			TreasureBoxDataInfo chest = gm.DungeonDataInfo.Map.TresureBoxDataList[0];
			DungeonWorld.WalkTo(chest.Position.X, chest.Position.Y);
			DungeonWorld.Step(() => DungeonWorld.MainState == "TREASURE_BOX");
			DungeonWorld.CloseItemDialog();

			UICamera.Click(GameObject.Find("UiDungeon/panel/Move/Menu/ButtonIcon/ButtonGohome"), 0);
			DungeonWorld.Step(() => GameObject.Find("UiDungeon/panel/Move/Menu/ButtonIcon/ButtonList/Button01") != null);
			UICamera.Click(GameObject.Find("UiDungeon/panel/Move/Menu/ButtonIcon/ButtonList/" + (paid ? "Button01" : "Button02")), 0);
			DungeonWorld.ClickDialog("WindowSmall", paid ? "ButtonBuy" : "ButtonR");
			DungeonWorld.Step(() => DungeonWorld.MainState == "RESULT");
			Assert.Equal(paid ? DungeonResultData.eResultState.SAFETY_EXIT : DungeonResultData.eResultState.FORCE_EXIT, gm.DungeonDataInfo.ResultData.State);
			DungeonWorld.TouchThroughResultToHome(() => level);

			Assert.True(gm.IsFailedDungeon);
			Assert.Equal(0, gm.DungeonClearData[DungeonWorld.DungeonId - 1].ClearCount);
			Assert.Equal(paid ? 2 : 0, SceneKit.Have(DungeonWorld.BoxItemId));
			Assert.Equal(paid ? 8 - DungeonWorld.GoHomeCost : 8, user.VirtualMoney);
			Assert.Equal(50, user.GetItemInfo(user.ItemList, AppDefine.ITEM_ID_RUNE_COLOR_RED).HaveNum);
		}
	}

	/// <summary>
	/// Running out of floor turns leads to the continue offer: a paid continue costs the continue
	/// price in gems, restores HP, the turns and ends abnormal states; declining it ends the run
	/// in the result and the finds are lost.
	/// </summary>
	[Fact]
	public void Continue_AfterTimeOutPaidContinueRestoresAndDeclineEndsTheRun()
	{
		string level = null;
		DungeonWorld.StartGame(i_floorTurn: 3, i_minEnemy: 0, i_maxEnemy: 0);
		Engine.LevelLoaded += name => level = name;
		GameManager gm = GameManager.instance;
		UserData user = gm.UserData;
		DungeonDataInfo info = gm.DungeonDataInfo;
		user.VirtualMoney = 4;
		DungeonWorld.EnterDungeon();
		DungeonWorld.Step(DungeonWorld.ReadyToMove);
		user.AddItemDungeon(DungeonWorld.BoxItemId, 1);
		foreach (bool buy in new[] { true, false })
		{
			DungeonUtil.GetAbnormalManager().SetData(AppDefine.ABNORMAL_STATE_ID_SLOW, AppDefine.ABNORMAL_LIMIT_TURN);
			user.Hp = 50;
			DungeonWorld.StepAside();
			DungeonWorld.StepAside();
			DungeonWorld.TapAside();
			DungeonWorld.Step(() => DungeonWorld.MainState == "FLOOR_TIME_OUT");
			Assert.Equal(3, info.FloorTurnNum);
			DungeonWorld.ClickDialog("WindowSmall", "ButtonC");
			DungeonWorld.Step(() => DungeonWorld.MainState == "CONTINUE");
			DungeonWorld.ClickDialog("WindowMiddle", buy ? "ButtonBuy" : "ButtonL");
			if (!buy) break;
			DungeonWorld.Step(DungeonWorld.ReadyToMove);
			Assert.Equal(4 - DungeonWorld.ContinueCost, user.VirtualMoney);
			Assert.Equal(user.HpMax, user.Hp);
			Assert.Equal(0, info.FloorTurnNum);
			Assert.False(DungeonPlayerUtil.CheckAbnormal());
		}
		DungeonWorld.Step(() => DungeonWorld.MainState == "RESULT");
		Assert.Equal(DungeonResultData.eResultState.CONTINUE, info.ResultData.State);
		DungeonWorld.TouchThroughResultToHome(() => level);
		Assert.True(gm.IsFailedDungeon);
		Assert.Null(user.GetItemInfo(user.ItemList, DungeonWorld.BoxItemId));
		Assert.Equal(4 - DungeonWorld.ContinueCost, user.VirtualMoney);
	}
}
