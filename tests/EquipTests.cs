using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class EquipTests : EngineTest
{
	UserData m_me;
	UiEquip m_ui;
	GameObject m_grid;

	/// <summary>The equip tab: capacity button, five slot buttons, the status panel and the accessory list window.</summary>
	void OpenEquip(int i_gems)
	{
		m_me = HomeTabKit.NewGame(0);
		m_me.AddItem(m_me.ItemList, HomeTabKit.RING);
		m_me.AddItem(m_me.ItemList, HomeTabKit.TALISMAN);
		m_me.VirtualMoney = i_gems;
		HomeTabKit.Common();
		HomeController ctrl;
		GameObject tab = HomeTabKit.Tab("Equip", out ctrl);
		GameObject root = HomeTabKit.TabRoot(tab);
		GameObject panel = root.transform.FindChild("Panel").gameObject;
		GameObject status = HomeTabKit.Go("Status", panel);
		foreach (string label in new[] { "TxtHp", "TxtDef", "TxtEle01", "TxtEle02", "TxtEle03", "TxtEle04", "TxtEle05" }) HomeTabKit.Go(label, status, typeof(UILabel));
		foreach (string icon in new[] { "IconPoison", "IconPalsy", "IconDarkness", "IconSlow" }) HomeTabKit.Go(icon, status);
		GameObject win = HomeTabKit.Go("WinMiddle", panel);
		HomeTabKit.ItemRow("Equip", win);
		HomeTabKit.Button("ButtonX", win);
		HomeTabKit.Go("Label", HomeTabKit.Go("HaveNum", HomeTabKit.Go("PanelFront", win)), typeof(UILabel));
		m_grid = HomeTabKit.List(win, "ScrollPanel");
		m_ui = tab.AddComponent<UiEquip>();
		m_ui.m_root = root;
		m_ui.m_gridObjPath = "Panel/WinMiddle/ScrollPanel/Grid";
		m_ui.m_mainButton = new[] { HomeTabKit.Button("ButtonHaveNum", panel) };
		m_ui.m_equipButton = new GameObject[AppDefine.LIMIT_FRAME_EQUIP_NUM];
		for (int i = 0; i < m_ui.m_equipButton.Length; i++) m_ui.m_equipButton[i] = HomeTabKit.ItemRow("Slot" + i, panel);
		tab.AddComponent<EquipMain>();
		HomeTabKit.Activate<EquipMain>(tab, ctrl);
		Engine.Run(3);
	}

	string Status(string i_label) { return HomeTabKit.Label(m_ui.m_root, "Panel/Status/" + i_label); }
	bool Icon(string i_name) { return m_ui.m_root.transform.FindChild("Panel/Status/" + i_name).gameObject.activeSelf; }
	// Slot i's button: after the capacity button come the shown slot buttons.
	void TapSlot(int i_slot) { HomeTabKit.Tap(m_ui.GetButton(m_ui.EquipButtonStartIndex + i_slot)); }
	void TapRow(int i_row) { HomeTabKit.Tap(HomeTabKit.Rows(m_grid)[i_row]); }

	[Fact]
	public void Equip_EquipsAccessoriesInSlotsAndBuysASlot()
	{
		OpenEquip(100);
		Assert.Equal("100", Status("TxtHp"));
		Assert.Equal("2", Status("TxtDef"));
		Assert.False(Icon("IconPoison"));

		// Slot 1 (open): the ring goes in, and the status shows the base plus the ring.
		TapSlot(0);
		Assert.Equal(2, HomeTabKit.Rows(m_grid).Count);
		TapRow(0);
		Assert.Equal(HomeTabKit.RING, m_me.EquipItemIdList[0]);
		Assert.Equal(AppDefine.ITEM_STATE_EQUIP_SLOT1, m_me.GetItemInfo(m_me.ItemList, HomeTabKit.RING).State);
		Assert.Equal("120", Status("TxtHp"));
		Assert.Equal("5", Status("TxtDef"));
		Assert.Equal("9", Status("TxtEle01"));
		Assert.True(Icon("IconPoison"));
		Assert.False(Icon("IconSlow"));
		Assert.Equal("120/120", HomeTabKit.StatusLabel("LabelHP"));

		// Slot 2 is shown locked: buying it spends its cost in gems and opens it.
		TapSlot(1);
		HomeTabKit.TapDialog(DialogWindowManager.eButton.YES);
		Assert.Equal(2, m_me.EquipmentSlotNum);
		Assert.Equal(70, m_me.VirtualMoney);
		Assert.Equal("70", HomeTabKit.StatusLabel("LabelGem"));
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);

		// In slot 2 the ring (worn in slot 1) cannot be chosen; the talisman adds to the sums.
		TapSlot(1);
		TapRow(0);
		Assert.Equal(0, m_me.EquipItemIdList[1]);
		TapRow(1);
		Assert.Equal(HomeTabKit.TALISMAN, m_me.EquipItemIdList[1]);
		Assert.Equal("130", Status("TxtHp"));
		Assert.Equal("10", Status("TxtEle01"));
		Assert.True(Icon("IconSlow"));

		// The first row of a filled slot takes its accessory off.
		TapSlot(0);
		TapRow(0);
		Assert.Equal(0, m_me.EquipItemIdList[0]);
		Assert.Equal(AppDefine.ITEM_STATE_NONE, m_me.GetItemInfo(m_me.ItemList, HomeTabKit.RING).State);
		Assert.Equal("110", Status("TxtHp"));
	}

	[Fact]
	public void Equip_SlotAndCapacityPurchasesFollowCostsAndLimits()
	{
		OpenEquip(10);
		// 10 gems do not pay slot 2 (30): the shortage dialog, and NO leaves everything as it was.
		TapSlot(1);
		HomeTabKit.TapDialog(DialogWindowManager.eButton.YES);
		HomeTabKit.TapDialog(DialogWindowManager.eButton.NO);
		Assert.Equal(1, m_me.EquipmentSlotNum);
		Assert.Equal(10, m_me.VirtualMoney);

		// Each slot costs its own price (30 for slot 2, 60 for slot 3); only the next locked slot is shown.
		m_me.VirtualMoney = 100;
		TapSlot(1);
		HomeTabKit.TapDialog(DialogWindowManager.eButton.YES);
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.True(m_ui.m_equipButton[2].activeSelf);
		Assert.False(m_ui.m_equipButton[3].activeSelf);
		TapSlot(2);
		HomeTabKit.TapDialog(DialogWindowManager.eButton.YES);
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(3, m_me.EquipmentSlotNum);
		Assert.Equal(10, m_me.VirtualMoney);

		// Accessory capacity: +10 for its price, and at EQUIPMENT_HAVE_NUM_MAX_NUM only a notice, nothing charged.
		m_me.VirtualMoney = 100;
		HomeTabKit.Tap(m_ui.GetButton(0));
		HomeTabKit.TapDialog(DialogWindowManager.eButton.YES);
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(30, m_me.EquipmentHaveMaxNum);
		Assert.Equal(70, m_me.VirtualMoney);
		m_me.EquipmentHaveMaxNum = AppDefine.EQUIPMENT_HAVE_NUM_MAX_NUM;
		HomeTabKit.Tap(m_ui.GetButton(0));
		Assert.Null(DialogWindowManager.instance.GetButton(DialogWindowManager.eButton.YES));
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(AppDefine.EQUIPMENT_HAVE_NUM_MAX_NUM, m_me.EquipmentHaveMaxNum);
		Assert.Equal(70, m_me.VirtualMoney);
	}
}
