using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The objects the Home scene holds for the system menu and gift-code screens (no scene files exist),
/// with the fields the code reads, and the user's taps and typing.
/// </summary>
internal static class SystemKit
{
	internal static GameObject Go(string i_name, GameObject i_parent, params Type[] i_types)
	{
		GameObject go = new GameObject(i_name);
		if (i_parent != null) go.transform.parent = i_parent.transform;
		foreach (Type t in i_types) go.AddComponent(t);
		return go;
	}

	// A root kept inactive until its fields are set, as a scene's objects awake with their fields in place.
	internal static GameObject Root(string i_name, params Type[] i_types)
	{
		GameObject go = new GameObject(i_name);
		go.SetActive(false);
		foreach (Type t in i_types) go.AddComponent(t);
		return go;
	}

	internal static GameObject Button(string i_name, GameObject i_parent, params string[] i_labels)
	{
		GameObject go = Go(i_name, i_parent, typeof(UISprite), typeof(UIButton), typeof(BoxCollider), typeof(CommonButton));
		foreach (string label in i_labels) Go(label, go, typeof(UILabel));
		return go;
	}

	// A touch on the object; the scene wires each UIButton's onClick to its CommonButton.Click.
	internal static void Tap(GameObject i_go)
	{
		UIButton button = i_go.GetComponent<UIButton>();
		if (button.onClick.Count == 0) EventDelegate.Add(button.onClick, i_go.GetComponent<CommonButton>().Click);
		UICamera.Click(i_go, 0);
		Engine.Step();
		Engine.Step();
	}

	// A touch on no control.
	internal static void TapOutside()
	{
		UICamera.Click(null, 0);
		Engine.Step();
		Engine.Step();
	}

	internal static void Type(string i_text)
	{
		TouchScreenKeyboard.lastOpened.text = i_text;
		Engine.Step();
		TouchScreenKeyboard.lastOpened.done = true;
		Engine.Step();
	}

	internal static GameObject Find(string i_path) { return GameObject.Find(i_path); }
	internal static string Label(string i_path) { return GameObject.Find(i_path).GetComponent<UILabel>().text; }

	internal static void Texts(params string[] i_idText)
	{
		TextData data = new TextData();
		for (int i = 0; i < i_idText.Length; i += 2) data.list.Add(new TextData.Param { m_stringId = i_idText[i], m_text = i_idText[i + 1] });
		TextDataManager.instance.SetTextData(data);
	}

	internal static MonsterData.Param Monster(int i_id, string i_name, int i_bookNumber)
	{
		return new MonsterData.Param { m_id = i_id, m_name = i_name, m_bookNumber = i_bookNumber, m_imageName = "mon" + i_id };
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
		ItemDataManager.instance.SetItemData(new ItemData());
		PlayerBaseData player = new PlayerBaseData();
		player.list.Add(new PlayerBaseData.Param { m_id = 1, m_hp = 100 });
		PlayerBaseDataManager.instance.SetPlayerBaseData(player);
		GameManager.instance.CreateData();
		GameManager.instance.InitOptionData();
		GameManager.instance.UserData.InitUserData();
	}

	static DialogWindow Window<T>(GameObject i_go, GameObject[] i_buttons, params GameObject[] i_texts) where T : DialogWindow
	{
		T window = i_go.AddComponent<T>();
		window.m_buttonObj = i_buttons;
		window.m_textObj = i_texts;
		return window;
	}

