using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

internal static class BattleWorld
{
	static DungeonBattleMain Battle { get { return GameObject.Find("DungeonMain").GetComponent<DungeonBattleMain>(); } }

	static object Field(string i_name)
	{
		return typeof(DungeonBattleMain).GetField(i_name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Battle);
	}

	internal static BattleDataManager Data { get { return (BattleDataManager)Field("m_battleDataManager"); } }

	// The battle screen waits for rune picks.
	internal static bool WaitsForRunes()
	{
		return DungeonWorld.MainState == "BATTLE" && Data.State == 5 && ((Delegate)Field("m_updatePlayer")).Method.Name == "UpdatePlayerTurnAct";
	}

	internal static void PickRune(int i_color)
	{
		GameObject rune = GameObject.Find(string.Format("UiDungeon/panel/Battle/Parts/Button/PlayerDeck/Rune{0:D2}", i_color - 1));
		UICamera.Click(rune, 1);
		Engine.Step();
	}

	// Walks onto the enemy and waits until the first player turn.
	internal static EnemyData MeetEnemy()
	{
		DungeonWorld.Step(DungeonWorld.ReadyToMove);
		SceneKit.MonsterBundle(DungeonWorld.MonsterId);
		EnemyData enemy = GameManager.instance.DungeonDataInfo.Map.EnemyDataList[0];
		DungeonWorld.WalkTo(enemy.Position.X, enemy.Position.Y);
		DungeonWorld.Step(() => DungeonWorld.MainState == "BATTLE");
		return enemy;
	}
}

public class BattleTests : EngineTest
{
	/// <summary>
	/// Stepping on an enemy starts the battle, three picks that hit every weak point defeat
	/// it (a fever), the win screen waits for a tap, the drop dialog hands the drop to the dungeon
	/// bag and play goes back to moving with the enemy gone from the map.
	/// </summary>
	[Fact]
	public void DungeonBattle_DefeatsTheEnemyMetOnTheMapAndTakesItsDrop()
	{
		DungeonWorld.StartGame(i_floorTurn: 0, i_minEnemy: 1, i_maxEnemy: 1);
		DungeonWorld.EnterDungeon();
		EnemyData enemy = BattleWorld.MeetEnemy();
		DungeonDataInfo info = GameManager.instance.DungeonDataInfo;
		UserData user = GameManager.instance.UserData;
		Assert.Equal(3, enemy.WeakPointFrameNum);
		Assert.Equal(200, enemy.HP);

		DungeonWorld.Step(BattleWorld.WaitsForRunes);
		// The monster's picture, loaded from its bundle in the save folder, shows on the enemy.
		UISprite picture = GameObject.Find("Monster/MonsterNull/MonsterPicture").GetComponent<UISprite>();
		Assert.Equal(("Monster001", "Monster001"), (picture.atlas.replacement.name, picture.spriteName));
		int turns = info.TurnNum;
		int redRunes = user.RuneDataArray[0].ItemInfo.HaveNum;
		for (int i = 0; i < 3; i++) BattleWorld.PickRune(1);
		Assert.Equal(redRunes - 3, user.RuneDataArray[0].ItemInfo.HaveNum);
		Assert.Equal(turns + 1, info.TurnNum);
		Assert.Equal(1, info.FeverNum);
		Assert.True(enemy.HP <= 0);

		DungeonWorld.Step(() => BattleWorld.Data.State == 8 && !GameObject.Find("DungeonMain").GetComponent<UiBattle>().IsPlaying());
		DungeonWorld.Tap();
		DungeonWorld.CloseItemDialog();

		Assert.True(enemy.IsDead);
		Assert.DoesNotContain(enemy, info.Map.EnemyDataList);
		Assert.Equal(1, info.BattleNum);
		Assert.Equal(1, user.GetItemInfo(user.DungeonItemList, DungeonWorld.DropItemId).HaveNum);
		Assert.Equal(1, GameManager.instance.GetMonsterPictureBook(DungeonWorld.MonsterId).DefeatNum);
		Assert.Equal(user.HpMax, user.Hp);
	}

