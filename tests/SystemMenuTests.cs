using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The master rows the system menu, gift code and developer screens read: monsters for the picture book,
/// the menu's texts, and the game data made from them.
/// </summary>
internal static class SystemKit
{
	internal static MonsterData.Param Monster(int i_id, string i_name, int i_bookNumber)
	{
		return new MonsterData.Param { m_id = i_id, m_name = i_name, m_bookNumber = i_bookNumber, m_imageName = "mon" + i_id, m_explanation = "About " + i_name };
	}

	// Master rows the Title scene would load, and the game data made from them.
	internal static void GameData(params MonsterData.Param[] i_monsters)
	{
		DungeonDataManager.instance.SetDungeonData(new DungeonData());
		ShopDataManager.instance.SetShopData(new ShopData());
		MonsterData monsters = new MonsterData();
		monsters.list.AddRange(i_monsters);
		MonsterDataManager.instance.SetMonsterData(monsters);
		MonsterDropItemTableData drops = new MonsterDropItemTableData();
		drops.list.Add(new MonsterDropItemTableData.Param { m_id = 0, m_detail = new[] {
			new MonsterDropItemTableData.Detail(), new MonsterDropItemTableData.Detail(), new MonsterDropItemTableData.Detail() } });
		MonsterDataManager.instance.SetMonsterDropItemTableData(drops);
		MonsterStrengthCriteriaData strength = new MonsterStrengthCriteriaData();
		for (int i = 0; i < AppDefine.MONSTER_STRENGTH_CRITERIA_KIND_NUM; i++) strength.list.Add(new MonsterStrengthCriteriaData.Param { m_range = new[] { 0, 100, 200, 300, 400 } });
		MonsterDataManager.instance.SetMonsterStrengthCriteriaData(strength);
		ItemDataManager.instance.SetItemData(new ItemData());
		SceneKit.Player(100);
		GameManager.instance.CreateData();
		GameManager.instance.InitOptionData();
		GameManager.instance.UserData.InitUserData();
	}

	internal static string[] SystemTexts = {
		"h_0500", "System", "h_0501", "Picture book", "h_0502", "Options", "h_0517", "Change name", "h_0503", "Help",
		"h_0504", "Terms", "h_0505", "Contact", "h_0506", "No.{0}", "h_0514", "???",
		"h_0511", "Defeated {0}", "h_0512", "{0}: {1}", "h_0513", "*", "h_0515", "HP{0} ATK{1} DEF{2}", "h_0516", "In {0}",
		"c_9900", "help.html", "c_9901", "terms.html", "c_9902", "contact.html" };
}

public class SystemMenuTests : EngineTest
{
	const string MENU = "UiHome/System/PanelList/Scroll View/Grid";
	const string BOOK = "UiHome/System/PanelWindow/WinMiddleMonster";
	const string OPTION = "UiHome/System/PanelWindow/WinMiddle";

	static void OpenSystemTab(params MonsterData.Param[] i_monsters)
	{
		SceneKit.Texts(SystemKit.SystemTexts);
		SystemKit.GameData(i_monsters);
		SceneKit.CommonObjects();
		SceneKit.OpenTab(SceneKit.SystemTab);
	}

	static GameObject Row(string i_grid, int i_index) { return GameObject.Find(i_grid).transform.GetChild(i_index).gameObject; }

