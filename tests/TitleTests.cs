using System;
using System.Collections.Generic;
using StandIn.GameServer;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Builds the UI objects the Title and Home scenes hold (the scenes are not written), with the names and
/// fields the code looks up, and clicks them as a player does.
/// </summary>
internal static class TxUi
{
	/// <summary>The object at path under parent (a new root when parent is null), missing parts made, with the given components.</summary>
	internal static GameObject Go(GameObject parent, string path, params Type[] types)
	{
		Transform t = parent == null ? null : parent.transform;
		foreach (string part in path.Split('/'))
		{
			Transform next = t == null ? null : t.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				if (t != null) next.parent = t;
			}
			t = next;
		}
		foreach (Type type in types) t.gameObject.AddComponent(type);
		return t.gameObject;
	}

	/// <summary>A button as the scenes hold it: UIButton, collider, CommonButton, a label per name.</summary>
	internal static GameObject Button(GameObject parent, string path, params string[] labels)
	{
		GameObject go = Go(parent, path, typeof(UIButton), typeof(BoxCollider), typeof(CommonButton));
		foreach (string label in labels) Go(go, label, typeof(UILabel));
		return go;
	}

	internal static T Window<T>(GameObject parent, string path, string[] buttons, string[] texts) where T : DialogWindow
	{
		GameObject go = Go(parent, path);
		List<GameObject> b = new List<GameObject>(), l = new List<GameObject>();
		foreach (string name in buttons) b.Add(Button(go, "Button/" + name, "TxtC", "TxtL", "TxtR", "TxtQuestR", "TxtQuestL"));
		foreach (string name in texts) l.Add(Go(go, name, typeof(UILabel)));
		T w = go.AddComponent<T>();
		w.m_buttonObj = b.ToArray();
		w.m_textObj = l.ToArray();
		w.m_effectObj = new[] { Go(go, "Effect", typeof(EffectEmitterController2D)) };
		w.m_effectObj[0].GetComponent<EffectEmitterController2D>().m_emitter = new EffectEmitter2D[0];
		return w;
	}

	/// <summary>CommonObject: the dialog and wait windows; the touch checker (touches landing on nothing) and the touch input.</summary>
	internal static void Common()
	{
		GameObject common = Go(null, "CommonObject");
		GameObject win = Go(common, "UiCommon/PanelWindow");
		DialogWindow s = Window<DialogWindow>(win, "WindowSmall", new[] { "ButtonL", "ButtonR", "ButtonX", "ButtonC", "ButtonBuy" }, new[] { "Txt" });
		Go(s.gameObject, "Black");
		Go(s.gameObject, "Button/TxtApple", typeof(UILabel));
		DialogWindow l = Window<DialogWindow>(win, "WindowLarge", new[] { "ButtonL", "ButtonR", "ButtonX", "ButtonC" }, new[] { "Txt", "TitTxt", "TxtEat" });
		foreach (string name in new[] { "Monster", "MonsterGraphic", "TitLine", "Icon" }) Go(l.gameObject, name);
		DialogWindow m = Window<DialogWindow>(win, "WindowMiddle", new[] { "ButtonL", "ButtonR", "ButtonX", "ButtonC" },
			new[] { "EntryTitTxt", "EntryDetailTxt", "QuestTxtItem", "QuestTitTxt", "QuestTxt", "QuestTxtNo" });
		Go(m.gameObject, "Button/TxtApple", typeof(UILabel));
		foreach (string name in new[] { "Quest", "Continue" }) Go(m.gameObject, name);
		Go(m.gameObject, "Shop/Slider", typeof(UISlider));
		GameObject entry = Button(Go(m.gameObject, "Entry"), "EntrySpace", "EntryTxt");
		m.m_buttonObj = new List<GameObject>(m.m_buttonObj) { entry }.ToArray();
		GameObject web = Go(win, "WindowWebView");
		Go(web, "WebViewArea");
		GameObject close = Button(web, "ButtonX");
		DialogWindowWebView wv = web.AddComponent<DialogWindowWebView>();
		wv.m_buttonObj = new[] { close };
		wv.m_textObj = wv.m_spriteObj = new GameObject[0];
		Window<DialogWindow>(common, "UiCommon/PanelLoading/WindowLoading", new string[0], new[] { "Txt", "ExpTxt" });
		common.AddComponent<DialogWindowManager>();
		common.AddComponent<WaitDialogWindow>();
		Go(null, "UiTouchChecker", typeof(UiTouchChecker));
		Go(null, "InputManager", typeof(ga.InputManager));
	}

	/// <summary>The common status bar (name, money, gems, HP, runes, time) with its gauges and alerts.</summary>
	internal static UiStatusBar StatusBar()
	{
		GameObject go = Go(null, "UiStatusBar");
		go.SetActive(false);
		GameObject bar = Go(go, "StatusBar");
		foreach (string name in new[] { "LabelName", "LabelHP", "LabelMoney", "LabelRune00", "LabelRune01", "LabelRune02", "LabelRune03", "LabelRune04", "LabelTime", "InfinityTime", "LabelGem" })
			Go(bar, name, typeof(UILabel));
		Go(bar, "HpAlert", typeof(Animation));
		Go(bar, "TimeAlert/TimeRed", typeof(UISprite), typeof(BlinkAnim)).GetComponent<BlinkAnim>().m_data = new[] { new BlinkAnim.Data() };
		Go(bar, "TimeColor", typeof(UISprite), typeof(UiHpGauge));
		go.AddComponent<UISprite>();
		go.AddComponent<UiHpGauge>();
		UiStatusBar status = go.AddComponent<UiStatusBar>();
		status.m_statusBarObj = bar;
		go.SetActive(true);
		return status;
	}

	/// <summary>A touch on the object (wired as the scene wires each button, list row copies too).</summary>
	internal static void Click(GameObject go)
	{
		if (go.GetComponent<CommonButton>() != null) EventDelegate.Set(go.GetComponent<UIButton>().onClick, go.GetComponent<CommonButton>().Click);
		UICamera.Click(go, 0);
	}

	/// <summary>Clicks the named button of the open dialog window.</summary>
	internal static void ClickDialog(string button)
	{
		foreach (string w in new[] { "WindowSmall", "WindowLarge", "WindowMiddle" })
		{
			GameObject go = GameObject.Find("CommonObject/UiCommon/PanelWindow/" + w);
			if (go == null) continue;
			foreach (CommonButton b in go.GetComponentsInChildren<CommonButton>())
				if (b.name == button) { Click(b.gameObject); return; }
		}
		Assert.Fail("no open dialog with " + button);
	}

	/// <summary>The text of the open dialog's label, or null when no dialog window shows it.</summary>
	internal static string DialogText(string label)
	{
		foreach (string w in new[] { "WindowSmall", "WindowLarge", "WindowMiddle" })
		{
			GameObject go = GameObject.Find("CommonObject/UiCommon/PanelWindow/" + w + "/" + label);
			if (go != null) return go.GetComponent<UILabel>().text;
		}
		return null;
	}

	/// <summary>Text table rows (string id, text) handed to the text manager as Title does.</summary>
	internal static void Texts(params string[] idText)
	{
		TextData data = new TextData();
		for (int i = 0; i + 1 < idText.Length; i += 2)
			data.list.Add(new TextData.Param { m_id = i / 2 + 1, m_stringId = idText[i], m_text = idText[i + 1] });
		TextDataManager.instance.SetTextData(data);
	}
}