	/// <summary>The CommonObject kept across scenes: dialog windows, wait window and status bar.</summary>
	internal static void Common()
	{
		GameObject root = Root("CommonObject", typeof(WaitDialogWindow), typeof(DialogWindowManager));
		GameObject ui = Go("UiCommon", root);
		GameObject panel = Go("PanelWindow", ui);

		GameObject small = Go("WindowSmall", panel);
		Go("Black", small);
		Go("TxtApple", Go("Button", small), typeof(UILabel));
		Window<DialogWindow>(small, new[] { Button("ButtonL", small, "TxtL"), Button("ButtonR", small, "TxtR"),
			Button("ButtonX", small, "TxtC"), Button("ButtonC", small, "TxtC"), Button("ButtonBuy", small, "TxtBuy") },
			Go("Txt", small, typeof(UILabel)));

		GameObject large = Go("WindowLarge", panel);
		Go("Monster", large);
		Go("MonsterGraphic", large);
		Window<DialogWindow>(large, new[] { Button("ButtonX", large, "TxtC"), Button("ButtonC", large, "TxtC") });

		GameObject middle = Go("WindowMiddle", panel);
		foreach (string part in new[] { "Shop", "Quest", "Continue" }) Go(part, middle);
		Go("TxtApple", Go("Button", middle), typeof(UILabel));
		GameObject entry = Go("Entry", middle);
		Window<DialogWindow>(middle, new[] { Button("ButtonX", middle, "TxtC"), Button("ButtonC", middle, "TxtC"), Button("EntrySpace", entry, "EntryTxt") },
			Go("EntryTitTxt", entry, typeof(UILabel)), Go("EntryDetailTxt", entry, typeof(UILabel)));

		GameObject web = Go("WindowWebView", panel);
		Go("WebViewArea", web);
		Window<DialogWindowWebView>(web, new[] { Button("ButtonX", web) });
		((DialogWindowWebView)web.GetComponent<DialogWindowWebView>()).m_spriteObj = new GameObject[0];

		GameObject loading = Go("WindowLoading", Go("PanelLoading", ui));
		Window<DialogWindow>(loading, new GameObject[0], Go("Txt", loading, typeof(UILabel)), Go("ExpTxt", loading, typeof(UILabel)))
			.m_effectObj = new[] { Go("Effect", loading, typeof(EffectEmitterController2D)) };
		loading.GetComponentInChildren<EffectEmitterController2D>().m_emitter = new EffectEmitter2D[0];

		GameObject status = Go("StatusBar", ui, typeof(UISprite), typeof(UiHpGauge), typeof(UiStatusBar));
		GameObject bar = Go("Bar", status);
		foreach (string label in new[] { "LabelName", "LabelHP", "LabelMoney", "LabelRune00", "LabelRune01", "LabelRune02",
			"LabelRune03", "LabelRune04", "LabelTime", "InfinityTime", "LabelGem" }) Go(label, bar, typeof(UILabel));
		Go("HpAlert", bar, typeof(Animation));
		Go("TimeRed", Go("TimeAlert", bar), typeof(BlinkAnim));
		Go("TimeColor", bar, typeof(UISprite), typeof(UiHpGauge));
		status.GetComponent<UiStatusBar>().m_statusBarObj = bar;
		root.SetActive(true);
	}

	/// <summary>UiHome's scroll text and tab buttons, and the HomeMain object holding the tabs.</summary>
	internal static GameObject Home()
	{
		GameObject uiHome = Go("UiHome", null);
		Go("Label", Go("ScrollText", uiHome, typeof(UIPanel), typeof(UiScrollText)), typeof(UILabel));
		GameObject container = Go("Container", Go("HomeButton", uiHome));
		for (int i = 1; i <= HomeDefine.HOME_BUTTON_NUM; i++) Button("Button" + i, container);
		GameObject homeMain = Go("HomeMain", null, typeof(HomeButton));
		// The controller's own frame loop starts the whole Home scene; only its state is used here.
		Go("HomeController", null, typeof(HomeController)).GetComponent<HomeController>().enabled = false;
		return homeMain;
	}

