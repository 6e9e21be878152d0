using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// What the scenes the tests build have in common (no scene files exist): object trees with the names
/// and fields the code looks up, the objects kept across scenes (fade, save data manager, dialog windows,
/// status bar), the Home scene's frame, the player's taps, and master rows handed to the managers as
/// Title hands them.
/// </summary>
internal static class SceneKit
{
	internal const string PANEL_WINDOW = "CommonObject/UiCommon/PanelWindow/";

	// ---- object trees ----

	/// <summary>The object at path under parent (a new root when parent is null), missing parts made, with the given components where missing.</summary>
	internal static GameObject Go(GameObject i_parent, string i_path, params Type[] i_types)
	{
		Transform t = i_parent == null ? null : i_parent.transform;
		foreach (string part in i_path.Split('/'))
		{
			Transform next = t == null ? null : t.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				if (t != null) next.parent = t;
			}
			t = next;
		}
		foreach (Type type in i_types)
			if (t.gameObject.GetComponent(type) == null) t.gameObject.AddComponent(type);
		return t.gameObject;
	}

	internal static T Add<T>(GameObject i_go) where T : Component
	{
		T c = i_go.GetComponent<T>();
		return c != null ? c : i_go.AddComponent<T>();
	}

	internal static T Add<T>(GameObject i_parent, string i_path) where T : Component { return Add<T>(Go(i_parent, i_path)); }

	/// <summary>Adds a component whose Awake reads fields the scene sets: the object is made inactive, the fields filled, then shown again.</summary>
	internal static T AddConfigured<T>(GameObject i_go, Action<T> i_fill) where T : Component
	{
		bool active = i_go.activeSelf;
		i_go.SetActive(false);
		T c = i_go.AddComponent<T>();
		i_fill(c);
		i_go.SetActive(active);
		return c;
	}

	/// <summary>A button as the scenes hold and wire it: sprite, UIButton whose onClick runs CommonButton.Click, collider, a label per name.</summary>
	internal static GameObject Button(GameObject i_parent, string i_path, params string[] i_labels)
	{
		GameObject go = Go(i_parent, i_path, typeof(UISprite), typeof(UIButton), typeof(BoxCollider), typeof(CommonButton));
		UIButton button = go.GetComponent<UIButton>();
		if (button.onClick.Count == 0) EventDelegate.Add(button.onClick, go.GetComponent<CommonButton>().Click);
		foreach (string label in i_labels) Add<UILabel>(go, label);
		return go;
	}

	/// <summary>An effect emitter with no emitters of its own.</summary>
	internal static EffectEmitterController2D Emitter(GameObject i_parent, string i_path)
	{
		GameObject go = Go(i_parent, i_path);
		return go.GetComponent<EffectEmitterController2D>() ?? AddConfigured<EffectEmitterController2D>(go, e => e.m_emitter = new EffectEmitter2D[0]);
	}

	/// <summary>An inactive root that holds templates (list rows, prefabs) out of the scene.</summary>
	internal static GameObject Templates()
	{
		GameObject holder = new GameObject("Templates");
		holder.SetActive(false);
		return holder;
	}

	/// <summary>A vertical scroll list as NGUI lays it out: a clipped scroll view with its Grid of template copies, and the scroll bar beside it.</summary>
	internal static GameObject List(GameObject i_parent, string i_viewName, GameObject i_itemTemplate)
	{
		GameObject view = Go(i_parent, i_viewName, typeof(UIPanel), typeof(UIScrollView));
		view.GetComponent<UIPanel>().clipSize = new Vector2(400, 600);
		UIScrollBar bar = Add<UIScrollBar>(i_parent, "ScrollBar");
		bar.foregroundWidget = Add<UISprite>(bar.gameObject, "Thumb");
		Add<BoxCollider>(bar.foregroundWidget.gameObject);
		bar.backgroundWidget = Add<UISprite>(bar.gameObject);
		Add<BoxCollider>(bar.gameObject);
		UIScrollView scroll = view.GetComponent<UIScrollView>();
		scroll.movement = UIScrollView.Movement.Vertical;
		scroll.verticalScrollBar = bar;
		return AddConfigured<MenuListItem2>(Go(view, "Grid"), l => { l.m_itemPrefab = i_itemTemplate; l.m_ItemSize = 100; }).gameObject;
	}

	/// <summary>A list window: its close button, index title, and the list of template copies.</summary>
	internal static GameObject ListWindow(GameObject i_parent, string i_path, string i_viewName, GameObject i_itemTemplate)
	{
		GameObject win = Go(i_parent, i_path, typeof(BoxCollider));
		Button(win, "ButtonX");
		Add<UILabel>(win, "IndexOrnament/TxtIndex");
		List(win, i_viewName, i_itemTemplate);
		return win;
	}

	/// <summary>A list row template (in its own holder): a button with an animation, whose parts are labels, sprites and animations alike.</summary>
	internal static GameObject Row(params string[] i_parts)
	{
		GameObject row = Button(Templates(), "Row");
		Add<Animation>(row);
		foreach (string part in i_parts) Go(row, part, typeof(UILabel), typeof(UISprite), typeof(Animation));
		return row;
	}

	/// <summary>An item button as item lists and slots show it: icon, name, count, prices and element bonus icons.</summary>
	internal static GameObject ItemRow(GameObject i_parent, string i_path)
	{
		GameObject row = Button(i_parent, i_path);
		Add<Animation>(row);
		Add<UISprite>(row, "Icon");
		foreach (string label in new[] { "IconName", "HaveNum", "TxtGold", "TxtGoldShop", "Remove", "TxtDetail", "TxtTrade" }) Add<UILabel>(row, label);
		foreach (string part in new[] { "New", "IconBase", "EMark", "ELine", "TxtEmpty" }) Go(row, part);
		for (int i = 1; i <= 6; i++)
		{
			Add<UISprite>(row, "IconEle0" + i);
			Add<UILabel>(row, "IconEle0" + i + "/Txteffect0" + i);
		}
		return row;
	}

	internal static List<GameObject> Rows(GameObject i_grid)
	{
		return i_grid.GetComponent<MenuListItem2>().ItemList.ConvertAll(i => i.item.gameObject);
	}

	/// <summary>The option window: close, OK, and the flick, BGM, SE and story switches with their on and off labels.</summary>
	internal static GameObject OptionWindow(GameObject i_parent, string i_path)
	{
		GameObject option = Go(i_parent, i_path);
		foreach (string name in new[] { "ButtonX", "ButtonC", "Flick/ButtonFlick", "Sound/ButtonBgm", "Sound/ButtonSe", "Story/ButtonRead" })
			Button(option, name, "TextOn", "TextOff");
		return option;
	}

	/// <summary>The player's status panel: HP, defence and element labels, and the abnormal state icons.</summary>
	internal static GameObject StatusPanel(GameObject i_parent, string i_path)
	{
		GameObject status = Go(i_parent, i_path);
		foreach (string name in new[] { "TxtHp", "TxtDef", "TxtEle01", "TxtEle02", "TxtEle03", "TxtEle04", "TxtEle05" }) Add<UILabel>(status, name);
		foreach (string name in new[] { "IconPoison", "IconPalsy", "IconDarkness", "IconSlow" }) Go(status, name);
		return status;
	}

	// ---- what Boot and Title leave alive ----

	/// <summary>The Boot scene's fade panel and save data manager.</summary>
	internal static void BootObjects()
	{
		GameObject fade = new GameObject("FadePanel");
		UISprite sprite = Add<UISprite>(fade, "Sprite");
		AddConfigured<FadePanel>(fade, f => f.m_sprite = sprite);
		new GameObject("SaveDataManager").AddComponent<SaveDataManager>();
	}

	/// <summary>
	/// The CommonObject kept across scenes: the dialog windows DialogWindowManager looks up, the wait
	/// window and the status bar; and the touch checker (touches landing on nothing) and the touch input.
	/// </summary>
	internal static UiStatusBar CommonObjects()
	{
		GameObject common = new GameObject("CommonObject");
		UnityEngine.Object.DontDestroyOnLoad(common);
		GameObject panel = Go(common, "UiCommon/PanelWindow");

		SmallWindow(panel);

		GameObject large = Go(panel, "WindowLarge");
		foreach (string name in new[] { "MonsterGraphic", "TitLine", "Icon" }) Go(large, name);
		// The monster detail: its panel is a button holding the picture (a sprite on a placeholder atlas), and its texts.
		GameObject monster = Button(large, "Monster/MonsterBase");
		Add<UISprite>(monster, "MonsterIcon").atlas = Add<UIAtlas>(large, "Monster/Atlas");
		Window(large, new List<GameObject>(Buttons(large, "ButtonL", "ButtonR", "ButtonX", "ButtonC")) { monster }.ToArray(),
			new[] { "Txt", "TitTxt", "TxtEat", "Monster/StatusTxt", "Monster/DungeonTxt", "Monster/KillNo", "Monster/DropTxt", "Monster/MonsterTxt" }, 1);

		GameObject middle = Go(panel, "WindowMiddle");
		Add<UISlider>(middle, "Shop/Slider");
		GameObject[] buttons = Buttons(middle, "ButtonL", "ButtonR", "ButtonX", "ButtonC", "ButtonBuy", "ButtonItem");
		Window(middle, new List<GameObject>(buttons) { Button(middle, "Entry/EntrySpace", "EntryTxt") }.ToArray(),
			new[] { "Txt", "TitTxt", "Entry/EntryTitTxt", "Entry/EntryDetailTxt", "Quest/QuestTxtItem", "Quest/QuestTitTxt", "Quest/QuestTxt", "Quest/QuestTxtNo",
				"Shop/ShopTxt", "Shop/ShopTxtMax", "Shop/ShopTxtNumber", "Shop/ShopTxtGold", "Continue/ContinueTxt" }, 1);

		GameObject web = Go(panel, "WindowWebView");
		Go(web, "WebViewArea");
		GameObject close = Button(web, "ButtonX");
		AddConfigured<DialogWindowWebView>(web, w => { w.m_buttonObj = new[] { close }; w.m_textObj = w.m_effectObj = w.m_spriteObj = new GameObject[0]; });

		Window(Go(common, "UiCommon/PanelLoading/WindowLoading"), new GameObject[0], new[] { "Txt", "ExpTxt" }, 1);
		common.AddComponent<WaitDialogWindow>();
		common.AddComponent<DialogWindowManager>();

		Add<Animation>(common, "UiCommon/panelUi/UITop/StatusBase");
		UiStatusBar status = StatusBar(Go(common, "UiCommon"));
		Go(null, "UiTouchChecker", typeof(UiTouchChecker));
		Go(null, "InputManager", typeof(ga.InputManager));
		return status;
	}

	// The window's buttons in its Button group (also holding the Apple text), each with the labels the dialog types pick from.
	static GameObject[] Buttons(GameObject i_window, params string[] i_names)
	{
		Add<UILabel>(i_window, "Button/TxtApple");
		return Array.ConvertAll(i_names, n => Button(i_window, "Button/" + n, "TxtL", "TxtR", "TxtC", "TxtBuy", "TxtQuestL", "TxtQuestR"));
	}

	static DialogWindow Window(GameObject i_go, GameObject[] i_buttons, string[] i_texts, int i_effects)
	{
		GameObject[] texts = Array.ConvertAll(i_texts, t => Add<UILabel>(i_go, t).gameObject);
		GameObject[] effects = new GameObject[i_effects];
		for (int i = 0; i < i_effects; i++) effects[i] = Emitter(i_go, "Effect" + i).gameObject;
		return AddConfigured<DialogWindow>(i_go, w => { w.m_buttonObj = i_buttons; w.m_textObj = texts; w.m_effectObj = effects; });
	}

	/// <summary>The small dialog window (WindowSmall: buttons, the text Txt, three effects), as PanelWindow and the PanelWindowS prefab hold it.</summary>
	internal static DialogWindow SmallWindow(GameObject i_parent)
	{
		GameObject small = Go(i_parent, "WindowSmall");
		Go(small, "Black");
		return Window(small, Buttons(small, "ButtonL", "ButtonR", "ButtonX", "ButtonC", "ButtonBuy"), new[] { "Txt" }, 3);
	}

	/// <summary>The status bar (name, money, gems, HP, runes, time) with its gauges and alerts, under parent or as a root.</summary>
	internal static UiStatusBar StatusBar(GameObject i_parent)
	{
		GameObject go = Go(i_parent, "StatusBar", typeof(UISprite), typeof(UiHpGauge));
		GameObject bar = Go(go, "Bar");
		foreach (string name in new[] { "LabelName", "LabelHP", "LabelMoney", "LabelRune00", "LabelRune01", "LabelRune02", "LabelRune03", "LabelRune04", "LabelTime", "InfinityTime", "LabelGem" })
			Add<UILabel>(bar, name);
		Add<Animation>(bar, "HpAlert");
		AddConfigured<BlinkAnim>(Go(bar, "TimeAlert/TimeRed", typeof(UISprite)), b => b.m_data = new[] { new BlinkAnim.Data { m_interval = 0.5f }, new BlinkAnim.Data { m_interval = 0.5f } });
		Go(bar, "TimeColor", typeof(UISprite), typeof(UiHpGauge));
		return AddConfigured<UiStatusBar>(go, s => s.m_statusBarObj = bar);
	}

	// ---- the Home scene's frame ----

	/// <summary>UiHome: the scroll text and the tab buttons, each with its red mark.</summary>
	internal static GameObject UiHome()
	{
		GameObject uiHome = Go(null, "UiHome");
		Add<UILabel>(uiHome, "ScrollText/Label");
		Go(uiHome, "ScrollText", typeof(UIPanel), typeof(UiScrollText));
		for (int i = 1; i <= HomeDefine.HOME_BUTTON_NUM; i++)
		{
			GameObject b = Button(uiHome, "HomeButton/Container/Button" + i);
			Add<Animation>(b);
			Go(b, "RedMark");
		}
		return uiHome;
	}

	/// <summary>HomeMain (with the tab buttons' HomeButton) and the Home scene's controller, its own frame loop not run, as after its server time request.</summary>
	internal static GameObject HomeMain()
	{
		GameObject homeMain = Go(null, "HomeMain", typeof(HomeButton));
		HomeController ctrl = Go(null, "HomeController", typeof(HomeController)).GetComponent<HomeController>();
		ctrl.enabled = false;
		ctrl.IsGetTime = true;
		return homeMain;
	}

	/// <summary>A tab's root: Panel with background and index, and the fade the tab waits for.</summary>
	internal static GameObject TabRoot(GameObject i_parent, string i_name)
	{
		GameObject root = Go(i_parent, i_name, typeof(UIWidget), typeof(FadeAnim), typeof(Animation));
		Go(root, "Panel/BackGround");
		Go(root, "Panel/Index");
		return root;
	}

	/// <summary>The tab object under HomeMain: its main components, then its UI with the root it shows.</summary>
	internal static T Tab<T>(GameObject i_homeMain, string i_name, GameObject i_root, params Type[] i_main) where T : UiHomeBase
	{
		T ui = Go(i_homeMain, i_name, i_main).AddComponent<T>();
		ui.m_root = i_root;
		return ui;
	}

	// A tab's main buttons (the first with its red mark), and the daughter who fades in with them.
	static GameObject[] MainButtons(GameObject i_root, int i_count, params string[] i_labels)
	{
		GameObject[] main = new GameObject[i_count];
		for (int i = 0; i < i_count; i++) main[i] = Button(i_root, "Panel/Button0" + (i + 1), i_labels);
		Add<Animation>(main[0]);
		Go(main[0], "RedMark");
		Go(i_root, "Panel/daughter", typeof(UIWidget), typeof(FadeAnim));
		return main;
	}

	/// <summary>The home tab: quest, hint and gift code buttons, the daughter, and the quest list window.</summary>
	internal static UiHome HomeTab(GameObject i_uiHome, GameObject i_homeMain)
	{
		GameObject root = TabRoot(i_uiHome, "Bar");
		GameObject[] main = MainButtons(root, 3);
		ListWindow(root, "Panel/Quest/WinMiddle", "Scroll View", Row("TxtCategory", "TxtQuest", "RedMark", "ClearMark", "FinishMark", "TxtNo", "CategoryIcon", "QuestBase"));
		UiHome ui = Tab<UiHome>(i_homeMain, "Home", root, typeof(HomeMain));
		ui.m_mainButton = main;
		return ui;
	}

	/// <summary>The equip tab: capacity button, slot buttons, the status panel and the accessory list window.</summary>
	internal static UiEquip EquipTab(GameObject i_uiHome, GameObject i_homeMain)
	{
		GameObject root = TabRoot(i_uiHome, "Equip");
		StatusPanel(root, "Panel/Status");
		GameObject win = ListWindow(root, "Panel/WinMiddle", "ScrollPanel", ItemRow(Templates(), "Row"));
		ItemRow(win, "Equip");
		Add<UILabel>(win, "PanelFront/HaveNum/Label");
		UiEquip ui = Tab<UiEquip>(i_homeMain, "Equip", root, typeof(EquipMain));
		ui.m_gridObjPath = "Panel/WinMiddle/ScrollPanel/Grid";
		ui.m_mainButton = new[] { Button(root, "Panel/ButtonHaveNum") };
		ui.m_equipButton = new GameObject[AppDefine.LIMIT_FRAME_EQUIP_NUM];
		for (int i = 0; i < ui.m_equipButton.Length; i++) ui.m_equipButton[i] = ItemRow(root, "Panel/Slot" + i);
		return ui;
	}

	/// <summary>The workshop tab: slot buttons, the time skip button, the opening fade and the make list window.</summary>
	internal static UiWorkShop WorkShopTab(GameObject i_uiHome, GameObject i_homeMain)
	{
		GameObject root = TabRoot(i_uiHome, "WorkShop");
		Add<Animation>(root, "Panel/Anm");
		Go(root, "Panel/Open", typeof(UIWidget), typeof(FadeAnim));
		Go(root, "Panel/Open/daughter");
		ListWindow(root, "Panel/WinMiddle", "ScrollPanel", ItemRow(Templates(), "Row"));
		UiWorkShop ui = Tab<UiWorkShop>(i_homeMain, "WorkShop", root, typeof(WorkShopMain));
		ui.m_gridObjPath = "Panel/WinMiddle/ScrollPanel/Grid";
		ui.m_compositButton = new GameObject[AppDefine.COMPOSIT_SLOT_NUM];
		for (int i = 0; i < ui.m_compositButton.Length; i++)
		{
			GameObject slot = Button(root, "Panel/Slot" + i, "TxtNameComposing", "TxtTime", "TxtNameFinished");
			Add<UISprite>(slot, "TimeMeterBase");
			Add<UISprite>(slot, "TimeMeterBase/MeterColor");
			Add<UISprite>(slot, "Icon");
			Add<UISprite>(slot, "FinishMark");
			Add<UISprite>(slot, "Pot");
			Emitter(slot, "Pot/Emitter");
			ui.m_compositButton[i] = slot;
		}
		ui.m_expressButton = Button(root, "Panel/Express");
		return ui;
	}

	/// <summary>The shop tab: buy, sell, gem and free gem buttons, the daughter's fade and the goods list window.</summary>
	internal static UiShop ShopTab(GameObject i_uiHome, GameObject i_homeMain)
	{
		GameObject root = TabRoot(i_uiHome, "Shop");
		GameObject[] main = MainButtons(root, 4, "TxtBuy", "TxtSell", "TxtGem", "TxtFreeGem");
		Go(main[3], "Present");
		ListWindow(root, "Panel/WinMiddle", "ScrollPanel", ItemRow(Templates(), "Row"));
		UiShop ui = Tab<UiShop>(i_homeMain, "Shop", root, typeof(ShopMain));
		ui.m_gridObjPath = "Panel/WinMiddle/ScrollPanel/Grid";
		ui.m_mainButton = main;
		return ui;
	}

	/// <summary>The system tab: the menu list, the option window and the monster picture book list.</summary>
	internal static UiSystem SystemTab(GameObject i_uiHome, GameObject i_homeMain)
	{
		GameObject root = TabRoot(i_uiHome, "System");
		List(Go(root, "PanelList"), "Scroll View", Row("TxtBuy"));
		OptionWindow(root, "PanelWindow/WinMiddle");
		ListWindow(root, "PanelWindow/WinMiddleMonster", "Scroll View", Row("TxtNo", "TxtName"));
		UiSystem ui = Tab<UiSystem>(i_homeMain, "System", root, typeof(SystemMain));
		ui.m_gridObjPath = "PanelList/Scroll View/Grid";
		return ui;
	}

	/// <summary>
	/// Builds a tab into the Home scene's frame (UiHome and HomeMain, made if missing) and shows it as
	/// HomeController does: hands it the controller and tab buttons, hides it, shows it.
	/// </summary>
	internal static T OpenTab<T>(Func<GameObject, GameObject, T> i_tab) where T : UiHomeBase
	{
		T ui = i_tab(GameObject.Find("UiHome") ?? UiHome(), GameObject.Find("HomeMain") ?? HomeMain());
		Engine.Step();
		HomeMainBase main = ui.GetComponent<HomeMainBase>();
		main.HomeCtrl = UnityEngine.Object.FindObjectOfType<HomeController>();
		main.Ui.HomeButton = GameObject.Find("HomeMain").GetComponent<HomeButton>();
		main.SetActive(false);
		main.SetActive(true);
		Engine.Step();
		return ui;
	}

	// ---- the player ----

	/// <summary>Runs frames until the condition holds; fails after the limit.</summary>
	internal static void StepUntil(Func<bool> i_done, int i_maxFrames = 2000)
	{
		for (int i = 0; !i_done(); i++)
		{
			Assert.True(i < i_maxFrames, "condition not reached");
			Engine.Step();
			System.Threading.Thread.Sleep(i < 20 ? 0 : 1);
		}
	}

	/// <summary>A finger pressed at one point and lifted at another (the same point for a tap), a frame each.</summary>
	internal static void Touch(Vector3 i_down, Vector3 i_up)
	{
		Input.SetMouseButton(0, true, i_down);
		Engine.Step();
		Input.SetMouseButton(0, false, i_up);
		Engine.Step();
	}

	/// <summary>A touch on the object now (its onClick was wired when it was built).</summary>
	internal static void Click(GameObject i_go)
	{
		Assert.NotNull(i_go);
		UICamera.Click(i_go, 0);
	}

	/// <summary>A touch on the object once it takes touches, then the frames the screen takes to answer.</summary>
	internal static void Tap(GameObject i_go)
	{
		Assert.NotNull(i_go);
		UIButton button = i_go.GetComponent<UIButton>();
		StepUntil(() => button.isEnabled && i_go.activeInHierarchy, 100);
		UICamera.Click(i_go, 0);
		Engine.Run(3);
	}

	internal static void Tap(CommonButton i_button) { Assert.NotNull(i_button); Tap(i_button.gameObject); }

	/// <summary>A touch on no control.</summary>
	internal static void TapOutside()
	{
		UICamera.Click(null, 0);
		Engine.Run(3);
	}

	/// <summary>Types the text on the open keyboard and closes it.</summary>
	internal static void Type(string i_text)
	{
		TouchScreenKeyboard.lastOpened.text = i_text;
		Engine.Step();
		TouchScreenKeyboard.lastOpened.done = true;
		Engine.Step();
	}

	/// <summary>Taps the open dialog's button, as DialogWindowManager names them.</summary>
	internal static void TapDialog(DialogWindowManager.eButton i_button) { Tap(DialogWindowManager.instance.GetButton(i_button)); }

	/// <summary>The named button of a dialog window, or null while it is not shown.</summary>
	internal static GameObject DialogButton(string i_window, string i_button) { return GameObject.Find(PANEL_WINDOW + i_window + "/Button/" + i_button); }

	// The shown objects at the path below each open dialog window.
	static IEnumerable<GameObject> InOpenDialogs(string i_path)
	{
		foreach (string w in new[] { "WindowSmall", "WindowLarge", "WindowMiddle" })
		{
			GameObject go = GameObject.Find(PANEL_WINDOW + w + i_path);
			if (go != null) yield return go;
		}
	}

	/// <summary>Touches the named button of the open dialog window now.</summary>
	internal static void ClickDialog(string i_button)
	{
		foreach (GameObject w in InOpenDialogs(""))
			foreach (CommonButton b in w.GetComponentsInChildren<CommonButton>())
				if (b.name == i_button) { Click(b.gameObject); return; }
		Assert.Fail("no open dialog with " + i_button);
	}

	/// <summary>The text of the open dialog's label (path below the window), or null when no dialog window shows it.</summary>
	internal static string DialogText(string i_label)
	{
		foreach (GameObject go in InOpenDialogs("/" + i_label)) return go.GetComponent<UILabel>().text;
		return null;
	}

	internal static string Label(string i_path) { return GameObject.Find(i_path).GetComponent<UILabel>().text; }

	internal static string Label(GameObject i_root, string i_path) { return i_root.transform.FindChild(i_path).GetComponent<UILabel>().text; }

	internal static bool Shows(GameObject i_root, string i_path) { return i_root.transform.FindChild(i_path).gameObject.activeSelf; }

	/// <summary>How many of the item the player holds (0 when none).</summary>
	internal static int Have(int i_id)
	{
		UserData user = GameManager.instance.UserData;
		UserData.ItemInfo info = user.GetItemInfo(user.ItemList, i_id);
		return info == null ? 0 : info.HaveNum;
	}

	internal static string StatusLabel(string i_name) { return Label(UiStatusBar.instance.m_statusBarObj, i_name); }

	// ---- master rows ----

	/// <summary>Text rows handed to the text manager: each id from prefix 0000 up to the count with itself as text, then the (id, text) pairs.</summary>
	internal static void Texts(string[] i_prefixes, int i_count, params string[] i_idText)
	{
		TextData data = new TextData();
		foreach (string prefix in i_prefixes)
			for (int i = 0; i < i_count; i++) data.list.Add(new TextData.Param { m_stringId = prefix + i.ToString("0000"), m_text = prefix + i.ToString("0000") });
		for (int i = 0; i + 1 < i_idText.Length; i += 2)
		{
			string id = i_idText[i];
			TextData.Param row = data.list.Find(p => p.m_stringId == id);
			if (row == null) data.list.Add(row = new TextData.Param { m_id = data.list.Count + 1, m_stringId = id });
			row.m_text = i_idText[i + 1];
		}
		TextDataManager.instance.SetTextData(data);
	}

	internal static void Texts(params string[] i_idText) { Texts(new string[0], 0, i_idText); }

	/// <summary>An item row with empty material slots.</summary>
	internal static ItemData.Param Item(int i_id, int i_category, int i_price = 0, string i_name = null)
	{
		ItemData.Param p = new ItemData.Param { m_id = i_id, m_name = i_name ?? "item" + i_id, m_categoryId = i_category, m_rarity = AppDefine.ITEM_RARITY_NORMAL, m_price = i_price };
		for (int i = 0; i < p.m_materialData.Length; i++) p.m_materialData[i] = new ItemData.Material();
		return p;
	}

	/// <summary>A dungeon row (floors five times its id) that opens with the clear of the check dungeon; the rare drop weekdays if given.</summary>
	internal static DungeonData.Param Dungeon(int i_id, int i_checkAppearId, params int[] i_rateUp)
	{
		DungeonData.Param p = new DungeonData.Param { m_id = i_id, m_dungeonName = "dungeon" + i_id, m_floorNum = 5 * i_id, m_checkAppearId = i_checkAppearId };
		if (i_rateUp.Length > 0) p.m_dropUpRateDataArray = i_rateUp;
		return p;
	}

	internal static DungeonData Dungeons(params DungeonData.Param[] i_rows)
	{
		DungeonData dungeons = new DungeonData();
		dungeons.list.AddRange(i_rows);
		return dungeons;
	}

	/// <summary>The player's base row: HP, defence, and the same attack for every rune colour.</summary>
	internal static void Player(int i_hp, int i_defence = 0, int i_attack = 0)
	{
		PlayerBaseData player = new PlayerBaseData();
		PlayerBaseData.Param p = new PlayerBaseData.Param { m_id = 1, m_hp = i_hp, m_defence = i_defence };
		for (int i = 0; i < p.m_attack.Length; i++) p.m_attack[i] = i_attack;
		player.list.Add(p);
		PlayerBaseDataManager.instance.SetPlayerBaseData(player);
	}

	// ---- asset bundles ----

	/// <summary>The monster's picture bundle as the game data download leaves it in the save folder (AssetBundle/Monster001.unity3d): a blank atlas.</summary>
	internal static void MonsterBundle(int i_id)
	{
		System.IO.Directory.CreateDirectory(AppUtil.GetPathAssetBundleFolder());
		System.IO.File.WriteAllText(AppUtil.GetPathAssetBundleFolder() + string.Format("Monster{0:D3}.unity3d", i_id), "UIAtlas");
	}

	/// <summary>A new game as the program makes it from the master rows.</summary>
	internal static UserData NewGame()
	{
		GameManager gm = GameManager.instance;
		gm.CreateData();
		gm.InitOptionData();
		gm.InitGameCommonData();
		gm.InitGameHomeData();
		gm.InitGameDungeonData();
		return gm.UserData;
	}
}

/// <summary>
/// The children of the PanelWindowS prefab (DialogWindowManager.OpenEx's own copy of the small dialog, used by the
/// ad points notice): its WindowSmall. Listed first in a test's PanelWindowS.prefab, before the UIPanel OpenEx sets.
/// </summary>
public class PanelWindowSPrefabTree : MonoBehaviour
{
	void Awake() { SceneKit.SmallWindow(gameObject); }
}
