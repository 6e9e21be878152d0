using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// What the Home scene holds for the shop, virtual money shop, equip and workshop tabs (no scene files exist):
/// the master rows Title would load, the kept CommonObject, UiHome and the tab trees with the fields the code reads,
/// and the player's taps.
/// </summary>
internal static class HomeTabKit
{
	internal const int HERB = 101, POTION = 201, ELIXIR = 202, RING = 301, TALISMAN = 302;

	internal static GameObject Go(string i_name, GameObject i_parent, params Type[] i_types)
	{
		GameObject go = new GameObject(i_name);
		if (i_parent != null) go.transform.parent = i_parent.transform;
		foreach (Type t in i_types) go.AddComponent(t);
		return go;
	}

	internal static GameObject Button(string i_name, GameObject i_parent, params string[] i_labels)
	{
		GameObject go = Go(i_name, i_parent, typeof(UISprite), typeof(UIButton), typeof(BoxCollider), typeof(CommonButton));
		foreach (string label in i_labels) Go(label, go, typeof(UILabel));
		return go;
	}

	// A touch on the object once it takes touches; the scene wires each UIButton's onClick to its CommonButton.Click.
	internal static void Tap(GameObject i_go)
	{
		UIButton button = i_go.GetComponent<UIButton>();
		if (button.onClick.Count == 0) EventDelegate.Add(button.onClick, i_go.GetComponent<CommonButton>().Click);
		Until(() => button.isEnabled && i_go.activeInHierarchy, 100);
		UICamera.Click(i_go, 0);
		Engine.Run(3);
	}

	internal static void Tap(CommonButton i_button) { Assert.NotNull(i_button); Tap(i_button.gameObject); }

	internal static void TapDialog(DialogWindowManager.eButton i_button) { Tap(DialogWindowManager.instance.GetButton(i_button)); }

	internal static string Label(GameObject i_root, string i_path) { return i_root.transform.FindChild(i_path).GetComponent<UILabel>().text; }

	internal static ItemData.Param Item(int i_id, int i_category, int i_price, int i_createTime = 0, int i_material = 0, int i_materialNum = 0)
	{
		ItemData.Param p = new ItemData.Param { m_id = i_id, m_name = "item" + i_id, m_categoryId = i_category, m_price = i_price, m_createTime = i_createTime };
		for (int i = 0; i < p.m_materialData.Length; i++) p.m_materialData[i] = new ItemData.Material();
		p.m_materialData[0].m_id = i_material;
		p.m_materialData[0].m_num = i_materialNum;
		return p;
	}

