using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class TitleTests : EngineTest
{
	GameObject BuildTitle()
	{
		SceneKit.CommonObjects();
		GameObject bg = SceneKit.Go(null, "UiTitle/PanelBg/BackGround", typeof(UISprite));
		GameObject root = bg.transform.root.gameObject;
		UiLogo logo = root.AddComponent<UiLogo>();
		logo.m_logoObj = SceneKit.Go(root, "Logo");
		UiTitle title = root.AddComponent<UiTitle>();
		title.m_uiBaseObj = SceneKit.Go(root, "Title");
		SceneKit.Emitter(title.m_uiBaseObj, "TiTle/EmitterTitle");
		SceneKit.Go(title.m_uiBaseObj, "Text", typeof(Animation));
		title.m_uiButtonObj = new[] { SceneKit.Button(title.m_uiBaseObj, "ButtonStart") };
		title.m_uiVersionObj = SceneKit.Go(title.m_uiBaseObj, "Version", typeof(UILabel));
		root.AddComponent<AssetBundleDownLoader>();
		root.AddComponent<TitleMain>();
		return root;
	}

	public override void Dispose()
	{
		NativeUtility.StandInSetIllegalAuthorityDevice(false);
		base.Dispose();
	}

	/// <summary>Runs to the title screen and taps start.</summary>
	static void TapStart()
	{
		Engine.Step();
		StepUntil(() => GameObject.Find("UiTitle/Title/Text") != null);
		SceneKit.Click(GameObject.Find("UiTitle/Title/ButtonStart"));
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
		SceneKit.Touch(Vector3.zero, Vector3.zero);
		Engine.Step();
		Assert.False(logo.activeSelf);
		Assert.True(title.activeSelf);
		TapStart();

		// First launch: the name entry dialog, typed on the keyboard, confirmed.
		StepUntil(() => SceneKit.DialogText("Entry/EntryTitTxt") == AppStringDefine.TEXT_NAME_ENTRY_TITLE);
		SceneKit.ClickDialog("EntrySpace");
		Engine.Step();
		SceneKit.Type("Runa");
		SceneKit.ClickDialog("ButtonC");
		StepUntil(() => SceneKit.DialogText("Txt") == string.Format(AppStringDefine.TEXT_NAME_ENTRY_CONFIRM, "Runa"));
		SceneKit.ClickDialog("ButtonR");
		Engine.Step();
		Assert.Equal("Runa", GameManager.instance.UserData.Name);

		// Device and network pass; the API key comes from the game server and is saved.
		StepUntil(() => GameManager.instance.SecretKey != string.Empty);
		string key = GameManager.instance.SecretKey;
		Assert.NotEqual(string.Empty, GameManager.instance.AnswerKey);

		// The game data download finds no asset bundle content: after its retries the program shows
		// its network error, and OK returns to the title to try again.
		StepUntil(() => SceneKit.DialogText("Txt") == AppStringDefine.TEXT_NETWORK_ERROR);
		Assert.All(Engine.Exceptions, e => Assert.StartsWith("WWW download had an error", e.Message));
		Engine.Exceptions.Clear();
		SceneKit.ClickDialog("ButtonC");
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
		StepUntil(() => SceneKit.DialogText("Txt") != null);
		Assert.Equal(i_text, SceneKit.DialogText("Txt"));
		Assert.Equal(string.Empty, GameManager.instance.SecretKey);
		SceneKit.ClickDialog("ButtonC");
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
		string sku = VirtualMoneyTests.PRODUCT_ID + 50;
		BootTests.Boot();
		BuildTitle();
		TxHome.NewGame(SceneKit.Dungeons(SceneKit.Dungeon(1, 1)));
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
		Assert.Equal((gems + 50).ToString(), SceneKit.StatusLabel("LabelGem"));

		// The settle saved the common record: the next launch loads the gems as Title does.
		Engine.Reset();
		BootTests.Boot();
		SceneKit.CommonObjects();
		TxHome.NewGame(SceneKit.Dungeons(SceneKit.Dungeon(1, 1)));
		SaveDataGameCommon common = SaveDataManager.instance.GameCommon;
		common.InitSaveData();
		Assert.True(common.Load());
		common.ReflectSaveDataToApp();
		Assert.Equal(gems + 50, GameManager.instance.UserData.VirtualMoney);
	}
}
