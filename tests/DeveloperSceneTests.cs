using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The developer scenes: each screen is started as its scene holds it (object and the fields it reads)
/// and used through its own buttons.
/// </summary>
public class DeveloperSceneTests : EngineTest
{
	// A press and release of the finger at a point given in screen fractions from the top-left (as OnGUI rectangles are).
	static void Press(float i_x, float i_y)
	{
		Vector3 at = new Vector3(Screen.width * i_x, Screen.height * (1f - i_y), 0f);
		Input.SetMouseButton(0, true, at);
		Input.SetMouseButton(0, false, at);
		Engine.Run(2);
	}

	static T StartScreen<T>(string i_name) where T : Component
	{
		GameObject go = SceneKit.Go(null, i_name, typeof(T));
		Engine.Step();
		return go.GetComponent<T>();
	}

	MonsterViewer OpenMonsterViewer()
	{
		// Monster pictures are atlas prefabs under Resources/Prefabs/Monster; these stand for them.
		string monsters = Path.Combine(OwnResources(), "Prefabs", "Monster");
		Directory.CreateDirectory(monsters);
		foreach (int id in new[] { 1, 2, 60 }) File.WriteAllText(Path.Combine(monsters, "mon" + id + ".prefab"), "UIAtlas\n");

		SystemKit.GameData(SystemKit.Monster(1, "Slime", 1), SystemKit.Monster(2, "Bat", 2), SystemKit.Monster(60, "Dragon", 60));
		MonsterDataManager.instance.SetMonsterDisplayData(new MonsterDisplayData());
		SceneKit.CommonObjects();
		SceneKit.Go(null, "Camera3d", typeof(Camera), typeof(Camera3d));
		GameObject panel = SceneKit.Go(null, "UiDungeon_Viewer/panel");
		SceneKit.Go(panel, "Battle/Parts/History");
		SceneKit.Go(panel, "Battle/Parts/Button");
		SceneKit.Add<UISprite>(panel, "Battle/Monster/MonsterNull/MonsterPicture").atlas = SceneKit.Go(null, "Atlas", typeof(UIAtlas)).GetComponent<UIAtlas>();
		SceneKit.Add<UILabel>(panel, "Battle/Monster/EnemyHp/EnemyName");
		foreach (string name in new[] { "ButtonNext", "ButtonPrev", "ButtonUI", "ButtonBackBoot" }) SceneKit.Button(panel, "UiTop/ButtonRoot/" + name);
		SceneKit.Go(panel, "Move/Parts/FloorNo");
		MonsterViewer viewer = StartScreen<MonsterViewer>("MonsterViewer");
		Engine.Step();
		return viewer;
	}

	static string ShownMonster()
	{
		UISprite picture = GameObject.Find("Monster/MonsterNull/MonsterPicture").GetComponent<UISprite>();
		Assert.NotNull(picture.atlas.replacement);
		Assert.Equal(picture.spriteName, picture.atlas.replacement.name.Replace("(Clone)", ""));
		return SceneKit.Label("Monster/EnemyHp/EnemyName");
	}