	/// <summary>The master rows, then a new game made by the program (CreateData, InitGameCommonData, InitGameHomeData).</summary>
	internal static UserData NewGame(int i_gameMoney)
	{
		TextData text = new TextData();
		foreach (string prefix in new[] { "h_", "c_" })
			for (int i = 0; i < 10000; i++) text.list.Add(new TextData.Param { m_stringId = prefix + i.ToString("0000"), m_text = prefix + i.ToString("0000") });
		// The ad offers' open and close days.
		text.list.Find(p => p.m_stringId == "c_9802").m_text = "2000/1/1";
		text.list.Find(p => p.m_stringId == "c_9803").m_text = "2099/12/31";
		text.list.Find(p => p.m_stringId == "c_0400").m_text = "{0} gems";
		text.list.Find(p => p.m_stringId == "h_0404").m_text = "{0}G";
		text.list.Find(p => p.m_stringId == "h_0408").m_text = "{0}";
		TextDataManager.instance.SetTextData(text);

		ItemData items = new ItemData();
		for (int id = AppDefine.ITEM_ID_RUNE_COLOR_RED; id <= AppDefine.ITEM_ID_RUNE_COLOR_PERPLE; id++) items.list.Add(Item(id, AppDefine.ITEM_CATEGORY_RUNE, 100));
		items.list.Add(Item(HERB, 2, 10));
		items.list.Add(Item(POTION, 2, 50, 60, HERB, 2));
		items.list.Add(Item(ELIXIR, 2, 50, 60, HERB, 5));
		ItemData.Param ring = Item(RING, AppDefine.ITEM_CATEGORY_RING, 200);
		ring.m_useData.m_hp = 20; ring.m_useData.m_def = 3; ring.m_useData.m_atk[0] = 4;
		ring.m_useData.m_recoveryStatusId = AppDefine.ABNORMAL_STATE_ID_POISON; ring.m_useData.m_recoveryStatusRate = 60;
		items.list.Add(ring);
		ItemData.Param talisman = Item(TALISMAN, AppDefine.ITEM_CATEGORY_TALISMAN, 300);
		talisman.m_useData.m_hp = 10; talisman.m_useData.m_atk[0] = 1;
		talisman.m_useData.m_recoveryStatusId = AppDefine.ABNORMAL_STATE_ID_ALL; talisman.m_useData.m_recoveryStatusRate = 50;
		items.list.Add(talisman);
		ItemDataManager.instance.SetItemData(items);

		ShopData shop = new ShopData();
		shop.list.Add(new ShopData.Param { m_id = 1, m_itemId = HERB, m_num = 3, m_goodsName = "herbs", m_price = 40, m_order = 1, m_unlock = 1 });
		shop.list.Add(new ShopData.Param { m_id = 2, m_itemId = AppDefine.ITEM_ID_RUNE_COLOR_RED, m_num = 10, m_goodsName = "red runes", m_price = 100, m_order = 2, m_unlock = 1 });
		for (int id = 3; id <= 5; id++) shop.list.Add(new ShopData.Param { m_id = id, m_itemId = HERB, m_num = 1, m_goodsName = "later", m_price = 1, m_order = id, m_unlock = 2 });
		ShopDataManager.instance.SetShopData(shop);

		PurchaseCostData cost = new PurchaseCostData();
		foreach (string id in new[] { "h_0200", "h_0201", "h_0202", "h_0203", "h_0300", "h_0301", "h_0302" })
			cost.list.Add(new PurchaseCostData.Param { m_stringId = id, m_cost = id == "h_0201" ? 60 : 30 });
		PurchaseCostDataManager.instance.SetPurchaseCostData(cost);

		PlayerBaseData player = new PlayerBaseData();
		player.list.Add(new PlayerBaseData.Param { m_id = 1, m_hp = 100, m_attack = new[] { 5, 5, 5, 5, 5 }, m_defence = 2 });
		PlayerBaseDataManager.instance.SetPlayerBaseData(player);
		QuestDataManager.instance.SetQuestData(new QuestData());
		DungeonData dungeons = new DungeonData();
		dungeons.list.Add(new DungeonData.Param { m_id = 1, m_checkAppearId = 1 });
		dungeons.list.Add(new DungeonData.Param { m_id = 2, m_checkAppearId = 1 });
		DungeonDataManager.instance.SetDungeonData(dungeons);

		GameManager gm = GameManager.instance;
		gm.CreateData();
		gm.InitOptionData();
		gm.InitGameCommonData();
		gm.InitGameHomeData();
		gm.UserData.GameMoney = i_gameMoney;
		return gm.UserData;
	}

	static DialogWindow Window(GameObject i_go, GameObject[] i_buttons, params GameObject[] i_texts) { return Window<DialogWindow>(i_go, i_buttons, i_texts); }

	static T Window<T>(GameObject i_go, GameObject[] i_buttons, params GameObject[] i_texts) where T : DialogWindow
	{
		T window = i_go.AddComponent<T>();
		window.m_buttonObj = i_buttons;
		window.m_textObj = i_texts;
		window.m_effectObj = new GameObject[0];
		return window;
	}

	static GameObject[] Buttons(GameObject i_window, params string[] i_names)
	{
		return Array.ConvertAll(i_names, n => Button(n, i_window, "TxtL", "TxtR", "TxtC", "TxtBuy"));
	}

