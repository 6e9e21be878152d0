using System.IO;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class WorkShopTests : EngineTest
{
	UserData m_me;
	UiWorkShop m_ui;
	GameObject m_grid;

	/// <summary>The workshop tab with 3 herbs held, after its opening fade.</summary>
	void OpenWorkShop()
	{
		m_me = HomeTabKit.NewGame(1000);
		m_me.AddItem(m_me.ItemList, HomeTabKit.HERB, 3);
		HomeTabKit.Common();
		m_ui = SceneKit.OpenTab(SceneKit.WorkShopTab);
		m_grid = m_ui.m_root.transform.FindChild(m_ui.m_gridObjPath).gameObject;
		FadeAnim open = m_ui.m_root.transform.FindChild("Panel/Open").GetComponent<FadeAnim>();
		StepUntil(() => open.IsPlaying());
		StepUntil(() => !open.IsPlaying());
		Engine.Run(3);
	}

	[Fact]
	public void WorkShop_MakesItemInTimedSlotAndTakesIt()
	{
		OpenWorkShop();
		CompositSlotInfo slot = m_me.CompositSlotList[0];
		// Buttons: the time skip first, then the shown slots (slot 1 empty, slot 2 locked for sale).
		SceneKit.Tap(m_ui.GetButton(1));
		Assert.Equal(2, SceneKit.Rows(m_grid).Count);

		// The elixir needs 5 herbs and 3 are held: the dialog only has OK, and nothing is spent.
		SceneKit.Tap(SceneKit.Rows(m_grid)[1]);
		Assert.Null(DialogWindowManager.instance.GetButton(DialogWindowManager.eButton.YES));
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(1000, m_me.GameMoney);
		Assert.Equal(3, SceneKit.Have(HomeTabKit.HERB));
		Assert.Equal(AppDefine.COMPOSIT_SLOT_STATE_EMPTY, slot.SlotState);

		// The potion (2 herbs, 50G, 60 s): price and materials spent, the slot starts its timer, the game is saved.
		SceneKit.Tap(SceneKit.Rows(m_grid)[0]);
		SceneKit.TapDialog(DialogWindowManager.eButton.YES);
		Assert.Equal(AppDefine.COMPOSIT_SLOT_STATE_USE, slot.SlotState);
		Assert.Equal(HomeTabKit.POTION, slot.MakeItemId);
		Assert.Equal(950, m_me.GameMoney);
		Assert.Equal(1, SceneKit.Have(HomeTabKit.HERB));
		Assert.True(File.Exists(Path.Combine(m_saveDir, "game_home.dat")));
		Engine.Run(3);
		Assert.Equal(AppDefine.COMPOSIT_SLOT_STATE_USE, slot.SlotState);

		// 60 s later (by the device clock the slot counts from) it is newly finished, then shown as finished.
		slot.MakeStartTime -= 60;
		Engine.Step();
		Assert.Equal(AppDefine.COMPOSIT_SLOT_STATE_FINISH_NEW, slot.SlotState);
		Engine.Step();
		Assert.Equal(AppDefine.COMPOSIT_SLOT_STATE_FINISH, slot.SlotState);

		// Tapping the finished slot takes the potion and empties the slot.
		SceneKit.Tap(m_ui.GetButton(1));
		Assert.Equal(1, SceneKit.Have(HomeTabKit.POTION));
		Assert.Equal(AppDefine.COMPOSIT_SLOT_STATE_EMPTY, slot.SlotState);
		Assert.Equal(0, slot.MakeItemId);
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.False(DialogWindowManager.instance.IsOpen());
	}

	[Fact]
	public void WorkShop_FinishFromTimeAndMakeConditionRules()
	{
		m_me = HomeTabKit.NewGame(50);
		ItemData.Param potion = ItemDataManager.instance.GetItemData(HomeTabKit.POTION);
		long now = AppUtil.GetNowSystemTime();
		CompositSlotInfo slot = new CompositSlotInfo { MakeItemId = HomeTabKit.POTION, MakeStartTime = now - 59 };
		// Empty and locked slots never finish; a bought time skip (VERIFIED) has finished whatever the time.
		slot.SlotState = AppDefine.COMPOSIT_SLOT_STATE_EMPTY;
		Assert.False(HomeUtil.IsCompositFinishFromTime(slot, now));
		slot.SlotState = AppDefine.COMPOSIT_SLOT_STATE_LOCKED;
		Assert.False(HomeUtil.IsCompositFinishFromTime(slot, now));
		slot.SlotState = AppDefine.COMPOSIT_SLOT_STATE_FINISH_VERIFIED;
		Assert.True(HomeUtil.IsCompositFinishFromTime(slot, now));
		// In use: finished once the item's create time (60 s) has passed, to the second.
		slot.SlotState = AppDefine.COMPOSIT_SLOT_STATE_USE;
		Assert.False(HomeUtil.IsCompositFinishFromTime(slot, now));
		Assert.True(HomeUtil.IsCompositFinishFromTime(slot, now + 1));
		// An item passed in is timed by its own create time instead of the slot's item data.
		Assert.False(HomeUtil.IsCompositFinishFromTime(slot, now + 1, Item(potion, 120)));

		// Make conditions: money and materials are separate bits; an unheld material counts as short.
		Assert.Equal(HomeDefine.MAKE_CONDITION_BIT_NOT_ENOUGH_MATERIAL, HomeUtil.EnableMakeItem(potion, m_me.ItemList));
		m_me.AddItem(m_me.ItemList, HomeTabKit.HERB, 2);
		Assert.Equal(HomeDefine.MAKE_CONDITION_BIT_OK, HomeUtil.EnableMakeItem(potion, m_me.ItemList));
		m_me.GameMoney = 49;
		Assert.Equal(HomeDefine.MAKE_CONDITION_BIT_NOT_ENOUGH_MONEY, HomeUtil.EnableMakeItem(potion, m_me.ItemList));
		m_me.SubItem(m_me.ItemList, HomeTabKit.HERB, 1);
		Assert.Equal(HomeDefine.MAKE_CONDITION_BIT_NOT_ENOUGH_MONEY | HomeDefine.MAKE_CONDITION_BIT_NOT_ENOUGH_MATERIAL, HomeUtil.EnableMakeItem(potion, m_me.ItemList));

		// Two rings are two entries: each make that takes a ring by id finds and takes one still held.
		ItemData.Param fromRing = Item(potion, 60);
		fromRing.m_materialData[0].m_id = HomeTabKit.RING;
		fromRing.m_materialData[0].m_num = 1;
		m_me.GameMoney = 1000;
		m_me.AddItem(m_me.ItemList, HomeTabKit.RING);
		m_me.AddItem(m_me.ItemList, HomeTabKit.RING);
		for (int i = 0; i < 2; i++)
		{
			Assert.Equal(HomeDefine.MAKE_CONDITION_BIT_OK, HomeUtil.EnableMakeItem(fromRing, m_me.ItemList));
			m_me.SubItem(m_me.ItemList, HomeTabKit.RING, 1);
		}
		Assert.Equal((false, 0), (m_me.ItemList.Exists(i => i.Id == HomeTabKit.RING && i.HaveNum > 0), m_me.EquipmentHaveNum));
	}

	[Fact]
	public void WorkShop_RequestsItsAdPlacementWhenItOpens()
	{
		StartServer();
		BootTests.Boot();
		SceneKit.CommonObjects();
		TxHome.NewGame(SceneKit.Dungeons(SceneKit.Dungeon(1, 1)));
		// With the ad offers open, Home requests the home tab's placement as it starts and the workshop its own as it opens.
		TextDataManager.instance.GetTextData("c_9803").m_text = "2099/12/31";
		TxHome.Open();
		Assert.Equal("HomePlacementFreeGem", TJPlacement.StandInLastRequested);
		SceneKit.Tap(TxHome.TabButton((int)HomeDefine.eState.WORK_SHOP));
		Assert.Equal("WorkShopPlacementSkipTime", TJPlacement.StandInLastRequested);
	}

	static ItemData.Param Item(ItemData.Param i_item, int i_createTime)
	{
		ItemData.Param copy = new ItemData.Param(i_item);
		copy.m_createTime = i_createTime;
		return copy;
	}
}
