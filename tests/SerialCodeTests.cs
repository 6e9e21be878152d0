using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class SerialCodeTests : EngineTest
{
	const string ENTRY = "WindowMiddle/Entry/EntrySpace";
	readonly StandIn.GameServer.GameServer m_server = new StandIn.GameServer.GameServer();

	public SerialCodeTests()
	{
		m_server.Start();
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", m_server.BaseUrl);
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", null);
		m_server.Stop();
		base.Dispose();
	}

	/// <summary>The Home tab with its gift-code button shown (server time inside the c_9800..c_9801 period).</summary>
	static void OpenHomeTab()
	{
		SystemKit.Texts("h_0000", "Home", "h_0001", "Dungeon", "h_0002", "Monster", "h_0003", "Item", "h_0004", "Other",
			"c_9800", "2000/1/1", "c_9801", "2099/12/31", "h_0030", "Gift code", "h_0031", "16 letters",
			"h_0034", "{0} x{1}", "h_0035", "Already received", "h_0032", "Used", "h_0033", "Wrong code", "c_1606", "No reply");
		SystemKit.GameData();
		ItemData items = new ItemData();
		items.list.Add(new ItemData.Param { m_id = 101, m_name = "Potion", m_categoryId = 2,
			m_materialData = new[] { new ItemData.Material(), new ItemData.Material(), new ItemData.Material() } });
		ItemDataManager.instance.SetItemData(items);
		SerialCodeData codes = new SerialCodeData();
		for (int id = 1; id <= 3; id++) codes.list.Add(new SerialCodeData.Param { m_id = id, m_presentItemId = 101, m_presentItemNum = id + 1 });
		SerialCodeDataManager.instance.SetSerialCodeData(codes);
		SystemKit.Common();

		GameObject homeMain = SystemKit.Home();
		GameObject root = SystemKit.Go("Bar", SystemKit.Find("UiHome"), typeof(UIWidget), typeof(FadeAnim), typeof(Animation));
		GameObject panel = SystemKit.Go("Panel", root);
		SystemKit.Go("BackGround", panel);
		SystemKit.Go("Index", panel);
		GameObject[] buttons = { SystemKit.Button("Button01", panel), SystemKit.Button("Button02", panel), SystemKit.Button("Button03", panel) };
		SystemKit.Go("RedMark", buttons[0]);
		SystemKit.Go("daughter", panel, typeof(UIWidget), typeof(FadeAnim));
		SystemKit.Go("Grid", SystemKit.Go("Scroll View", SystemKit.Go("WinMiddle", SystemKit.Go("Quest", panel))), typeof(MenuListItem2));
		UiHome ui = SystemKit.Go("Home", homeMain, typeof(HomeMain), typeof(UiHome)).GetComponent<UiHome>();
		ui.m_root = root;
		ui.m_mainButton = buttons;
		HomeController ctrl = UnityEngine.Object.FindObjectOfType<HomeController>();
		ctrl.IsGetTimeFirst = true;				// the server time HomeController fetched
		ctrl.NowTime = DateTime.Now;
		SystemKit.Activate<HomeMain>(homeMain);
		Engine.Run(80);							// the daughter fades in before the buttons answer
	}

	// Types a code into the open entry dialog (none: leaves it as it is), sends it and waits for the answer dialog.
	static string Send(string i_code)
	{
		if (i_code != null)
		{
			SystemKit.Tap(SystemKit.Find(ENTRY));
			SystemKit.Type(i_code);
		}
		SystemKit.Tap(SystemKit.Find("WindowMiddle/ButtonC"));
		StepUntil(() => SystemKit.Find("WindowSmall") != null);
		return SystemKit.Label("WindowSmall/Txt");
	}

	// Asks the server about a code as SerialCodeManager does, without using it up.
	static string Check(string i_code)
	{
		SerialCodeManager manager = SerialCodeManager.instance;
		manager.Initialize();
		manager.Request(i_code, false);
		StepUntil(() => manager.IsDone());
		return manager.GetResponseData();
	}

	static int Potions()
	{
		UserData.ItemInfo info = GameManager.instance.UserData.GetItemInfo(GameManager.instance.UserData.ItemList, 101);
		return info == null ? 0 : info.HaveNum;
	}

	[Fact]
	public void SerialCode_EntersCodeChecksItWithTheServerAndGivesTheReward()
	{
		OpenHomeTab();
		Assert.NotNull(SystemKit.Find("UiHome/Bar/Panel/Button03"));		// shown inside the gift-code period
		SystemKit.Tap(SystemKit.Find("UiHome/Bar/Panel/Button03"));
		Assert.Equal("Gift code", SystemKit.Label("WindowMiddle/Entry/EntryTitTxt"));

		Assert.Equal("Potion x2", Send("TESTCODE00000001"));
		Assert.Equal(2, Potions());
		Assert.Equal(AppDefine.SERIAL_CODE_STATE_REWARD_RECIEVED, GameManager.instance.GetSerialCodeStateData(1).State);
		StepUntil(() => SerialCodeManager.instance.IsDone());		// the reward's own request uses the code up
		Assert.Equal(StandIn.GameServer.GameServer.ERR_USED, Check("TESTCODE00000001"));

		// OK returns to the entry with the code; its close button returns to the Home buttons.
		SystemKit.Tap(SystemKit.Find("WindowSmall/ButtonC"));
		Assert.Equal("TESTCODE00000001", SystemKit.Label(ENTRY + "/EntryTxt"));
		SystemKit.Tap(SystemKit.Find("WindowMiddle/ButtonX"));
		Assert.Null(SystemKit.Find("WindowMiddle"));
		SystemKit.Tap(SystemKit.Find("UiHome/Bar/Panel/Button03"));
		Assert.NotNull(SystemKit.Find(ENTRY));
	}

	[Fact]
	public void SerialCode_ShowsEachRefusalAndGivesARewardOnlyOnce()
	{
		OpenHomeTab();
		SystemKit.Tap(SystemKit.Find("UiHome/Bar/Panel/Button03"));

		// An empty entry is a wrong code without asking the server.
		Assert.Equal("Wrong code", Send(null));
		SystemKit.Tap(SystemKit.Find("WindowSmall/ButtonC"));
		// A code the server does not know.
		Assert.Equal("Wrong code", Send("TESTCODE00000009"));
		SystemKit.TapOutside();										// a touch off the dialog also returns to the entry
		Assert.Equal("TESTCODE00000009", SystemKit.Label(ENTRY + "/EntryTxt"));

		// A code used up on the server.
		Assert.Equal("Potion x3", Send("TESTCODE00000002"));
		StepUntil(() => SerialCodeManager.instance.IsDone());
		SystemKit.Tap(SystemKit.Find("WindowSmall/ButtonC"));
		Assert.Equal("Used", Send(null));
		SystemKit.Tap(SystemKit.Find("WindowSmall/ButtonC"));

		// A code the server still accepts but whose reward this save already received.
		GameManager.instance.RegistSerialCodeState(3);
		GameManager.instance.GetSerialCodeStateData(3).State = AppDefine.SERIAL_CODE_STATE_REWARD_RECIEVED;
		Assert.Equal("Already received", Send("TESTCODE00000003"));
		Assert.Equal(3, Potions());
		Assert.Equal("3", Check("TESTCODE00000003"));				// not used up
		SystemKit.Tap(SystemKit.Find("WindowSmall/ButtonC"));

		// No answer from the server (five tries) is shown as a failed exchange.
		m_server.Stop();
		Assert.Equal("No reply", Send("TESTCODE00000001"));
		Assert.Equal(3, Potions());
	}
}
