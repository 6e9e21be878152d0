using System;
using System.IO;
using StandIn.GameServer;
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
		GameObject panelUi = HomeTabKit.Go("PanelUi", gameObject);
		HomeTabKit.Go("BlackBack", panelUi);
		GameObject win = HomeTabKit.Go("WinMiddle", panelUi, typeof(BoxCollider));
		HomeTabKit.Button("ButtonX", win);
		HomeTabKit.List(win, "Scroll View");
		GameObject age = HomeTabKit.Go("WindowMiddle", HomeTabKit.Go("PanelWindow", gameObject));
		DialogWindow window = age.AddComponent<DialogWindow>();
		window.m_buttonObj = Array.ConvertAll(new[] { "Button15", "Button19", "Button20", "ButtonX" }, n => HomeTabKit.Button(n, age, "TxtL", "TxtR", "TxtC"));
		window.m_textObj = Array.ConvertAll(new[] { "AgeTxt15", "AgeTxt19", "AgeTxt20" }, n => HomeTabKit.Go(n, age, typeof(UILabel)));
		window.m_effectObj = new GameObject[0];
	}
}

public class VirtualMoneyTests : EngineTest
{
	// The code's product id form: the gem count follows the prefix (BillingStore.GetGemNumFromProductId).
	const string PRODUCT_ID = "jp.co.tordevex.magix.productid_";

	readonly GameServer m_server = new GameServer();
	readonly string m_resources = Path.Combine(Path.GetTempPath(), "game-test-res-" + Guid.NewGuid().ToString("N"));
	UserData m_me;
	UiShop m_shop;

	public VirtualMoneyTests()
	{
		// The Resources the program ships, and the UiGem screen prefab.
		string shipped = Path.Combine(AppContext.BaseDirectory, "Resources");
		foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
		{
			string copy = Path.Combine(m_resources, Path.GetRelativePath(shipped, file));
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			File.Copy(file, copy);
		}
		File.WriteAllText(Path.Combine(m_resources, "Prefabs", "UiGem.prefab"), "UiGemPrefabTree\nUiVirtualMoneyShop\n");
		Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", m_resources);
		m_server.Start();
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", m_server.BaseUrl);
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", null);
		Environment.SetEnvironmentVariable("UNITY_RESOURCES_PATH", null);
		m_server.Stop();
		try { Directory.Delete(m_resources, true); } catch (IOException) { }
		base.Dispose();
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
		HomeController ctrl;
		m_shop = HomeTabKit.Shop(out ctrl);
		HomeTabKit.OpenShop(m_shop, ctrl);
	}

	/// <summary>The shop's Gem button: the virtual money shop connects (server time, store list) and shows its list.</summary>
	UiVirtualMoneyShop OpenGemShop()
	{
		HomeTabKit.Tap(m_shop.m_mainButton[2]);
		UiVirtualMoneyShop gem = null;
		StepUntil(() => (gem = UnityEngine.Object.FindObjectOfType<UiVirtualMoneyShop>()) != null
			&& gem.transform.FindChild("PanelUi/WinMiddle/Scroll View/Grid").GetComponent<MenuListItem2>().ItemList.Count > 0);
		Engine.Run(3);
		return gem;
	}

	static GameObject AgeWindow(UiVirtualMoneyShop i_gem) { return i_gem.transform.FindChild("PanelWindow/WindowMiddle").gameObject; }

	static void TapGemRow(UiVirtualMoneyShop i_gem, int i_row)
	{
		HomeTabKit.Tap(HomeTabKit.Rows(i_gem.transform.FindChild("PanelUi/WinMiddle/Scroll View/Grid").gameObject)[i_row]);
		Engine.Run(10);
	}

	static string SmallWindowText()
	{
		GameObject small = GameObject.Find("CommonObject/UiCommon/PanelWindow").transform.FindChild("WindowSmall").gameObject;
		return small.activeSelf ? HomeTabKit.Label(small, "Txt") : null;
	}

	[Fact]
	public void VirtualMoney_BuysGemsThroughGoogleBillingOnlyWhenPaid()
	{
		string product = PRODUCT_ID + 1201;
		OpenShop(1201, 120);
		UiVirtualMoneyShop gem = OpenGemShop();
		// First visit of the month: the age range is asked first.
		Assert.True(AgeWindow(gem).activeSelf);
		HomeTabKit.Tap(AgeWindow(gem).transform.FindChild("Button15").gameObject);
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
		Assert.Equal(string.Format("{0:#,0}", 1201), HomeTabKit.StatusLabel("LabelGem"));
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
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
		HomeTabKit.Tap(web.transform.FindChild("ButtonX").gameObject);
		Assert.False(DialogWindowManager.instance.IsOpen());
		TapGemRow(gem, 2);
		Assert.EndsWith("/c_9903", web.GetComponentInChildren<WebViewLoader>().url);
		HomeTabKit.Tap(web.transform.FindChild("ButtonX").gameObject);

		// Its close button ends the virtual money shop and gives the shop menu back.
		HomeTabKit.Tap(gem.transform.FindChild("PanelUi/WinMiddle/ButtonX").gameObject);
		Assert.False(VirtualMoneyShopController.instance.IsUpdate);
		HomeTabKit.Tap(m_shop.m_mainButton[0]);
		Assert.Equal(2, HomeTabKit.Rows(HomeTabKit.ShopGrid(m_shop)).Count);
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
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(0, m_me.VirtualMoney);
		Assert.Equal(4900, age.UseRealMoney);

		// Up to the cap itself the purchase goes to the store (and is bought, as the test paid for it).
		age.UseRealMoney = 4880;
		TapGemRow(gem, 0);
		Assert.Equal("1202 gems", SmallWindowText());
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(5000, age.UseRealMoney);

		// 16-19 has a 10,000 yen cap: past 5,000 the store is asked (unpaid now), past 10,000 refused.
		age.AgeRange = AppDefine.AGE_CERTIFICATION_RANGE_16_19;
		TapGemRow(gem, 0);
		Assert.Null(SmallWindowText());
		age.UseRealMoney = 9900;
		TapGemRow(gem, 0);
		Assert.Equal("c_0411", SmallWindowText());
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(1202, m_me.VirtualMoney);

		// Gems held may not pass VIRTUAL_MONEY_MAX_NUM: refused with its own notice.
		age.AgeRange = AppDefine.AGE_CERTIFICATION_RANGE_OVER_20;
		m_me.VirtualMoney = AppDefine.VIRTUAL_MONEY_MAX_NUM - 1000;
		TapGemRow(gem, 0);
		Assert.Equal("c_0412", SmallWindowText());
		HomeTabKit.TapDialog(DialogWindowManager.eButton.C);
		Assert.Equal(AppDefine.VIRTUAL_MONEY_MAX_NUM - 1000, m_me.VirtualMoney);
		Assert.Equal(9900, age.UseRealMoney);
		VirtualMoneyUtil.Add(2000);
		Assert.Equal(AppDefine.VIRTUAL_MONEY_MAX_NUM, m_me.VirtualMoney);

		// A certification from an earlier month is void: the age range is asked again.
		HomeTabKit.Tap(gem.transform.FindChild("PanelUi/WinMiddle/ButtonX").gameObject);
		age.StartTime = AppUtil.ConvertSecondFromTicks(DateTime.Now.AddMonths(-1).Ticks);
		Assert.True(AgeWindow(OpenGemShop()).activeSelf);
		Assert.Equal(AppDefine.AGE_CERTIFICATION_RANGE_NONE, age.AgeRange);
	}
}
