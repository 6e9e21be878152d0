using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// The children of the UiGem prefab (the virtual money shop screen) that UiVirtualMoneyShop and its controller
/// look up: the gem list window and the age certification dialog. Listed first in the test's UiGem.prefab, so
/// the tree stands before UiVirtualMoneyShop awakes.
/// </summary>
public class UiGemPrefabTree : MonoBehaviour
{
	void Awake()
	{
		SceneKit.Go(gameObject, "PanelUi/BlackBack");
		GameObject win = SceneKit.Go(gameObject, "PanelUi/WinMiddle", typeof(BoxCollider));
		SceneKit.Button(win, "ButtonX");
		SceneKit.List(win, "Scroll View", SceneKit.ItemRow(SceneKit.Templates(), "Row"));
		GameObject age = SceneKit.Go(gameObject, "PanelWindow/WindowMiddle");
		DialogWindow window = age.AddComponent<DialogWindow>();
		window.m_buttonObj = Array.ConvertAll(new[] { "Button15", "Button19", "Button20", "ButtonX" }, n => SceneKit.Button(age, n, "TxtL", "TxtR", "TxtC"));
		window.m_textObj = Array.ConvertAll(new[] { "AgeTxt15", "AgeTxt19", "AgeTxt20" }, n => SceneKit.Add<UILabel>(age, n).gameObject);
		window.m_effectObj = new GameObject[0];
	}
}

public class VirtualMoneyTests : EngineTest
{
	// The code's product id form: the gem count follows the prefix that BillingStore.GetGemNumFromProductId
	// loads first; it is read from the program rather than written again here.
	internal static readonly string PRODUCT_ID = ProductIdPrefix();

	static string ProductIdPrefix()
	{
		byte[] il = typeof(BillingStore).GetMethod("GetGemNumFromProductId").GetMethodBody().GetILAsByteArray();
		return typeof(BillingStore).Module.ResolveString(BitConverter.ToInt32(il, Array.IndexOf(il, (byte)0x72) + 1));
	}

	UserData m_me;
	UiShop m_shop;

	public VirtualMoneyTests()
	{
		// The Resources the program ships, and the UiGem screen prefab.
		File.WriteAllText(Path.Combine(OwnResources(), "Prefabs", "UiGem.prefab"), "UiGemPrefabTree\nUiVirtualMoneyShop\n");
		StartServer();
	}

	/// <summary>A shop with the given products on the store (id gem count, price in yen), on its main menu.</summary>
	void OpenShop(params int[] i_gemsAndYen)
	{
		m_me = HomeTabKit.NewGame(1000);
		BillingStoreData products = new BillingStoreData();
		for (int i = 0; i < i_gemsAndYen.Length; i += 2)
		{
			products.list.Add(new BillingStoreData.Param { m_id = i / 2 + 1, m_code = PRODUCT_ID + i_gemsAndYen[i] });
			GoogleIAB.StandInSetPrice(PRODUCT_ID + i_gemsAndYen[i], i_gemsAndYen[i + 1]);
		}
		BillingStoreDataManager.instance.SetData(products);
		HomeTabKit.Common();
		m_shop = HomeTabKit.OpenShop();
	}

	/// <summary>The shop's Gem button: the virtual money shop connects (server time, store list) and shows its list.</summary>
	UiVirtualMoneyShop OpenGemShop()
	{
		SceneKit.Tap(m_shop.m_mainButton[2]);
		UiVirtualMoneyShop gem = null;
		StepUntil(() => (gem = UnityEngine.Object.FindObjectOfType<UiVirtualMoneyShop>()) != null
			&& gem.transform.FindChild("PanelUi/WinMiddle/Scroll View/Grid").GetComponent<MenuListItem2>().ItemList.Count > 0);
		Engine.Run(3);
		return gem;
	}

	static GameObject AgeWindow(UiVirtualMoneyShop i_gem) { return i_gem.transform.FindChild("PanelWindow/WindowMiddle").gameObject; }

	static void TapGemRow(UiVirtualMoneyShop i_gem, int i_row)
	{
		SceneKit.Tap(SceneKit.Rows(i_gem.transform.FindChild("PanelUi/WinMiddle/Scroll View/Grid").gameObject)[i_row]);
		Engine.Run(10);
	}

	static string SmallWindowText()
	{
		GameObject small = GameObject.Find("CommonObject/UiCommon/PanelWindow").transform.FindChild("WindowSmall").gameObject;
		return small.activeSelf ? SceneKit.Label(small, "Txt") : null;
	}