	// A scroll list: "Scroll View" (panel, vertical scroll view) with Grid (MenuListItem2) and a ScrollBar beside it.
	internal static GameObject List(GameObject i_parent, GameObject i_itemTemplate)
	{
		GameObject view = Go("Scroll View", i_parent, typeof(UIPanel), typeof(UIScrollView));
		UIScrollView scroll = view.GetComponent<UIScrollView>();
		scroll.movement = UIScrollView.Movement.Vertical;
		scroll.verticalScrollBar = Go("ScrollBar", i_parent, typeof(UIScrollBar)).GetComponent<UIScrollBar>();
		GameObject grid = Go("Grid", view, typeof(MenuListItem2));
		grid.GetComponent<MenuListItem2>().m_itemPrefab = i_itemTemplate;
		grid.GetComponent<MenuListItem2>().m_ItemSize = 80;
		return grid;
	}

	internal static GameObject ItemTemplate(string i_name, params string[] i_labels)
	{
		GameObject holder = Go("Templates", null);
		holder.SetActive(false);
		return Button(i_name, holder, i_labels);
	}

	/// <summary>Activates a tab as HomeController does: hands it the controller and tab buttons, hides it, shows it.</summary>
	internal static T Activate<T>(GameObject i_homeMain) where T : HomeMainBase
	{
		Engine.Step();
		T tab = i_homeMain.GetComponentInChildren<T>();
		tab.Ui.HomeButton = i_homeMain.GetComponent<HomeButton>();
		tab.HomeCtrl = UnityEngine.Object.FindObjectOfType<HomeController>();
		tab.SetActive(false);
		tab.SetActive(true);
		Engine.Step();
		return tab;
	}

	/// <summary>The system tab: UiHome/System (menu list, option window, picture book list) and HomeMain/System.</summary>
	internal static void SystemTab(GameObject i_homeMain)
	{
		GameObject root = Go("System", Find("UiHome"), typeof(UIWidget), typeof(FadeAnim));
		List(Go("PanelList", root), ItemTemplate("MenuItem", "TxtBuy"));
		GameObject windows = Go("PanelWindow", root);
		GameObject option = Go("WinMiddle", windows);
		Button("ButtonX", option);
		Button("ButtonC", option);
		Button("ButtonFlick", Go("Flick", option), "TextOn", "TextOff");
		GameObject sound = Go("Sound", option);
		Button("ButtonBgm", sound, "TextOn", "TextOff");
		Button("ButtonSe", sound, "TextOn", "TextOff");
		Button("ButtonRead", Go("Story", option), "TextOn", "TextOff");
		GameObject book = Go("WinMiddleMonster", windows);
		Button("ButtonX", book);
		List(book, ItemTemplate("MonsterItem", "TxtNo", "TxtName"));
		UiSystem ui = Go("System", i_homeMain, typeof(SystemMain), typeof(UiSystem)).GetComponent<UiSystem>();
		ui.m_root = root;
		ui.m_gridObjPath = "PanelList/Scroll View/Grid";
	}

	internal static string[] SystemTexts = {
		"h_0500", "System", "h_0501", "Picture book", "h_0502", "Options", "h_0517", "Change name", "h_0503", "Help",
		"h_0504", "Terms", "h_0505", "Contact", "h_0506", "No.{0}", "h_0514", "???",
		"c_9900", "help.html", "c_9901", "terms.html", "c_9902", "contact.html" };
}

public class SystemMenuTests : EngineTest
{
	const string MENU = "UiHome/System/PanelList/Scroll View/Grid";
	const string BOOK = "UiHome/System/PanelWindow/WinMiddleMonster";
	const string OPTION = "UiHome/System/PanelWindow/WinMiddle";

	static SystemMain OpenSystemTab(params MonsterData.Param[] i_monsters)
	{
		SystemKit.Texts(SystemKit.SystemTexts);
		SystemKit.GameData(i_monsters);
		SystemKit.Common();
		GameObject homeMain = SystemKit.Home();
		SystemKit.SystemTab(homeMain);
		return SystemKit.Activate<SystemMain>(homeMain);
	}

	static GameObject Row(string i_grid, int i_index) { return SystemKit.Find(i_grid).transform.GetChild(i_index).gameObject; }