	[Fact]
	public void SystemMenu_OpensPictureBookOptionsNameChangeAndWebPages()
	{
		OpenSystemTab(SystemKit.Monster(1, "Slime", 2), SystemKit.Monster(2, "Bat", 1));
		GameManager.instance.SetDefeatMonster(1, 0, 0);
		Assert.Equal("Picture book", SceneKit.Label(Row(MENU, 0), "TxtBuy"));
		Assert.Equal("Contact", SceneKit.Label(Row(MENU, 5), "TxtBuy"));

		// Picture book: listed by book number, only defeated monsters named.
		SceneKit.Tap(Row(MENU, 0));
		Assert.True(GameObject.Find(BOOK).activeSelf);
		Assert.Equal("???", SceneKit.Label(Row(BOOK + "/Scroll View/Grid", 0), "TxtName"));
		Assert.Equal("Slime", SceneKit.Label(Row(BOOK + "/Scroll View/Grid", 1), "TxtName"));
		SceneKit.Tap(GameObject.Find(BOOK + "/ButtonX"));
		Assert.Null(GameObject.Find(BOOK));

		// Options: BGM off mutes the music at once.
		SceneKit.Tap(Row(MENU, 1));
		Assert.NotNull(GameObject.Find(OPTION));
		SceneKit.Tap(GameObject.Find(OPTION + "/Sound/ButtonBgm"));
		Assert.False(GameManager.instance.Option.EnableBGM);
		Assert.True(SoundManager.instance.GetComponent<AudioSource>().mute);
		Assert.True(GameObject.Find(OPTION + "/Sound/ButtonBgm/TextOff").activeSelf);
		SceneKit.Tap(GameObject.Find(OPTION + "/ButtonC"));
		Assert.Null(GameObject.Find(OPTION));

		// Change name: keyboard, confirm, YES.
		SceneKit.Tap(Row(MENU, 2));
		SceneKit.Tap(GameObject.Find("WindowMiddle/Entry/EntrySpace"));
		SceneKit.Type("Runa");
		SceneKit.Tap(SceneKit.DialogButton("WindowMiddle", "ButtonC"));
		SceneKit.Tap(SceneKit.DialogButton("WindowSmall", "ButtonR"));
		Assert.Equal("Runa", GameManager.instance.UserData.Name);
		Assert.Equal("Runa", SceneKit.StatusLabel("LabelName"));
		Assert.Null(GameObject.Find("WindowSmall"));

		// Help, terms and contact open their page in the web view; its close button returns to the menu.
		string[] pages = { "help.html", "terms.html", "contact.html" };
		for (int i = 0; i < pages.Length; i++)
		{
			SceneKit.Tap(Row(MENU, 3 + i));
			WebViewLoader web = GameObject.Find("WindowWebView/WebViewArea").GetComponent<WebViewLoader>();
			Assert.True(web.isShown);
			Assert.Equal("http://game-server.example/" + pages[i], web.url);
			UICamera.Click(GameObject.Find("WindowWebView/ButtonX"), 0);
			Engine.Run(3);
			Assert.False(web.isShown);
		}
		SceneKit.Tap(Row(MENU, 1));
		Assert.NotNull(GameObject.Find(OPTION));
	}

	[Fact]
	public void Options_AreAppliedAtOnceSavedOnPauseAndAppliedOnTheNextBoot()
	{
		BootTests.Boot();
		string level = null;
		Engine.LevelLoaded += name => level = name;
		SceneManager.instance.ChangeScene(SceneManager.SCENE_HOME);
		StepUntil(() => level != null);
		OpenSystemTab();
		SaveDataManager.instance.EnableQuitSave = true;		// as HomeController does on entering Home

		SceneKit.Tap(Row(MENU, 1));
		SceneKit.Tap(GameObject.Find(OPTION + "/Sound/ButtonBgm"));
		SceneKit.Tap(GameObject.Find(OPTION + "/Sound/ButtonSe"));
		AudioSource[] sources = SoundManager.instance.GetComponents<AudioSource>();
		Assert.True(sources[0].mute);										// the music source
		Assert.All(sources, s => Assert.True(s.mute));
		SceneKit.Tap(GameObject.Find(OPTION + "/Sound/ButtonSe"));			// a second tap turns it back on
		Assert.False(sources[1].mute);
		Assert.True(GameManager.instance.Option.EnableSE);
		SceneKit.TapOutside();												// a touch off the window closes it
		Assert.Null(GameObject.Find(OPTION));

		Engine.SendToAll("OnApplicationPause", true);
		Engine.Reset();
		BootTests.Boot();
		Assert.False(GameManager.instance.Option.EnableBGM);
		Assert.True(GameManager.instance.Option.EnableSE);
		sources = SoundManager.instance.GetComponents<AudioSource>();
		Assert.True(sources[0].mute);
		Assert.False(sources[1].mute);
	}

