using System.IO;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class TapjoyTests : EngineTest
{
	[Fact]
	public void Tapjoy_AdCurrencyIsAwardedSpentAndCollectedAndTheOfferWallEnds()
	{
		HomeTabKit.NewGame(0);
		HomeTabKit.Common();
		Engine.Step();
		TapjoyManager tm = TapjoyManager.instance;
		tm.RequestConnect();
		Assert.True(tm.IsConnect && tm.IsEndRequest() && !tm.IsError);
		// The ad currency balance lives with the service (kept across runs): work from what it holds now.
		tm.RequestUpdatePoint();
		int start = tm.TotalPoint;

		tm.RequestAwardPoint(50);
		Assert.True(tm.IsEndRequest() && !tm.IsError);
		Assert.Equal(start + 50, tm.TotalPoint);

		// Spending more than the balance is refused and leaves it as it was.
		tm.RequestSpendPoint(start + 51);
		Assert.True(tm.IsEndRequest() && tm.IsError);
		tm.RequestUpdatePoint();
		Assert.Equal(start + 50, tm.TotalPoint);
		tm.RequestSpendPoint(20);
		Assert.False(tm.IsError);
		tm.RequestUpdatePoint();
		Assert.Equal(start + 30, tm.TotalPoint);

		// The Home scene's collection (HomeController.ConnectTapjoy): fetch the balance, spend it all, and keep it
		// as the game's reward points, stepping the controller once a frame as the Home scene does.
		TapjoyController ctrl = new TapjoyController();
		ctrl.RequestUpdatePoint(0);
		for (int i = 0; ctrl.IsUpdate; i++)
		{
			Assert.True(i < 10, "collection not finished");
			Engine.Step();
			ctrl.UpdateTapjoy();
		}
		Assert.False(ctrl.IsError);
		Assert.Equal(start + 30, GameManager.instance.TjRewardPoint);
		Assert.Equal(start + 30, ctrl.TotalPoint);
		tm.RequestUpdatePoint();
		Assert.Equal(0, tm.TotalPoint);

		// The shop's offer wall: the placement runs behind the connecting window and, with no content to show,
		// ends after the window's minimum time without an error.
		GameObject loading = GameObject.Find("CommonObject/UiCommon/PanelLoading").transform.FindChild("WindowLoading").gameObject;
		ctrl.RequestShowOffers(0);
		Assert.True(ctrl.IsUpdatePlacement);
		Assert.True(loading.activeSelf);
		StepUntil(() => { ctrl.UpdateTapjoy(); return !ctrl.IsUpdatePlacement; }, 120);
		ctrl.UpdateTapjoy();
		Assert.False(ctrl.IsUpdate || ctrl.IsExistContents || ctrl.IsErrorPlacement);
		Assert.False(loading.activeSelf);
	}

	[Fact]
	public void Tapjoy_HomeCreditsAdPointsAsGemsWithANotice()
	{
		StartServer();
		BootTests.Boot();
		SceneKit.CommonObjects();
		File.WriteAllText(Path.Combine(OwnResources(), "Prefabs", "PanelWindowS.prefab"), "PanelWindowSPrefabTree\nUIPanel\n");
		TxHome.NewGame(SceneKit.Dungeons(SceneKit.Dungeon(1, 1)));
		// 35 points earned on the ad service, on top of what it holds now (kept across runs).
		TapjoyManager tm = TapjoyManager.instance;
		tm.RequestConnect();
		tm.RequestUpdatePoint();
		int start = tm.TotalPoint, gems = GameManager.instance.UserData.VirtualMoney + start + 35;
		tm.RequestAwardPoint(35);

		// Home fetches them, spends them on the service and credits them as gems, then shows the count in a notice over the tab.
		TxHome.Open();
		GameObject notice = null;
		StepUntil(() => (notice = GameObject.Find("UiCommon/PanelWindowS(Clone)/WindowSmall")) != null, 300);
		Assert.Equal((start + 35) + " ad points", SceneKit.Label(notice, "Txt"));
		Assert.Equal(gems, GameManager.instance.UserData.VirtualMoney);
		Assert.Equal(gems.ToString("#,0"), SceneKit.StatusLabel("LabelGem"));
		Assert.False(TxHome.TabButton(0).GetComponent<UIButton>().enabled);
		tm.RequestUpdatePoint();
		Assert.Equal(0, tm.TotalPoint);

		// Its OK closes it; the tab takes taps again (a dungeon pick asks first).
		SceneKit.Tap(notice.transform.FindChild("Button/ButtonC").gameObject);
		Assert.Null(GameObject.Find("PanelWindowS(Clone)"));
		SceneKit.Tap(GameObject.Find("UiHome/DungeonSelect/Panel/Scroll View/Grid/Row_0"));
		Assert.Equal("dungeon1 5F?", SceneKit.DialogText("Txt"));
		tm.RequestAwardPoint(start);
	}
}