	[Fact]
	public void SystemMenu_OpensPictureBookOptionsNameChangeAndWebPages()
	{
		OpenSystemTab(SystemKit.Monster(1, "Slime", 2), SystemKit.Monster(2, "Bat", 1));
		GameManager.instance.SetDefeatMonster(1, 0, 0);
		Assert.Equal("Picture book", Row(MENU, 0).transform.FindChild("TxtBuy").GetComponent<UILabel>().text);
		Assert.Equal("Contact", Row(MENU, 5).transform.FindChild("TxtBuy").GetComponent<UILabel>().text);

		// Picture book: listed by book number, only defeated monsters named.
		SystemKit.Tap(Row(MENU, 0));
		Assert.True(SystemKit.Find(BOOK).activeSelf);
		Assert.Equal("???", Row(BOOK + "/Scroll View/Grid", 0).transform.FindChild("TxtName").GetComponent<UILabel>().text);
		Assert.Equal("Slime", Row(BOOK + "/Scroll View/Grid", 1).transform.FindChild("TxtName").GetComponent<UILabel>().text);
		SystemKit.Tap(SystemKit.Find(BOOK + "/ButtonX"));
		Assert.Null(SystemKit.Find(BOOK));

		// Options: BGM off mutes the music at once.
		SystemKit.Tap(Row(MENU, 1));
		Assert.NotNull(SystemKit.Find(OPTION));
		SystemKit.Tap(SystemKit.Find(OPTION + "/Sound/ButtonBgm"));
		Assert.False(GameManager.instance.Option.EnableBGM);
		Assert.True(SoundManager.instance.GetComponent<AudioSource>().mute);
		Assert.True(SystemKit.Find(OPTION + "/Sound/ButtonBgm/TextOff").activeSelf);
		SystemKit.Tap(SystemKit.Find(OPTION + "/ButtonC"));
		Assert.Null(SystemKit.Find(OPTION));

		// Change name: keyboard, confirm, YES.
		SystemKit.Tap(Row(MENU, 2));
		SystemKit.Tap(SystemKit.Find("WindowMiddle/Entry/EntrySpace"));
		SystemKit.Type("Runa");
		SystemKit.Tap(SystemKit.Find("WindowMiddle/ButtonC"));
		SystemKit.Tap(SystemKit.Find("WindowSmall/ButtonR"));
		Assert.Equal("Runa", GameManager.instance.UserData.Name);
		Assert.Equal("Runa", UiStatusBar.instance.m_statusBarObj.transform.FindChild("LabelName").GetComponent<UILabel>().text);
		Assert.Null(SystemKit.Find("WindowSmall"));

		// Help, terms and contact open their page in the web view; its close button returns to the menu.
		string[] pages = { "help.html", "terms.html", "contact.html" };
		for (int i = 0; i < pages.Length; i++)
		{
			SystemKit.Tap(Row(MENU, 3 + i));
			WebViewLoader web = SystemKit.Find("WindowWebView/WebViewArea").GetComponent<WebViewLoader>();
			Assert.True(web.isShown);
			Assert.Equal("http://game-server.example/" + pages[i], web.url);
			UICamera.Click(SystemKit.Find("WindowWebView/ButtonX"), 0);
			Engine.Run(3);
			Assert.False(web.isShown);
		}
		SystemKit.Tap(Row(MENU, 1));
		Assert.NotNull(SystemKit.Find(OPTION));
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

		SystemKit.Tap(Row(MENU, 1));
		SystemKit.Tap(SystemKit.Find(OPTION + "/Sound/ButtonBgm"));
		SystemKit.Tap(SystemKit.Find(OPTION + "/Sound/ButtonSe"));
		AudioSource[] sources = SoundManager.instance.GetComponents<AudioSource>();
		Assert.True(sources[0].mute);										// the music source
		Assert.All(sources, s => Assert.True(s.mute));
		SystemKit.Tap(SystemKit.Find(OPTION + "/Sound/ButtonSe"));			// a second tap turns it back on
		Assert.False(sources[1].mute);
		Assert.True(GameManager.instance.Option.EnableSE);
		SystemKit.TapOutside();												// a touch off the window closes it
		Assert.Null(SystemKit.Find(OPTION));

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
		SystemKit.Tap(Row(MENU, 2));
		Assert.Equal("Old", SystemKit.Label(entry + "/EntryTxt"));
		SystemKit.Tap(SystemKit.Find("WindowMiddle/ButtonC"));
		Assert.Null(SystemKit.Find("WindowMiddle"));
		Assert.Null(SystemKit.Find("WindowSmall"));

		// Typing is cut to PLAYER_NAME_LENGTH (8) while the keyboard is open; tags are dropped from the result.
		SystemKit.Tap(Row(MENU, 2));
		SystemKit.Tap(SystemKit.Find(entry));
		SystemKit.Type("[b]Abcdefghij");
		Assert.Equal("Abcde", SystemKit.Label(entry + "/EntryTxt"));

		// A cancelled keyboard keeps the text.
		SystemKit.Tap(SystemKit.Find(entry));
		TouchScreenKeyboard.lastOpened.text = "Other";
		TouchScreenKeyboard.lastOpened.wasCanceled = true;
		TouchScreenKeyboard.lastOpened.done = true;
		Engine.Step();
		Assert.Equal("Abcde", SystemKit.Label(entry + "/EntryTxt"));

		// NO goes back to the entry with the text; only YES writes the name.
		SystemKit.Tap(SystemKit.Find("WindowMiddle/ButtonC"));
		Assert.Equal(string.Format(AppStringDefine.TEXT_NAME_ENTRY_CONFIRM, "Abcde"), SystemKit.Label("WindowSmall/Txt"));
		SystemKit.Tap(SystemKit.Find("WindowSmall/ButtonL"));
		Assert.Equal("Old", GameManager.instance.UserData.Name);
		Assert.Equal("Abcde", SystemKit.Label(entry + "/EntryTxt"));
		SystemKit.Tap(SystemKit.Find("WindowMiddle/ButtonC"));
		SystemKit.Tap(SystemKit.Find("WindowSmall/ButtonR"));
		Assert.Equal("Abcde", GameManager.instance.UserData.Name);
	}

