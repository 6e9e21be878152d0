using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class EquipTests : EngineTest
{
	UserData m_me;
	UiEquip m_ui;
	GameObject m_grid;

	/// <summary>The equip tab with a ring and a talisman held, shown with its slots.</summary>
	void OpenEquip(int i_gems)
	{
		m_me = HomeTabKit.NewGame(0);
		m_me.AddItem(m_me.ItemList, HomeTabKit.RING);
		m_me.AddItem(m_me.ItemList, HomeTabKit.TALISMAN);
		m_me.VirtualMoney = i_gems;
		HomeTabKit.Common();
		m_ui = SceneKit.OpenTab(SceneKit.EquipTab);
		m_grid = m_ui.m_root.transform.FindChild(m_ui.m_gridObjPath).gameObject;
		Engine.Run(3);
	}

	string Status(string i_label) { return SceneKit.Label(m_ui.m_root, "Panel/Status/" + i_label); }
	bool Icon(string i_name) { return SceneKit.Shows(m_ui.m_root, "Panel/Status/" + i_name); }
	// Slot i's button: after the capacity button come the shown slot buttons.
	void TapSlot(int i_slot) { SceneKit.Tap(m_ui.GetButton(m_ui.EquipButtonStartIndex + i_slot)); }
	void TapRow(int i_row) { SceneKit.Tap(SceneKit.Rows(m_grid)[i_row]); }

	[Fact]
	public void Equip_EquipsAccessoriesInSlotsAndBuysASlot()
	{
		OpenEquip(100);
		Assert.Equal("100", Status("TxtHp"));
		Assert.Equal("2", Status("TxtDef"));
		Assert.False(Icon("IconPoison"));

		// Slot 1 (open): the ring goes in, and the status shows the base plus the ring.
		TapSlot(0);
		Assert.Equal(2, SceneKit.Rows(m_grid).Count);
		TapRow(0);
		Assert.Equal(HomeTabKit.RING, m_me.EquipItemIdList[0]);
		Assert.Equal(AppDefine.ITEM_STATE_EQUIP_SLOT1, m_me.GetItemInfo(m_me.ItemList, HomeTabKit.RING).State);
		Assert.Equal("120", Status("TxtHp"));
		Assert.Equal("5", Status("TxtDef"));
		Assert.Equal("9", Status("TxtEle01"));
		Assert.True(Icon("IconPoison"));
		Assert.False(Icon("IconSlow"));
		Assert.Equal("120/120", SceneKit.StatusLabel("LabelHP"));

		// Slot 2 is shown locked: buying it spends its cost in gems and opens it.
		TapSlot(1);
		SceneKit.TapDialog(DialogWindowManager.eButton.YES);
		Assert.Equal(2, m_me.EquipmentSlotNum);
		Assert.Equal(70, m_me.VirtualMoney);
		Assert.Equal("70", SceneKit.StatusLabel("LabelGem"));
		SceneKit.TapDialog(DialogWindowManager.eButton.C);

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
		SceneKit.TapDialog(DialogWindowManager.eButton.YES);
		SceneKit.TapDialog(DialogWindowManager.eButton.NO);
		Assert.Equal(1, m_me.EquipmentSlotNum);
		Assert.Equal(10, m_me.VirtualMoney);

		// Each slot costs its own price (30 for slot 2, 60 for slot 3); only the next locked slot is shown.
		m_me.VirtualMoney = 100;
		TapSlot(1);
		SceneKit.TapDialog(DialogWindowManager.eButton.YES);
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.True(m_ui.m_equipButton[2].activeSelf);
		Assert.False(m_ui.m_equipButton[3].activeSelf);
		TapSlot(2);
		SceneKit.TapDialog(DialogWindowManager.eButton.YES);
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(3, m_me.EquipmentSlotNum);
		Assert.Equal(10, m_me.VirtualMoney);

		// Accessory capacity: +10 for its price, and at EQUIPMENT_HAVE_NUM_MAX_NUM only a notice, nothing charged.
		m_me.VirtualMoney = 100;
		SceneKit.Tap(m_ui.GetButton(0));
		SceneKit.TapDialog(DialogWindowManager.eButton.YES);
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(30, m_me.EquipmentHaveMaxNum);
		Assert.Equal(70, m_me.VirtualMoney);
		m_me.EquipmentHaveMaxNum = AppDefine.EQUIPMENT_HAVE_NUM_MAX_NUM;
		SceneKit.Tap(m_ui.GetButton(0));
		Assert.Null(DialogWindowManager.instance.GetButton(DialogWindowManager.eButton.YES));
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(AppDefine.EQUIPMENT_HAVE_NUM_MAX_NUM, m_me.EquipmentHaveMaxNum);
		Assert.Equal(70, m_me.VirtualMoney);
	}
}