public class TitleTests : EngineTest
{
	GameServer m_server;

	GameObject BuildTitle()
	{
		TxUi.Common();
		GameObject bg = TxUi.Go(null, "UiTitle/PanelBg/BackGround", typeof(UISprite));
		GameObject root = bg.transform.root.gameObject;
		UiLogo logo = root.AddComponent<UiLogo>();
		logo.m_logoObj = TxUi.Go(root, "Logo");
		UiTitle title = root.AddComponent<UiTitle>();
		title.m_uiBaseObj = TxUi.Go(root, "Title");
		TxUi.Go(title.m_uiBaseObj, "TiTle/EmitterTitle", typeof(EffectEmitterController2D)).GetComponent<EffectEmitterController2D>().m_emitter = new EffectEmitter2D[0];
		TxUi.Go(title.m_uiBaseObj, "Text", typeof(Animation));
		title.m_uiButtonObj = new[] { TxUi.Button(title.m_uiBaseObj, "ButtonStart") };
		title.m_uiVersionObj = TxUi.Go(title.m_uiBaseObj, "Version", typeof(UILabel));
		root.AddComponent<AssetBundleDownLoader>();
		root.AddComponent<TitleMain>();
		return root;
	}

	/// <summary>Points WWW at a game-server stand-in, or at the closed port of a stopped one.</summary>
	void StartServer(bool i_running)
	{
		if (m_server != null) m_server.Stop();
		m_server = new GameServer();
		m_server.Start();
		string url = m_server.BaseUrl;
		if (!i_running) m_server.Stop();
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", url);
	}

	public override void Dispose()
	{
		Environment.SetEnvironmentVariable("UNITY_WWW_REDIRECT", null);
		NativeUtility.StandInSetIllegalAuthorityDevice(false);
		if (m_server != null) m_server.Stop();
		base.Dispose();
	}

	/// <summary>Runs to the title screen and taps start.</summary>
	static void TapStart()
	{
		Engine.Step();
		StepUntil(() => GameObject.Find("UiTitle/Title/Text") != null);
		TxUi.Click(GameObject.Find("UiTitle/Title/ButtonStart"));
	}