	/// <summary>The kept CommonObject (dialog windows, wait window, status bar), the save data manager and UiHome.</summary>
	internal static void Common()
	{
		new GameObject("SaveDataManager").AddComponent<SaveDataManager>();
		GameObject root = Go("CommonObject", null);
		root.SetActive(false);
		root.AddComponent<WaitDialogWindow>();
		root.AddComponent<DialogWindowManager>();
		GameObject ui = Go("UiCommon", root);
		GameObject panel = Go("PanelWindow", ui);

		GameObject small = Go("WindowSmall", panel);
		Go("Black", small);
		Go("TxtApple", Go("Button", small), typeof(UILabel));
		Window(small, Buttons(small, "ButtonL", "ButtonR", "ButtonX", "ButtonC", "ButtonBuy"), Go("Txt", small, typeof(UILabel)));

		GameObject large = Go("WindowLarge", panel);
		foreach (string part in new[] { "Monster", "MonsterGraphic", "TxtEat", "TitLine", "Icon" }) Go(part, large);
		Window(large, Buttons(large, "ButtonL", "ButtonR", "ButtonX", "ButtonC"), Go("Txt", large, typeof(UILabel)), Go("TitTxt", large, typeof(UILabel)));

		GameObject middle = Go("WindowMiddle", panel);
		foreach (string part in new[] { "Quest", "Entry", "Continue" }) Go(part, middle);
		GameObject shop = Go("Shop", middle);
		Go("Slider", shop, typeof(UISlider));
		Go("TxtApple", Go("Button", middle), typeof(UILabel));
		Window(middle, Buttons(middle, "ButtonL", "ButtonR", "ButtonX", "ButtonC"), Go("Txt", middle, typeof(UILabel)),
			Go("ShopTxt", shop, typeof(UILabel)), Go("ShopTxtMax", shop, typeof(UILabel)), Go("ShopTxtNumber", shop, typeof(UILabel)), Go("ShopTxtGold", shop, typeof(UILabel)));
		GameObject web = Go("WindowWebView", panel);
		Go("WebViewArea", web);
		Window<DialogWindowWebView>(web, new[] { Button("ButtonX", web) }).m_spriteObj = new GameObject[0];

		GameObject loading = Go("WindowLoading", Go("PanelLoading", ui));
		Window(loading, new GameObject[0], Go("Txt", loading, typeof(UILabel)), Go("ExpTxt", loading, typeof(UILabel)))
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

		GameObject uiHome = Go("UiHome", null);
		Go("Label", Go("ScrollText", uiHome, typeof(UIPanel), typeof(UiScrollText)), typeof(UILabel));
		GameObject container = Go("Container", Go("HomeButton", uiHome));
		for (int i = 1; i <= HomeDefine.HOME_BUTTON_NUM; i++) Button("Button" + i, container);
	}

	internal static string StatusLabel(string i_name) { return Label(GameObject.Find("CommonObject/UiCommon/StatusBar"), "Bar/" + i_name); }

	/// <summary>One row of an item list (and the item slots): icon, name, count, price and bonus icons.</summary>
	internal static GameObject ItemRow(string i_name, GameObject i_parent)
	{
		GameObject row = Button(i_name, i_parent);
		row.AddComponent<Animation>();
		Go("Icon", row, typeof(UISprite));
		foreach (string label in new[] { "IconName", "HaveNum", "TxtGold", "TxtGoldShop", "Remove", "TxtDetail", "TxtTrade" }) Go(label, row, typeof(UILabel));
		foreach (string part in new[] { "New", "IconBase", "EMark", "ELine", "TxtEmpty" }) Go(part, row);
		for (int i = 1; i <= 6; i++) Go("Txteffect0" + i, Go("IconEle0" + i, row, typeof(UISprite)), typeof(UILabel));
		return row;
	}

	// A scroll list: "Scroll View" (panel, vertical scroll view) with Grid (MenuListItem2) and a scroll bar beside it.
	internal static GameObject List(GameObject i_parent, string i_viewName)
	{
		GameObject holder = Go("Templates", null);
		holder.SetActive(false);
		GameObject view = Go(i_viewName, i_parent, typeof(UIPanel), typeof(UIScrollView));
		view.GetComponent<UIPanel>().clipSize = new Vector2(400, 600);
		UIScrollView scroll = view.GetComponent<UIScrollView>();
		scroll.movement = UIScrollView.Movement.Vertical;
		scroll.verticalScrollBar = Go("ScrollBar", i_parent, typeof(UIScrollBar)).GetComponent<UIScrollBar>();
		GameObject grid = Go("Grid", view, typeof(MenuListItem2));
		grid.GetComponent<MenuListItem2>().m_itemPrefab = ItemRow("Row", holder);
		grid.GetComponent<MenuListItem2>().m_ItemSize = 100;
		return grid;
	}

