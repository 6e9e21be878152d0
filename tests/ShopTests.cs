using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The master rows Title would load for the shop, virtual money shop, equip and workshop tabs, the objects
/// kept from Title and the Home scene's frame, and the shop tab opened as HomeController opens it.
/// </summary>
internal static class HomeTabKit
{
	internal const int HERB = 101, POTION = 201, ELIXIR = 202, RING = 301, TALISMAN = 302;

	static ItemData.Param Item(int i_id, int i_category, int i_price, int i_createTime = 0, int i_material = 0, int i_materialNum = 0)
	{
		ItemData.Param p = SceneKit.Item(i_id, i_category, i_price);
		p.m_createTime = i_createTime;
		p.m_materialData[0].m_id = i_material;
		p.m_materialData[0].m_num = i_materialNum;
		return p;
	}

	/// <summary>The master rows, then a new game made by the program.</summary>
	internal static UserData NewGame(int i_gameMoney)
	{
		// The ad offers' open and close days.
		SceneKit.Texts(new[] { "h_", "c_" }, 10000, "c_9802", "2000/1/1", "c_9803", "2099/12/31", "c_0400", "{0} gems", "h_0404", "{0}G", "h_0408", "{0}");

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

		SceneKit.Player(100, 2, 5);
		QuestDataManager.instance.SetQuestData(new QuestData());
		DungeonDataManager.instance.SetDungeonData(SceneKit.Dungeons(SceneKit.Dungeon(1, 1), SceneKit.Dungeon(2, 1)));

		UserData me = SceneKit.NewGame();
		me.GameMoney = i_gameMoney;
		return me;
	}

	/// <summary>What Title leaves alive (save data manager, fade, CommonObject) and UiHome.</summary>
	internal static void Common()
	{
		SceneKit.BootObjects();
		SceneKit.CommonObjects();
		SceneKit.UiHome();
	}

	internal static GameObject ShopGrid(UiShop i_ui) { return i_ui.m_root.transform.FindChild("Panel/WinMiddle/ScrollPanel/Grid").gameObject; }

	/// <summary>Opens the shop tab and waits for its opening (the daughter's 1 s fade-in) to end on the main menu.</summary>
	internal static UiShop OpenShop()
	{
		UiShop ui = SceneKit.OpenTab(SceneKit.ShopTab);
		FadeAnim daughter = ui.m_root.transform.FindChild("Panel/daughter").GetComponent<FadeAnim>();
		SceneKit.StepUntil(() => daughter.IsPlaying());
		SceneKit.StepUntil(() => !daughter.IsPlaying());
		Engine.Run(3);
		return ui;
	}
}

public class ShopTests : EngineTest
{
	UserData m_me;
	UiShop m_ui;

	void OpenShop(int i_money)
	{
		m_me = HomeTabKit.NewGame(i_money);
		HomeTabKit.Common();
		m_ui = HomeTabKit.OpenShop();
	}

	[Fact]
	public void Shop_BuysWithGameMoneyAndSells()
	{
		OpenShop(1000);
		GameObject grid = HomeTabKit.ShopGrid(m_ui);

		// Buy: the lineup open with dungeon 1 (herbs, red runes); two packs of 3 herbs at 40G a pack.
		SceneKit.Tap(m_ui.m_mainButton[0]);
		List<GameObject> rows = SceneKit.Rows(grid);
		Assert.Equal(2, rows.Count);
		Assert.Equal("[ffffff]40G[-]", SceneKit.Label(rows[0], "TxtGold"));
		SceneKit.Tap(rows[0]);
		GameObject.Find("CommonObject/UiCommon/PanelWindow/WindowMiddle/Shop/Slider").GetComponent<UISlider>().value = 0.2f;
		Engine.Step();
		Assert.Equal("80G", SceneKit.Label(GameObject.Find("CommonObject/UiCommon/PanelWindow/WindowMiddle"), "Shop/ShopTxtGold"));
		SceneKit.TapDialog(DialogWindowManager.eButton.YES);
		Assert.Equal(920, m_me.GameMoney);
		Assert.Equal(6, SceneKit.Have(HomeTabKit.HERB));
		Assert.Equal("920", SceneKit.StatusLabel("LabelMoney"));
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		SceneKit.Tap(m_ui.GetButton(0));

		// Sell: runes are never offered; the herbs go at half their item price, all six by default.
		SceneKit.Tap(m_ui.m_mainButton[1]);
		rows = SceneKit.Rows(grid);
		Assert.Single(rows);
		SceneKit.Tap(rows[0]);
		SceneKit.TapDialog(DialogWindowManager.eButton.YES);
		Assert.Equal(920 + 6 * 5, m_me.GameMoney);
		Assert.Equal(0, SceneKit.Have(HomeTabKit.HERB));
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Empty(SceneKit.Rows(grid));
		Assert.Equal("950", SceneKit.StatusLabel("LabelMoney"));
	}