	[Fact]
	public void PictureBook_ListsByBookNumberAndOnlyDefeatedMonstersCanBeOpened()
	{
		OpenSystemTab(SystemKit.Monster(1, "Slime", 3), SystemKit.Monster(2, "Bat", 1), SystemKit.Monster(3, "Golem", 2));
		GameManager.instance.SetDefeatMonster(3, 0, 0);
		string grid = BOOK + "/Scroll View/Grid";
		Func<int, string> name = i => Row(grid, i).transform.FindChild("TxtName").GetComponent<UILabel>().text;

		SystemKit.Tap(Row(MENU, 0));
		Assert.Equal(new[] { "???", "Golem", "???" }, new[] { name(0), name(1), name(2) });
		Assert.Equal("No.3", Row(grid, 2).transform.FindChild("TxtNo").GetComponent<UILabel>().text);
		Assert.True(Row(grid, 0).GetComponent<CommonButton>().IsIgnore);
		Assert.False(Row(grid, 1).GetComponent<CommonButton>().IsIgnore);

		// A locked entry does not open; the list stays and takes the next tap.
		SystemKit.Tap(Row(grid, 2));
		Assert.Null(SystemKit.Find("WindowLarge"));
		Assert.False(Row(grid, 2).GetComponent<CommonButton>().IsClick);
		Assert.NotNull(SystemKit.Find(BOOK));

		// A touch off the list closes it; a defeat recorded since unlocks the entry on the next opening.
		SystemKit.TapOutside();
		Assert.Null(SystemKit.Find(BOOK));
		GameManager.instance.SetDefeatMonster(1, 0, 0);
		SystemKit.Tap(Row(MENU, 0));
		Assert.Equal("Slime", name(2));
		Assert.False(Row(grid, 2).GetComponent<CommonButton>().IsIgnore);
	}
}