	[Fact]
	public void NameChange_KeepsNameUntilYesTrimsToLimitAndDropsTags()
	{
		OpenSystemTab();
		GameManager.instance.UserData.Name = "Old";
		string entry = "WindowMiddle/Entry/EntrySpace";

		// OK without editing closes at once and keeps the name.
		SceneKit.Tap(Row(MENU, 2));
		Assert.Equal("Old", SceneKit.Label(entry + "/EntryTxt"));
		SceneKit.Tap(SceneKit.DialogButton("WindowMiddle", "ButtonC"));
		Assert.Null(GameObject.Find("WindowMiddle"));
		Assert.Null(GameObject.Find("WindowSmall"));

		// Typing is cut to PLAYER_NAME_LENGTH (8) while the keyboard is open; tags are dropped from the result.
		SceneKit.Tap(Row(MENU, 2));
		SceneKit.Tap(GameObject.Find(entry));
		SceneKit.Type("[b]Abcdefghij");
		Assert.Equal("Abcde", SceneKit.Label(entry + "/EntryTxt"));

		// A cancelled keyboard keeps the text.
		SceneKit.Tap(GameObject.Find(entry));
		TouchScreenKeyboard.lastOpened.text = "Other";
		TouchScreenKeyboard.lastOpened.wasCanceled = true;
		TouchScreenKeyboard.lastOpened.done = true;
		Engine.Step();
		Assert.Equal("Abcde", SceneKit.Label(entry + "/EntryTxt"));

		// NO goes back to the entry with the text; only YES writes the name.
		SceneKit.Tap(SceneKit.DialogButton("WindowMiddle", "ButtonC"));
		Assert.Equal(string.Format(AppStringDefine.TEXT_NAME_ENTRY_CONFIRM, "Abcde"), SceneKit.Label("WindowSmall/Txt"));
		SceneKit.Tap(SceneKit.DialogButton("WindowSmall", "ButtonL"));
		Assert.Equal("Old", GameManager.instance.UserData.Name);
		Assert.Equal("Abcde", SceneKit.Label(entry + "/EntryTxt"));
		SceneKit.Tap(SceneKit.DialogButton("WindowMiddle", "ButtonC"));
		SceneKit.Tap(SceneKit.DialogButton("WindowSmall", "ButtonR"));
		Assert.Equal("Abcde", GameManager.instance.UserData.Name);
	}

	[Fact]
	public void PictureBook_ListsByBookNumberAndOnlyDefeatedMonstersCanBeOpened()
	{
		OpenSystemTab(SystemKit.Monster(1, "Slime", 3), SystemKit.Monster(2, "Bat", 1), SystemKit.Monster(3, "Golem", 2));
		GameManager.instance.SetDefeatMonster(3, 0, 0);
		string grid = BOOK + "/Scroll View/Grid";
		Func<int, string> name = i => SceneKit.Label(Row(grid, i), "TxtName");

		SceneKit.Tap(Row(MENU, 0));
		Assert.Equal(new[] { "???", "Golem", "???" }, new[] { name(0), name(1), name(2) });
		Assert.Equal("No.3", SceneKit.Label(Row(grid, 2), "TxtNo"));
		Assert.True(Row(grid, 0).GetComponent<CommonButton>().IsIgnore);
		Assert.False(Row(grid, 1).GetComponent<CommonButton>().IsIgnore);

		// A locked entry does not open; the list stays and takes the next tap.
		SceneKit.Tap(Row(grid, 2));
		Assert.Null(GameObject.Find("WindowLarge"));
		Assert.False(Row(grid, 2).GetComponent<CommonButton>().IsClick);
		Assert.NotNull(GameObject.Find(BOOK));

		// A touch off the list closes it; a defeat recorded since unlocks the entry on the next opening.
		SceneKit.TapOutside();
		Assert.Null(GameObject.Find(BOOK));
		GameManager.instance.SetDefeatMonster(1, 0, 0);
		SceneKit.Tap(Row(MENU, 0));
		Assert.Equal("Slime", name(2));
		Assert.False(Row(grid, 2).GetComponent<CommonButton>().IsIgnore);

		// A defeated entry opens its detail, the picture loaded from its bundle in the save folder; X closes it.
		SceneKit.MonsterBundle(1);
		SceneKit.Tap(Row(grid, 2));
		StepUntil(() => !DialogWindowManager.instance.IsLoadingMonsterImage);
		Assert.Equal(new[] { "Slime", "HP* ATK* DEF*", "Defeated 1", "About Slime" },
			Array.ConvertAll(new[] { "TitTxt", "Monster/StatusTxt", "Monster/KillNo", "Monster/MonsterTxt" }, SceneKit.DialogText));
		UISprite icon = GameObject.Find(SceneKit.PANEL_WINDOW + "WindowLarge/Monster/MonsterBase/MonsterIcon").GetComponent<UISprite>();
		Assert.Equal(("mon1", "mon1"), (icon.atlas.replacement.name, icon.spriteName));
		SceneKit.Tap(SceneKit.DialogButton("WindowLarge", "ButtonX"));
		Assert.Null(GameObject.Find(SceneKit.PANEL_WINDOW + "WindowLarge"));
		Assert.Equal("Golem", name(1));
	}
}