	[Fact]
	public void Shop_RefusesOrLimitsPurchaseByMoneyAndStockRoom()
	{
		OpenShop(90);
		GameObject grid = HomeTabKit.ShopGrid(m_ui);
		GameObject middle = GameObject.Find("CommonObject/UiCommon/PanelWindow").transform.FindChild("WindowMiddle").gameObject;
		SceneKit.Tap(m_ui.m_mainButton[0]);
		List<GameObject> rows = SceneKit.Rows(grid);
		// Red runes (100G a pack) cost more than is held: greyed in the list, and a tap only gets the notice.
		Assert.Equal("[7f7f7f]100G[-]", SceneKit.Label(rows[1], "TxtGold"));
		SceneKit.Tap(rows[1]);
		Assert.Null(DialogWindowManager.instance.GetButton(DialogWindowManager.eButton.YES));
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(90, m_me.GameMoney);
		Assert.Equal(50, SceneKit.Have(AppDefine.ITEM_ID_RUNE_COLOR_RED));

		// Herbs at 40G: the quantity stops at what the money pays for (2 packs), whatever the slider says.
		SceneKit.Tap(SceneKit.Rows(grid)[0]);
		Assert.Equal("2", SceneKit.Label(middle, "Shop/ShopTxtMax"));
		middle.transform.FindChild("Shop/Slider").GetComponent<UISlider>().value = 1f;
		SceneKit.TapDialog(DialogWindowManager.eButton.YES);
		Assert.Equal(10, m_me.GameMoney);
		Assert.Equal(6, SceneKit.Have(HomeTabKit.HERB));
		SceneKit.TapDialog(DialogWindowManager.eButton.C);

		// With 97 herbs one more pack of 3 would pass the stock limit (99): notice only, nothing changes.
		m_me.GameMoney = 1000;
		m_me.GetItemInfo(m_me.ItemList, HomeTabKit.HERB).HaveNum = 97;
		SceneKit.Tap(SceneKit.Rows(grid)[0]);
		Assert.Null(DialogWindowManager.instance.GetButton(DialogWindowManager.eButton.YES));
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(1000, m_me.GameMoney);
		Assert.Equal(97, SceneKit.Have(HomeTabKit.HERB));

		// With 91 herbs the room of 8 holds 2 packs of 3, not 3.
		m_me.GetItemInfo(m_me.ItemList, HomeTabKit.HERB).HaveNum = 91;
		SceneKit.Tap(SceneKit.Rows(grid)[0]);
		Assert.Equal("2", SceneKit.Label(middle, "Shop/ShopTxtMax"));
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
		Assert.Equal(AppDefine.LIMIT_STOCK_ITEM_NUM, SceneKit.Have(HomeTabKit.HERB));
		m_me.AddItem(m_me.ItemList, HomeTabKit.RING, 3);
		m_me.AddItem(m_me.ItemList, HomeTabKit.RING);
		Assert.Equal(2, m_me.ItemList.FindAll(i => i.Id == HomeTabKit.RING && i.HaveNum == 1).Count);
		Assert.Equal(2, m_me.EquipmentHaveNum);
		m_me.SubItem(m_me.ItemList, m_me.GetItemInfo(m_me.ItemList, HomeTabKit.RING));
		Assert.Single(m_me.ItemList.FindAll(i => i.Id == HomeTabKit.RING));
		Assert.Equal(1, m_me.EquipmentHaveNum);
	}
}
