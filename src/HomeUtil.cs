/*
 * Static helpers for home screens. They check whether an item can be made, whether a composite
 * slot is done by elapsed time, and which shops a dungeon unlocks. They also look up a cost and
 * gate Tapjoy by a date window, using HomeController's fetched time.
 */
using System.Collections.Generic;
using UnityEngine;

public class HomeUtil
{
	public class ButtonData
	{
		private	GameObject m_button = null;
		private bool m_bEnable = false;
		
		public GameObject ButtonObj { get { return m_button; } set { m_button = value; } }
		public bool Enable { get { return m_bEnable; } set { m_bEnable = value; } }
	}

	/// <summary>
	/// The money shortfall is always checked; the material check stops at the first shortfall.
	/// Example: money 300, price 500 and one material short gives 3.
	/// </summary>
	public static int EnableMakeItem(ItemData.Param i_makeItem, List<UserData.ItemInfo> i_materialInfoList)
	{
		UserData me = GameManager.instance.UserData;
		int result = HomeDefine.MAKE_CONDITION_BIT_OK;

		// coin
		if (me.GameMoney < i_makeItem.m_price ) {
			result |= HomeDefine.MAKE_CONDITION_BIT_NOT_ENOUGH_MONEY;
		}

		ItemData.Material[] needMaterialData = i_makeItem.m_materialData;
		foreach (ItemData.Material mat in needMaterialData) {
			if (mat.m_num <= 0) {
				continue;
			}

			// Only entries with the same id and HaveNum above zero match, so a zero-count entry
			// counts as missing.
			UserData.ItemInfo info =  i_materialInfoList.Find(delegate(UserData.ItemInfo p){return p.Id == mat.m_id && p.HaveNum > 0;});
			if (info == null ) {
				result |= HomeDefine.MAKE_CONDITION_BIT_NOT_ENOUGH_MATERIAL;
				break;
			}
			if (mat.m_num > info.HaveNum) {
				result |= HomeDefine.MAKE_CONDITION_BIT_NOT_ENOUGH_MATERIAL;
				break;
			}
		}

		return result;
	}
	
	/// <summary>
	/// EMPTY and LOCKED are never done and FINISH_VERIFIED always is. Other states compare time
	/// elapsed since MakeStartTime with the item's m_createTime. The item is looked up by
	/// MakeItemId when not passed. Example: createTime 600 and elapsed 600 gives true.
	/// </summary>
	public static bool IsCompositFinishFromTime(CompositSlotInfo i_compositSlot, long i_nowTime, ItemData.Param i_item = null)
	{
		if (i_compositSlot.SlotState == AppDefine.COMPOSIT_SLOT_STATE_EMPTY ||
		    i_compositSlot.SlotState == AppDefine.COMPOSIT_SLOT_STATE_LOCKED ) {
			return false;
		}
		if (i_compositSlot.SlotState == AppDefine.COMPOSIT_SLOT_STATE_FINISH_VERIFIED) {
			return true;
		}

		CompositSlotInfo compositSlotInfo = i_compositSlot;
		ItemData.Param item = i_item;
		if (item == null) {
			item = ItemDataManager.instance.GetItemData(compositSlotInfo.MakeItemId);
		}
		long passTime = AppUtil.GetDiffTimeInSystemTime(compositSlotInfo.MakeStartTime, i_nowTime);
		long createTime = item.m_createTime;
		if (createTime <= passTime) {
			return true;
		}
		
		return false;
	}

	public static bool IsShopAddLineup(int i_dungeonOpenNum)
	{
		ShopDataManager sdm = ShopDataManager.instance;
		List<ShopData.Param> shopList = sdm.GetList();
		foreach (ShopData.Param shopData in shopList) {
            if (i_dungeonOpenNum == shopData.m_unlock) {
			return true;
			}
		}
		
		return false;
	}
	/// <summary>
	/// The array is as long as the whole shop list, and unused trailing entries stay 0. Example:
	/// five shops with two unlocked here gives their two ids followed by three zeros.
	/// </summary>
	public static int [] GetShopAddLineup(int i_dungeonOpenNum)
	{
		ShopDataManager sdm = ShopDataManager.instance;
		int [] ret = new int[sdm.GetList().Count];
		List<ShopData.Param> shopList = sdm.GetList();
		int num = 0;
		foreach (ShopData.Param shopData in shopList) {
			if (i_dungeonOpenNum == shopData.m_unlock) {
				ret [num] = shopData.m_id;
				++num;
            }
        }
		return ret;
	}
	
	public static int GetAddEqiupHaveNumCost()
	{
		return PurchaseCostDataManager.instance.GetData("h_0300").m_cost;
	}
	
	public static bool IsEnableTapjoy(HomeController i_homeCtrl) {
		return CheckDate(i_homeCtrl, TextDataManager.instance.GetTextData("c_9802").m_text, TextDataManager.instance.GetTextData("c_9803").m_text);
	}
	
	/// <summary>
	/// Returns false until a startup time fetch succeeded. Both dates split on '/' into year, month
	/// and day and are compared field by field with NowTime. Both bounds are inclusive, so now
	/// equal to either day passes.
	/// </summary>
	public static bool CheckDate(HomeController i_homeCtrl, string i_openDate, string i_closeDate)
	{
		if (!i_homeCtrl.IsGetTimeFirst) {
			return false;
		}
		string date = i_openDate;
		int year = int.Parse(date.Split('/')[0]);
		int month = int.Parse(date.Split('/')[1]);
		int day = int.Parse(date.Split('/')[2]);
		bool bResult = false;

		if (i_homeCtrl.NowTime.Year > year) {
			bResult = true;
		} else if (i_homeCtrl.NowTime.Year == year){
			if (i_homeCtrl.NowTime.Month > month) {
				bResult = true;
			} else if (i_homeCtrl.NowTime.Month == month) {
				if (i_homeCtrl.NowTime.Day >= day) {
					bResult = true;
				}
			}
		}
		
		if (!bResult) {
			return false;
		}

		date = i_closeDate;
		year = int.Parse(date.Split('/')[0]);
		month = int.Parse(date.Split('/')[1]);
		day = int.Parse(date.Split('/')[2]);
		bResult = false;

		if (i_homeCtrl.NowTime.Year < year) {
			bResult = true;
		} else if (i_homeCtrl.NowTime.Year == year){
			if (i_homeCtrl.NowTime.Month < month) {
				bResult = true;
			} else if (i_homeCtrl.NowTime.Month == month) {
				if (i_homeCtrl.NowTime.Day <= day) {
					bResult = true;
				}
			}
		}
		
		return bResult;
	}
}