	[Fact]
	public void Title_StartsGameThroughNameEntryAndServerChecks()
	{
		StartServer(true);
		BootTests.Boot();
		GameObject root = BuildTitle();
		GameObject logo = root.GetComponent<UiLogo>().m_logoObj, title = root.GetComponent<UiTitle>().m_uiBaseObj;

		// The first title of a run shows the logo; a tap skips it to the title.
		Engine.Run(3);
		Assert.True(logo.activeSelf);
		Assert.False(title.activeSelf);
		Input.SetMouseButton(0, true, Vector3.zero);
		Engine.Step();
		Input.SetMouseButton(0, false, Vector3.zero);
		Engine.Run(2);
		Assert.False(logo.activeSelf);
		Assert.True(title.activeSelf);
		TapStart();

		// First launch: the name entry dialog, typed on the keyboard, confirmed.
		StepUntil(() => TxUi.DialogText("EntryTitTxt") == AppStringDefine.TEXT_NAME_ENTRY_TITLE);
		TxUi.ClickDialog("EntrySpace");
		Engine.Step();
		TouchScreenKeyboard.lastOpened.text = "Runa";
		TouchScreenKeyboard.lastOpened.done = true;
		Engine.Run(2);
		TxUi.ClickDialog("ButtonC");
		StepUntil(() => TxUi.DialogText("Txt") == string.Format(AppStringDefine.TEXT_NAME_ENTRY_CONFIRM, "Runa"));
		TxUi.ClickDialog("ButtonR");
		Engine.Step();
		Assert.Equal("Runa", GameManager.instance.UserData.Name);

		// Device and network pass; the API key comes from the game server and is saved.
		StepUntil(() => GameManager.instance.SecretKey != string.Empty);
		string key = GameManager.instance.SecretKey;
		Assert.NotEqual(string.Empty, GameManager.instance.AnswerKey);

		// The game data download finds no asset bundle content: after its retries the program shows
		// its network error, and OK returns to the title to try again.
		StepUntil(() => TxUi.DialogText("Txt") == AppStringDefine.TEXT_NETWORK_ERROR);
		Assert.All(Engine.Exceptions, e => Assert.StartsWith("WWW download had an error", e.Message));
		Engine.Exceptions.Clear();
		TxUi.ClickDialog("ButtonC");
		StepUntil(() => title.activeSelf && FadePanel.instance.IsEndFade());
		Assert.False(DialogWindowManager.instance.IsOpen());

		// The keys were written to the system save: the next launch has them.
		Engine.Reset();
		BootTests.Boot();
		Assert.Equal(key, GameManager.instance.SecretKey);
		Assert.Equal("Runa", GameManager.instance.UserData.Name);
	}

	/// <summary>A returning player (no name entry) taps start; the checks end in an error dialog, whose OK goes back to the title.</summary>
	void RefusedWith(string i_text)
	{
		BootTests.Boot();
		GameManager.instance.IsInitialStartupGame = false;
		GameObject title = BuildTitle().GetComponent<UiTitle>().m_uiBaseObj;
		TapStart();
		StepUntil(() => TxUi.DialogText("Txt") != null);
		Assert.Equal(i_text, TxUi.DialogText("Txt"));
		Assert.Equal(string.Empty, GameManager.instance.SecretKey);
		TxUi.ClickDialog("ButtonC");
		StepUntil(() => title.activeSelf && FadePanel.instance.IsEndFade());
		Assert.False(DialogWindowManager.instance.IsOpen());
	}

	[Fact]
	public void Title_RefusesIllegalDeviceAndUnreachableServer()
	{
		// The device check comes first: an illegal device is refused before any server request.
		StartServer(true);
		NativeUtility.StandInSetIllegalAuthorityDevice(true);
		RefusedWith(AppStringDefine.TEXT_ILLEGAL_AUTORITY_DEVICE);

		// A legal device with no server: the API key request fails into the network error.
		Engine.Reset();
		NativeUtility.StandInSetIllegalAuthorityDevice(false);
		StartServer(false);
		RefusedWith(AppStringDefine.TEXT_NETWORK_ERROR);
	}

	[Fact]
	public void Title_SettlesUnconsumedVirtualMoney()
	{
		const string sku = "jp.co.tordevex.magix.productid_50";
		BootTests.Boot();
		UiStatusBar status = TxUi.StatusBar();
		BuildTitle();
		BillingStoreData store = new BillingStoreData();
		store.list.Add(new BillingStoreData.Param { m_id = 1, m_code = sku });
		BillingStoreDataManager.instance.SetData(store);
		// A purchase paid in an earlier session whose consume never happened (the app was closed).
		GoogleIAB.init("key");
		GoogleIAB.StandInPayNext(sku);
		GoogleIAB.purchaseProduct(sku);
		Engine.Run(2);
		int gems = GameManager.instance.UserData.VirtualMoney;

		// As Title's CHECK_UNCONSUMED_VM and CONSUME_VM states run it: the purchase is consumed and its
		// gems credited once; a second check finds nothing left.
		VirtualMoneyShopController vm = VirtualMoneyShopController.instance;
		for (int i = 0; i < 2; i++)
		{
			vm.StartCheckUnConsumedItem("UiTitle");
			StepUntil(() => !vm.IsUpdate);
			Assert.Equal(gems + 50, GameManager.instance.UserData.VirtualMoney);
		}
		Assert.Equal((gems + 50).ToString(), status.m_statusBarObj.transform.Find("LabelGem").GetComponent<UILabel>().text);
	}
}