	internal static List<GameObject> Rows(GameObject i_grid)
	{
		return i_grid.GetComponent<MenuListItem2>().ItemList.ConvertAll(i => i.item.gameObject);
	}

	/// <summary>A tab's root: Panel with background, index and the fade the tab waits for.</summary>
	internal static GameObject TabRoot(GameObject i_tab)
	{
		GameObject root = Go("Root", i_tab, typeof(UIWidget), typeof(FadeAnim), typeof(Animation));
		GameObject panel = Go("Panel", root);
		Go("BackGround", panel);
		Go("Index", panel);
		return root;
	}

	/// <summary>HomeMain (tab buttons) with one tab object, and the Home scene's controller (its own frame loop not run).</summary>
	internal static GameObject Tab(string i_name, out HomeController o_ctrl)
	{
		GameObject homeMain = GameObject.Find("HomeMain") ?? Go("HomeMain", null, typeof(HomeButton));
		GameObject ctrlObj = Go("HomeController", null, typeof(HomeController));
		o_ctrl = ctrlObj.GetComponent<HomeController>();
		o_ctrl.enabled = false;
		// As after its server time request: slot timers count (WorkShopMain checks it).
		o_ctrl.IsGetTime = true;
		GameObject tab = Go(i_name, homeMain);
		tab.SetActive(false);
		return tab;
	}

	/// <summary>Shows a tab as HomeController does: hands it the controller and tab buttons, hides it, shows it.</summary>
	internal static T Activate<T>(GameObject i_tab, HomeController i_ctrl) where T : HomeMainBase
	{
		i_tab.SetActive(true);
		Engine.Step();
		T main = i_tab.GetComponent<T>();
		main.HomeCtrl = i_ctrl;
		main.Ui.HomeButton = GameObject.Find("HomeMain").GetComponent<HomeButton>();
		main.SetActive(false);
		main.SetActive(true);
		return main;
	}

	/// <summary>The shop tab: main buttons Buy/Sell/Gem/FreeGem, the daughter's fade and the list window.</summary>
	internal static UiShop Shop(out HomeController o_ctrl)
	{
		GameObject tab = Tab("Shop", out o_ctrl);
		GameObject root = TabRoot(tab);
		GameObject panel = root.transform.FindChild("Panel").gameObject;
		GameObject[] main = new GameObject[4];
		string[] labels = { "TxtBuy", "TxtSell", "TxtGem", "TxtFreeGem" };
		for (int i = 0; i < 4; i++) main[i] = Button("Button0" + (i + 1), panel, labels);
		main[0].AddComponent<Animation>();
		Go("RedMark", main[0]);
		Go("Present", main[3]);
		Go("daughter", panel, typeof(UIWidget), typeof(FadeAnim));
		GameObject win = Go("WinMiddle", panel, typeof(BoxCollider));
		Button("ButtonX", win);
		Go("TxtIndex", Go("IndexOrnament", win), typeof(UILabel));
		List(win, "ScrollPanel");
		UiShop ui = tab.AddComponent<UiShop>();
		ui.m_root = root;
		ui.m_gridObjPath = "Panel/WinMiddle/ScrollPanel/Grid";
		ui.m_mainButton = main;
		tab.AddComponent<ShopMain>();
		return ui;
	}

	internal static GameObject ShopGrid(UiShop i_ui) { return i_ui.m_root.transform.FindChild("Panel/WinMiddle/ScrollPanel/Grid").gameObject; }

	/// <summary>Opens the shop tab and waits for its opening (the daughter's 1 s fade-in) to end on the main menu.</summary>
	internal static ShopMain OpenShop(UiShop i_ui, HomeController i_ctrl)
	{
		ShopMain main = Activate<ShopMain>(i_ui.gameObject, i_ctrl);
		FadeAnim daughter = i_ui.m_root.transform.FindChild("Panel/daughter").GetComponent<FadeAnim>();
		Until(() => daughter.IsPlaying());
		Until(() => !daughter.IsPlaying());
		Engine.Run(3);
		return main;
	}

