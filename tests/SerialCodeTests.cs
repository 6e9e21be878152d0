using System;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class SerialCodeTests : EngineTest
{
	const string ENTRY = "WindowMiddle/Entry/EntrySpace";
	readonly StandIn.GameServer.GameServer m_server;

	public SerialCodeTests()
	{
		m_server = StartServer();
	}

	/// <summary>The Home tab with its gift-code button shown (server time inside the c_9800..c_9801 period).</summary>
	static void OpenHomeTab()
	{
		SceneKit.Texts("h_0000", "Home", "h_0001", "Dungeon", "h_0002", "Monster", "h_0003", "Item", "h_0004", "Other",
			"c_9800", "2000/1/1", "c_9801", "2099/12/31", "h_0030", "Gift code", "h_0031", "16 letters",
			"h_0034", "{0} x{1}", "h_0035", "Already received", "h_0032", "Used", "h_0033", "Wrong code", "c_1606", "No reply");
		SystemKit.GameData();
		ItemData items = new ItemData();
		items.list.Add(SceneKit.Item(101, 2, 0, "Potion"));
		ItemDataManager.instance.SetItemData(items);
		SerialCodeData codes = new SerialCodeData();
		for (int id = 1; id <= 3; id++) codes.list.Add(new SerialCodeData.Param { m_id = id, m_presentItemId = 101, m_presentItemNum = id + 1 });
		SerialCodeDataManager.instance.SetSerialCodeData(codes);
		SceneKit.CommonObjects();

		SceneKit.HomeMain();
		HomeController ctrl = UnityEngine.Object.FindObjectOfType<HomeController>();
		ctrl.IsGetTimeFirst = true;				// the server time HomeController fetched
		ctrl.NowTime = DateTime.Now;
		SceneKit.OpenTab(SceneKit.HomeTab);
		Engine.Run(80);							// the daughter fades in before the buttons answer
	}

	// Types a code into the open entry dialog (none: leaves it as it is), sends it and waits for the answer dialog.
	static string Send(string i_code)
	{
		if (i_code != null)
		{
			SceneKit.Tap(GameObject.Find(ENTRY));
			SceneKit.Type(i_code);
		}
		SceneKit.Tap(SceneKit.DialogButton("WindowMiddle", "ButtonC"));
		StepUntil(() => GameObject.Find("WindowSmall") != null);
		return SceneKit.Label("WindowSmall/Txt");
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

	[Fact]
	public void SerialCode_EntersCodeChecksItWithTheServerAndGivesTheReward()
	{
		OpenHomeTab();
		Assert.NotNull(GameObject.Find("UiHome/Bar/Panel/Button03"));		// shown inside the gift-code period
		SceneKit.Tap(GameObject.Find("UiHome/Bar/Panel/Button03"));
		Assert.Equal("Gift code", SceneKit.Label("WindowMiddle/Entry/EntryTitTxt"));

		Assert.Equal("Potion x2", Send("TESTCODE00000001"));
		Assert.Equal(2, SceneKit.Have(101));
		Assert.Equal(AppDefine.SERIAL_CODE_STATE_REWARD_RECIEVED, GameManager.instance.GetSerialCodeStateData(1).State);
		StepUntil(() => SerialCodeManager.instance.IsDone());		// the reward's own request uses the code up
		Assert.Equal(StandIn.GameServer.GameServer.ERR_USED, Check("TESTCODE00000001"));

		// OK returns to the entry with the code; its close button returns to the Home buttons.
		SceneKit.Tap(SceneKit.DialogButton("WindowSmall", "ButtonC"));
		Assert.Equal("TESTCODE00000001", SceneKit.Label(ENTRY + "/EntryTxt"));
		SceneKit.Tap(SceneKit.DialogButton("WindowMiddle", "ButtonX"));
		Assert.Null(GameObject.Find("WindowMiddle"));
		SceneKit.Tap(GameObject.Find("UiHome/Bar/Panel/Button03"));
		Assert.NotNull(GameObject.Find(ENTRY));
	}

	[Fact]
	public void SerialCode_ShowsEachRefusalAndGivesARewardOnlyOnce()
	{
		OpenHomeTab();
		SceneKit.Tap(GameObject.Find("UiHome/Bar/Panel/Button03"));

		// An empty entry is a wrong code without asking the server.
		Assert.Equal("Wrong code", Send(null));
		SceneKit.Tap(SceneKit.DialogButton("WindowSmall", "ButtonC"));
		// A code the server does not know.
		Assert.Equal("Wrong code", Send("TESTCODE00000009"));
		SceneKit.TapOutside();										// a touch off the dialog also returns to the entry
		Assert.Equal("TESTCODE00000009", SceneKit.Label(ENTRY + "/EntryTxt"));

		// A code used up on the server.
		Assert.Equal("Potion x3", Send("TESTCODE00000002"));
		StepUntil(() => SerialCodeManager.instance.IsDone());
		SceneKit.Tap(SceneKit.DialogButton("WindowSmall", "ButtonC"));
		Assert.Equal("Used", Send(null));
		SceneKit.Tap(SceneKit.DialogButton("WindowSmall", "ButtonC"));

		// A code the server still accepts but whose reward this save already received.
		GameManager.instance.RegistSerialCodeState(3);
		GameManager.instance.GetSerialCodeStateData(3).State = AppDefine.SERIAL_CODE_STATE_REWARD_RECIEVED;
		Assert.Equal("Already received", Send("TESTCODE00000003"));
		Assert.Equal(3, SceneKit.Have(101));
		Assert.Equal("3", Check("TESTCODE00000003"));				// not used up
		SceneKit.Tap(SceneKit.DialogButton("WindowSmall", "ButtonC"));

		// A code the server accepts whose reward this version's table lacks: a failed exchange, nothing given or used up.
		SerialCodeData known = new SerialCodeData();
		known.list.Add(SerialCodeDataManager.instance.GetSerialCodeData(3));
		SerialCodeDataManager.instance.SetSerialCodeData(known);
		Assert.Equal("No reply", Send("TESTCODE00000001"));
		Assert.Equal(3, SceneKit.Have(101));
		Assert.Equal("1", Check("TESTCODE00000001"));
		SceneKit.Tap(SceneKit.DialogButton("WindowSmall", "ButtonC"));

		// No answer from the server (five tries) is shown as a failed exchange.
		m_server.Stop();
		Assert.Equal("No reply", Send("TESTCODE00000001"));
		Assert.Equal(3, SceneKit.Have(101));
	}
}