	[Fact]
	public void VirtualMoney_BuysGemsThroughGoogleBillingOnlyWhenPaid()
	{
		string product = PRODUCT_ID + 1201;
		OpenShop(1201, 120);
		UiVirtualMoneyShop gem = OpenGemShop();
		// First visit of the month: the age range is asked first.
		Assert.True(AgeWindow(gem).activeSelf);
		SceneKit.Tap(AgeWindow(gem).transform.FindChild("Button15").gameObject);
		Assert.False(AgeWindow(gem).activeSelf);
		Assert.Equal(AppDefine.AGE_CERTIFICATION_RANGE_00_15, GameManager.instance.AgeCertification.AgeRange);

		// The store answers unpaid: the purchase ends cancelled, no gems, no money counted.
		TapGemRow(gem, 0);
		Assert.Equal(0, m_me.VirtualMoney);
		Assert.Equal(0, GameManager.instance.AgeCertification.UseRealMoney);
		Assert.Null(SmallWindowText());

		// Paid (the test's own call): the product's gems once, its price counted, the payment confirmed.
		GoogleIAB.StandInPayNext(product);
		TapGemRow(gem, 0);
		Assert.Equal("1201 gems", SmallWindowText());
		Assert.Equal(1201, m_me.VirtualMoney);
		Assert.Equal(120, GameManager.instance.AgeCertification.UseRealMoney);
		Assert.Equal(string.Format("{0:#,0}", 1201), SceneKit.StatusLabel("LabelGem"));
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Engine.Run(10);
		Assert.Equal(1201, m_me.VirtualMoney);

		// The purchase was consumed: buying again is not refused as owned, it is just unpaid again.
		TapGemRow(gem, 0);
		Assert.Null(SmallWindowText());
		Assert.Equal(1201, m_me.VirtualMoney);

		// The next rows open the legal pages (trade law, then settlement) in the web view; closing it goes back.
		TapGemRow(gem, 1);
		GameObject web = GameObject.Find("CommonObject/UiCommon/PanelWindow/WindowWebView");
		Assert.EndsWith("/c_9905", web.GetComponentInChildren<WebViewLoader>().url);
		SceneKit.Tap(web.transform.FindChild("ButtonX").gameObject);
		Assert.False(DialogWindowManager.instance.IsOpen());
		TapGemRow(gem, 2);
		Assert.EndsWith("/c_9903", web.GetComponentInChildren<WebViewLoader>().url);
		SceneKit.Tap(web.transform.FindChild("ButtonX").gameObject);

		// Its close button ends the virtual money shop and gives the shop menu back.
		SceneKit.Tap(gem.transform.FindChild("PanelUi/WinMiddle/ButtonX").gameObject);
		Assert.False(VirtualMoneyShopController.instance.IsUpdate);
		SceneKit.Tap(m_shop.m_mainButton[0]);
		Assert.Equal(2, SceneKit.Rows(HomeTabKit.ShopGrid(m_shop)).Count);
	}

	[Fact]
	public void VirtualMoney_AgeAndHoldingLimitsRefusePurchase()
	{
		OpenShop(1202, 120);
		AgeCertificationData age = GameManager.instance.AgeCertification;
		long now = AppUtil.ConvertSecondFromTicks(DateTime.Now.Ticks);
		// Certified 0-15 this month with 4,900 yen spent: 120 more passes the 5,000 cap, refused before the store.
		age.AgeRange = AppDefine.AGE_CERTIFICATION_RANGE_00_15;
		age.StartTime = now;
		age.UseRealMoney = 4900;
		UiVirtualMoneyShop gem = OpenGemShop();
		Assert.False(AgeWindow(gem).activeSelf);
		GoogleIAB.StandInPayNext(PRODUCT_ID + 1202);
		TapGemRow(gem, 0);
		Assert.Equal("c_0411", SmallWindowText());
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(0, m_me.VirtualMoney);
		Assert.Equal(4900, age.UseRealMoney);

		// Up to the cap itself the purchase goes to the store (and is bought, as the test paid for it).
		age.UseRealMoney = 4880;
		TapGemRow(gem, 0);
		Assert.Equal("1202 gems", SmallWindowText());
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(5000, age.UseRealMoney);

		// 16-19 has a 10,000 yen cap: past 5,000 the store is asked (unpaid now), past 10,000 refused.
		age.AgeRange = AppDefine.AGE_CERTIFICATION_RANGE_16_19;
		TapGemRow(gem, 0);
		Assert.Null(SmallWindowText());
		age.UseRealMoney = 9900;
		TapGemRow(gem, 0);
		Assert.Equal("c_0411", SmallWindowText());
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(1202, m_me.VirtualMoney);

		// Gems held may not pass VIRTUAL_MONEY_MAX_NUM: refused with its own notice.
		age.AgeRange = AppDefine.AGE_CERTIFICATION_RANGE_OVER_20;
		m_me.VirtualMoney = AppDefine.VIRTUAL_MONEY_MAX_NUM - 1000;
		TapGemRow(gem, 0);
		Assert.Equal("c_0412", SmallWindowText());
		SceneKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(AppDefine.VIRTUAL_MONEY_MAX_NUM - 1000, m_me.VirtualMoney);
		Assert.Equal(9900, age.UseRealMoney);
		VirtualMoneyUtil.Add(2000);
		Assert.Equal(AppDefine.VIRTUAL_MONEY_MAX_NUM, m_me.VirtualMoney);

		// A certification from an earlier month is void: the age range is asked again.
		SceneKit.Tap(gem.transform.FindChild("PanelUi/WinMiddle/ButtonX").gameObject);
		age.StartTime = AppUtil.ConvertSecondFromTicks(DateTime.Now.AddMonths(-1).Ticks);
		Assert.True(AgeWindow(OpenGemShop()).activeSelf);
		Assert.Equal(AppDefine.AGE_CERTIFICATION_RANGE_NONE, age.AgeRange);
	}
}