	internal static void Until(Func<bool> i_done, int i_maxFrames = 2000)
	{
		for (int i = 0; !i_done(); i++)
		{
			Assert.True(i < i_maxFrames, "condition not reached");
			Engine.Step();
			System.Threading.Thread.Sleep(i < 20 ? 0 : 1);
		}
	}
}

public class ShopTests : EngineTest
{
	UserData m_me;
	UiShop m_ui;
	HomeController m_ctrl;

	void OpenShop(int i_money)
	{
		m_me = HomeTabKit.NewGame(i_money);
		HomeTabKit.Common();
		m_ui = HomeTabKit.Shop(out m_ctrl);
		HomeTabKit.OpenShop(m_ui, m_ctrl);
	}

	int Have(int i_id)
	{
		UserData.ItemInfo info = m_me.GetItemInfo(m_me.ItemList, i_id);
		return info == null ? 0 : info.HaveNum;
	}

	[Fact]
	public void Shop_BuysWithGameMoneyAndSells()
	{
		OpenShop(1000);
		GameObject grid = HomeTabKit.ShopGrid(m_ui);

		// Buy: the lineup open with dungeon 1 (herbs, red runes); two packs of 3 herbs at 40G a pack.
		HomeTabKit.Tap(m_ui.m_mainButton[0]);
		List<GameObject> rows = HomeTabKit.Rows(grid);
		Assert.Equal(2, rows.Count);
		Assert.Equal("[ffffff]40G[-]", HomeTabKit.Label(rows[0], "TxtGold"));
		HomeTabKit.Tap(rows[0]);
		GameObject.Find("CommonObject/UiCommon/PanelWindow/WindowMiddle/Shop/Slider").GetComponent<UISlider>().value = 0.2f;
		Engine.Step();
		Assert.Equal("80G", HomeTabKit.Label(GameObject.Find("CommonObject/UiCommon/PanelWindow/WindowMiddle"), "Shop/ShopTxtGold"));
		HomeTabKit.TapDialog(DialogWindowManager.eButton.YES);
		Assert.Equal(920, m_me.GameMoney);
		Assert.Equal(6, Have(HomeTabKit.HERB));
		Assert.Equal("920", HomeTabKit.StatusLabel("LabelMoney"));
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		HomeTabKit.Tap(m_ui.GetButton(0));

		// Sell: runes are never offered; the herbs go at half their item price, all six by default.
		HomeTabKit.Tap(m_ui.m_mainButton[1]);
		rows = HomeTabKit.Rows(grid);
		Assert.Single(rows);
		HomeTabKit.Tap(rows[0]);
		HomeTabKit.TapDialog(DialogWindowManager.eButton.YES);
		Assert.Equal(920 + 6 * 5, m_me.GameMoney);
		Assert.Equal(0, Have(HomeTabKit.HERB));
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Empty(HomeTabKit.Rows(grid));
		Assert.Equal("950", HomeTabKit.StatusLabel("LabelMoney"));
	}

	[Fact]
	public void Shop_RefusesOrLimitsPurchaseByMoneyAndStockRoom()
	{
		OpenShop(90);
		GameObject grid = HomeTabKit.ShopGrid(m_ui);
		GameObject middle = GameObject.Find("CommonObject/UiCommon/PanelWindow").transform.FindChild("WindowMiddle").gameObject;
		HomeTabKit.Tap(m_ui.m_mainButton[0]);
		List<GameObject> rows = HomeTabKit.Rows(grid);
		// Red runes (100G a pack) cost more than is held: greyed in the list, and a tap only gets the notice.
		Assert.Equal("[7f7f7f]100G[-]", HomeTabKit.Label(rows[1], "TxtGold"));
		HomeTabKit.Tap(rows[1]);
		Assert.Null(DialogWindowManager.instance.GetButton(DialogWindowManager.eButton.YES));
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(90, m_me.GameMoney);
		Assert.Equal(50, Have(AppDefine.ITEM_ID_RUNE_COLOR_RED));

		// Herbs at 40G: the quantity stops at what the money pays for (2 packs), whatever the slider says.
		HomeTabKit.Tap(HomeTabKit.Rows(grid)[0]);
		Assert.Equal("2", HomeTabKit.Label(middle, "Shop/ShopTxtMax"));
		middle.transform.FindChild("Shop/Slider").GetComponent<UISlider>().value = 1f;
		HomeTabKit.TapDialog(DialogWindowManager.eButton.YES);
		Assert.Equal(10, m_me.GameMoney);
		Assert.Equal(6, Have(HomeTabKit.HERB));
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);