	/// <summary>
	/// Guess checking: hits are same colour in the same slot, grazes are left-over colours found in
	/// other left-over slots (each pick counted once), picks past the weak point count are ignored,
	/// and only an all-hit guess marks hit-all and adds a fever.
	/// </summary>
	[Fact]
	public void BattleDataManager_CountsHitsBeforeGrazesAndAllHitsMakeAFever()
	{
		DungeonWorld.StartGame();
		BattleDataManager data = new BattleDataManager();
		data.Setup();
		data.WeakPointNum = 3;
		Func<int[], int[], int[]> check = (enemy, picks) =>
		{
			data.EnemyDeck.Clear();
			data.EnemyDeck.AddRange(enemy);
			data.UserDeck.Clear();
			foreach (int p in picks) data.SetUserDeck(p);
			data.CheckDeck();
			BattleHistory h = data.History.Last();
			return new[] { h.GetHitNum, h.GetGrazeNum };
		};
		Assert.Equal(new[] { 1, 2 }, check(new[] { 1, 2, 3 }, new[] { 1, 3, 2 }));
		Assert.Equal(new[] { 1, 0 }, check(new[] { 1, 2, 3 }, new[] { 2, 2, 2 }));
		Assert.Equal(new[] { 1, 2 }, check(new[] { 1, 1, 2 }, new[] { 2, 1, 1 }));
		Assert.Equal(new[] { 1, 0 }, check(new[] { 1, 1, 1 }, new[] { 1, 2, 2 }));
		Assert.False(data.IsHitAll);
		Assert.Equal(0, GameManager.instance.DungeonDataInfo.FeverNum);

		Assert.Equal(new[] { 3, 0 }, check(new[] { 2, 3, 1 }, new[] { 2, 3, 1, 4 }));
		Assert.Equal(3, data.UserDeck.Count);
		Assert.True(data.IsEndSetDeck());
		Assert.True(data.IsHitAll);
		Assert.Equal(1, GameManager.instance.DungeonDataInfo.FeverNum);
		Assert.Equal(new[] { 1, 3, 2 }, data.History[0].GetDeck);
	}

	/// <summary>
	/// Battle turns: under slow the enemy strikes first (one attack) and then twice a turn; enemy
	/// damage is (attack x rate - defence) x 0.9..1.1 (20 and 5 give 13 to 16); a guess with two hits
	/// and no graze deals ceil((90x2x2 + 90/9 - 2) x 0.9..1.1), 332 to 405.
	/// </summary>
	[Fact]
	public void Battle_SlowLetsTheEnemyStrikeFirstAndTwiceAndDamageFollowsHits()
	{
		DungeonWorld.StartGame(i_floorTurn: 0, i_minEnemy: 1, i_maxEnemy: 1, i_monsterHp: 3000);
		DungeonWorld.EnterDungeon();
		DungeonWorld.Step(DungeonWorld.ReadyToMove);
		DungeonUtil.GetAbnormalManager().SetData(AppDefine.ABNORMAL_STATE_ID_SLOW, AppDefine.ABNORMAL_LIMIT_TURN);
		EnemyData enemy = BattleWorld.MeetEnemy();
		UserData user = GameManager.instance.UserData;
		Assert.True(BattleWorld.Data.IsPreemitiveAttack);
		Assert.Equal(user.HpMax, user.Hp);

		DungeonWorld.Step(BattleWorld.WaitsForRunes);
		Assert.InRange(user.HpMax - user.Hp, 13, 16);
		Assert.Equal(new[] { 1, 1, 1 }, BattleWorld.Data.EnemyDeck);

		foreach (int color in new[] { 1, 2, 1 }) BattleWorld.PickRune(color);
		BattleHistory guess = BattleWorld.Data.History.Last();
		Assert.Equal(new[] { 2, 0 }, new[] { guess.GetHitNum, guess.GetGrazeNum });
		Assert.InRange(3000 - enemy.HP, 332, 405);
		Assert.Equal(0, GameManager.instance.DungeonDataInfo.FeverNum);

		DungeonWorld.Step(() => !BattleWorld.WaitsForRunes());
		DungeonWorld.Step(BattleWorld.WaitsForRunes);
		Assert.InRange(user.HpMax - user.Hp, 3 * 13, 3 * 16);
	}

	/// <summary>
	/// After an all-hit turn the fever button is offered until a rune is placed; a pick of an empty
	/// colour offers HP for runes, and declining it leaves the button hidden while runes are placed.
	/// </summary>
	[Fact]
	public void Battle_DecliningTheRuneTradeKeepsFeverHiddenOnceARuneIsPlaced()
	{
		DungeonWorld.StartGame(i_floorTurn: 0, i_minEnemy: 1, i_maxEnemy: 1, i_monsterHp: 3000);
		DungeonWorld.EnterDungeon();
		BattleWorld.MeetEnemy();
		UserData user = GameManager.instance.UserData;
		DungeonWorld.Step(BattleWorld.WaitsForRunes);
		foreach (int color in BattleWorld.Data.EnemyDeck.ToArray()) BattleWorld.PickRune(color);
		DungeonWorld.Step(() => !BattleWorld.WaitsForRunes());
		DungeonWorld.Step(BattleWorld.WaitsForRunes);
		GameObject fever = GameObject.Find("DungeonMain").GetComponent<UiBattle>().GetFeverButtonObj();
		Assert.True(fever.activeSelf);

		BattleWorld.PickRune(1);
		Assert.False(fever.activeSelf);
		user.SubItemDungeon(AppUtil.GetRuneItemIdFromRuneColor(5), user.RuneDataArray[4].ItemInfo.HaveNum);
		BattleWorld.PickRune(5);
		DungeonWorld.ClickDialog("WindowSmall", "ButtonL");
		DungeonWorld.Step(() => !DialogWindowManager.instance.IsOpen());
		Assert.True(BattleWorld.WaitsForRunes());
		Assert.False(fever.activeSelf);
		Assert.Single(BattleWorld.Data.UserDeck);
	}
}