	[Fact]
	public void DeveloperScenes_StartAndShowTheirEffect()
	{
		// Monster viewer: shows monster 1 and goes back to Boot.
		OpenMonsterViewer();
		Assert.Equal("Slime", ShownMonster());
		Assert.True(UiStatusBar.instance.m_statusBarObj.activeSelf);
		string level = null;
		Engine.LevelLoaded += name => level = name;
		SceneKit.Tap(GameObject.Find("ButtonRoot/ButtonBackBoot"));
		StepUntil(() => level != null);
		Assert.Equal(SceneManager.SCENE_BOOT, level);
		Engine.Reset();

		// Billing store test: lists the game's products, then the store's answer for them.
		new GameObject("BillingStore").AddComponent<BillingStore>();
		GameObject template = SceneKit.Go(SceneKit.Templates(), "ItemButton", typeof(Button), typeof(ItemButton));
		SceneKit.Go(template, "Text", typeof(Text));
		GameObject content = SceneKit.Go(null, "Content");
		Text log = SceneKit.Go(null, "Log", typeof(Text)).GetComponent<Text>();
		BillingStoreData products = new BillingStoreData();
		products.list.Add(new BillingStoreData.Param { m_id = 1, m_code = "gem_010" });
		products.list.Add(new BillingStoreData.Param { m_id = 2, m_code = "gem_050" });
		BillingStoreTestUI ui = SceneKit.AddConfigured<BillingStoreTestUI>(new GameObject("BillingStoreTestUI"), u =>
		{
			foreach (var field in new (string, object)[] { ("data", products), ("prefabButton", template), ("contentObject", content), ("logText", log) })
				typeof(BillingStoreTestUI).GetField(field.Item1, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(u, field.Item2);
		});
		Engine.Run(2);
		ui.OnButtonClick_ShowExcelData();
		Assert.Contains("Read From ExcelData : Count = 2\n1 : gem_010\n2 : gem_050", log.text);
		Assert.Equal(2, content.transform.childCount);
		ui.OnButtonClick_GetStoreItem();
		StepUntil(() => log.text.Contains("### RequestItemListSuccess ###"));
		Engine.Step();
		Assert.Contains("Count = 2", log.text);
		Assert.Equal(2, content.transform.childCount);
		Assert.StartsWith("gem_010 : (", content.transform.GetChild(0).GetComponentInChildren<Text>().text);
		Engine.Reset();

		// Particle viewer: builds the chosen effect under UI Root; its PLAY button plays it.
		SceneKit.Go(null, "UI Root");
		GameObject effect = SceneKit.Emitter(SceneKit.Templates(), "Effect").gameObject;
		SceneKit.AddConfigured<ParticleViewerMain>(new GameObject("ParticleViewer"), v => v.m_effectObjPrefab = new[] { effect });
		Engine.Run(2);
		EffectEmitterController2D shown = GameObject.Find("UI Root/Effect(Clone)").GetComponent<EffectEmitterController2D>();
		Assert.False(shown.IsPlaying);
		Press(0.1f, 0.95f);
		Assert.True(shown.IsPlaying);
		Engine.Reset();

		// Galnebex: "lerp", then a touch moves the Player to z = 1 in half a second.
		SceneKit.Go(null, "Camera3d", typeof(Camera));
		GameObject player = SceneKit.Go(null, "Player");
		StartScreen<DebugGalnebexMain>("DebugGalnebex");
		Press(0.8f, 0.07f);
		Engine.Step();
		Press(0.5f, 0.5f);
		Engine.Run(40);
		Assert.Equal(1f, player.transform.localPosition.z, 3);
		Engine.Reset();

		// Miridex: connect, read the balance, award 10 points.
		StartScreen<DebugMiridexMain>("DebugMiridex");
		Press(0.5f, 0.14f);
		Press(0.5f, 0.24f);
		int balance = TapjoyManager.instance.TotalPoint;
		Press(0.5f, 0.44f);
		Assert.Equal(balance + 10, TapjoyManager.instance.TotalPoint);
		Assert.True(TapjoyManager.instance.IsConnect);
		// The balance is the ad service's account and outlives a restart: give the points back.
		TapjoyManager.instance.RequestSpendPoint(10);
		Engine.Reset();

		// Selvolia: its placement panel's ReturnBoot button.
		level = null;
		Engine.LevelLoaded += name => level = name;
		StartScreen<DebugSelvoliaMain>("DebugSelvolia");
		Press(0.1f, 0.55f);
		StepUntil(() => level != null);
		Assert.Equal(SceneManager.SCENE_BOOT, level);
		Engine.Reset();

		// NGUI response test: answers NGUI's messages.
		GameObject target = StartScreen<NGUIResponseTest>("NGUIResponseTest").gameObject;
		TextWriter stdout = Console.Out;
		StringWriter seen = new StringWriter();
		Console.SetOut(seen);
		try { UICamera.Click(target, 0); } finally { Console.SetOut(stdout); }
		Assert.Contains("OnPress", seen.ToString());
		Engine.Reset();

		// Csv test: looks rows up in the two tables it holds.
		DebugCsvTest csv = StartScreen<DebugCsvTest>("DebugCsvTest");
		csv.m_treasureBoxTableData = new DungeonFloorTreasureBoxTableData();
		csv.m_treasureBoxTableData.list.Add(new DungeonFloorTreasureBoxTableData.Param { m_floorId = 7 });
		csv.m_dropItemTableData = new MonsterDropItemTableData();
		csv.m_dropItemTableData.list.Add(new MonsterDropItemTableData.Param { m_id = 3 });
		Assert.Equal(7, DebugCsvTest.instance.GetTreasureBoxTableData(7).m_floorId);
		Assert.Null(DebugCsvTest.instance.GetTreasureBoxTableData(8));
		Assert.Equal(3, DebugCsvTest.instance.GetMonsterDropItemData(3).m_id);
		Engine.Reset();

		// Caching load test: clears the cache and loads its bundle from StreamingAssets; with no bundle there
		// (bundle contents are not written) its coroutine stops with its own download error.
		StartScreen<CachingLoadTest>("CachingLoadTest");
		StepUntil(() => Engine.Exceptions.Count > 0);
		Assert.Contains("Asset007.unity3d", Engine.Exceptions[0].Message);
		Engine.Exceptions.Clear();
	}

	[Fact]
	public void MonsterViewer_StepsThroughMonsterIdsWrappingAtBothEndsAndHidesItsUi()
	{
		OpenMonsterViewer();
		SceneKit.Tap(GameObject.Find("ButtonRoot/ButtonPrev"));
		Assert.Equal("Dragon", ShownMonster());			// before 1 comes 60
		SceneKit.Tap(GameObject.Find("ButtonRoot/ButtonNext"));
		Assert.Equal("Slime", ShownMonster());			// after 60 comes 1
		SceneKit.Tap(GameObject.Find("ButtonRoot/ButtonNext"));
		Assert.Equal("Bat", ShownMonster());

		SceneKit.Tap(GameObject.Find("ButtonRoot/ButtonUI"));
		Assert.Null(GameObject.Find("Battle/Parts/History"));
		Assert.Null(GameObject.Find("Battle/Parts/Button"));
		Assert.Null(GameObject.Find("Move/Parts/FloorNo"));
		Assert.False(UiStatusBar.instance.m_statusBarObj.activeSelf);
		SceneKit.Tap(GameObject.Find("ButtonRoot/ButtonUI"));
		Assert.NotNull(GameObject.Find("Battle/Parts/History"));
		Assert.True(UiStatusBar.instance.m_statusBarObj.activeSelf);
	}
}