		// With 97 herbs one more pack of 3 would pass the stock limit (99): notice only, nothing changes.
		m_me.GameMoney = 1000;
		m_me.GetItemInfo(m_me.ItemList, HomeTabKit.HERB).HaveNum = 97;
		HomeTabKit.Tap(HomeTabKit.Rows(grid)[0]);
		Assert.Null(DialogWindowManager.instance.GetButton(DialogWindowManager.eButton.YES));
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(1000, m_me.GameMoney);
		Assert.Equal(97, Have(HomeTabKit.HERB));
	}

	[Fact]
	public void Shop_PriceMoneyCapAndStockRules()
	{
		m_me = HomeTabKit.NewGame(0);
		// Runes cost more once over 50 are held: +10% per 50 held, rounded; other goods keep their price.
		Assert.Equal(100, AppUtil.CalcItemBuyPrice(AppDefine.ITEM_ID_RUNE_COLOR_RED, 100));
		m_me.GetItemInfo(m_me.ItemList, AppDefine.ITEM_ID_RUNE_COLOR_RED).HaveNum = 51;
		Assert.Equal(110, AppUtil.CalcItemBuyPrice(AppDefine.ITEM_ID_RUNE_COLOR_RED, 100));
		m_me.GetItemInfo(m_me.ItemList, AppDefine.ITEM_ID_RUNE_COLOR_RED).HaveNum = 99;
		Assert.Equal(120, AppUtil.CalcItemBuyPrice(AppDefine.ITEM_ID_RUNE_COLOR_RED, 100));
		Assert.Equal(100, AppUtil.CalcItemBuyPrice(AppDefine.ITEM_ID_RUNE_COLOR_BLUE, 100));
		Assert.Equal(40, AppUtil.CalcItemBuyPrice(HomeTabKit.HERB, 40));
		// A sale pays half the item price, rounded down, per piece.
		Assert.Equal(15, AppUtil.GetSellPrice(11, 3));

		// Game money stops at GAME_MONEY_MAX_NUM, counting the money found in the dungeon too.
		m_me.GameMoney = AppDefine.GAME_MONEY_MAX_NUM - 10;
		m_me.GameMoney += AppUtil.GetSellPrice(40, 1);
		Assert.Equal(AppDefine.GAME_MONEY_MAX_NUM, m_me.GameMoney);
		m_me.GameMoney = AppDefine.GAME_MONEY_MAX_NUM - 10;
		m_me.DungeonGameMoney = 600;
		Assert.Equal(AppDefine.GAME_MONEY_MAX_NUM, m_me.GameMoney);

		// Goods stack up to LIMIT_STOCK_ITEM_NUM; each accessory is its own entry, counted against the equipment limit.
		m_me.AddItem(m_me.ItemList, HomeTabKit.HERB, 60);
		m_me.AddItem(m_me.ItemList, HomeTabKit.HERB, 60);
		Assert.Equal(AppDefine.LIMIT_STOCK_ITEM_NUM, Have(HomeTabKit.HERB));
		m_me.AddItem(m_me.ItemList, HomeTabKit.RING, 3);
		m_me.AddItem(m_me.ItemList, HomeTabKit.RING);
		Assert.Equal(2, m_me.ItemList.FindAll(i => i.Id == HomeTabKit.RING && i.HaveNum == 1).Count);
		Assert.Equal(2, m_me.EquipmentHaveNum);
		m_me.SubItem(m_me.ItemList, m_me.GetItemInfo(m_me.ItemList, HomeTabKit.RING));
		Assert.Single(m_me.ItemList.FindAll(i => i.Id == HomeTabKit.RING));
		Assert.Equal(1, m_me.EquipmentHaveNum);
	}
}
