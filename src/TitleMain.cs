/*
 * Runs the title screen as a per-frame state machine: _Update dispatches on m_state, and each
 * handler polls a fade, button, download or coroutine and sets the next state. The path runs from
 * the scene-load wait through the logo and title to a tap that fades out. A new player then does
 * name entry, followed by device, network and API key checks and an optional asset bundle
 * download. The AssetDataLoad coroutine then fills the data managers and save data, a virtual
 * money check follows, and a scene change leads to the dungeon or home. Failures open a dialog in
 * ERROR, and any button there returns to PRE_TITLE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TitleMain : BaseMonoBehaviour
{
	private enum eState
	{
		START_LOGO,
		LOGO,
		FADE_LOGO,
		PRE_TITLE,
		TITLE,
		TITLE_FADE_OUT,
		DATA_CHECK,
		NAME_ENTRY,
		GAME_START,
		CHANGE_SCENE,
		CHECK_API_KEY,
		CHECK_DL_ASSET_BUNDLE,
		DL_ASSET_BUNDLE,
		ASSET_DATA_LOAD,
		WAIT_ASSET_DATA_LOAD,
		WAIT_CHANGE_SCENE,
		WAIT_SCENE_LOAD,
		WAIT_START_FADE_IN,
		CHECK_UNCONSUMED_VM,
		CONSUME_VM,
		ERROR
	}

	/// <summary>
	/// Seconds the logo stays up before its fade-out starts; SetupTitleLogo copies it into
	/// m_waitTime.
	/// </summary>
	public static readonly float WAIT_TIME_LOGO = 3f;
	/// <summary>
	/// Starts in WAIT_SCENE_LOAD; _Start sets the same value again.
	/// </summary>
	private TitleMain.eState m_state = TitleMain.eState.WAIT_SCENE_LOAD;
	private float m_waitTime;
	private UiLogo m_uiLogo;
	private UiTitle m_uiTitle;
	/// <summary>
	/// Created only in DATA_CHECK for a first-time game, so it stays null for a returning player.
	/// </summary>
	private NameEntry m_nameEntry;
	private AssetBundleDownLoader m_downloader;
	/// <summary>
	/// Scene chosen in UpdateChangeScene and passed to SceneManager.
	/// </summary>
	private string m_nextSceneName = string.Empty;

	protected override void _Start()
	{
		// Stops any BGM left from the previous scene; PRE_TITLE requests the title track later.
		SoundUtil.StopBgm();
		this.m_state = TitleMain.eState.WAIT_SCENE_LOAD;
		Debug.Log("SceneName:" + Application.loadedLevelName);
	}

	protected override void _OnDestroy()
	{
	}

	protected override void _Update()
	{
		switch (this.m_state)
		{
		case TitleMain.eState.START_LOGO:
			this.UpdateStartLogo();
			break;
		case TitleMain.eState.LOGO:
			this.UpdateLogo();
			break;
		case TitleMain.eState.FADE_LOGO:
			this.UpdateFadeLogo();
			break;
		case TitleMain.eState.PRE_TITLE:
			this.UpdatePreTitle();
			break;
		case TitleMain.eState.TITLE:
			this.UpdateTitle();
			break;
		case TitleMain.eState.TITLE_FADE_OUT:
			this.UpdateTitleFadeOut();
			break;
		case TitleMain.eState.DATA_CHECK:
			this.UpdateDataCheck();
			break;
		case TitleMain.eState.NAME_ENTRY:
			this.UpdateNameEntry();
			break;
		case TitleMain.eState.GAME_START:
			this.UpdataGameStart();
			break;
		case TitleMain.eState.CHANGE_SCENE:
			this.UpdateChangeScene();
			break;
		case TitleMain.eState.CHECK_API_KEY:
			this.UpdateApiKey();
			break;
		case TitleMain.eState.CHECK_DL_ASSET_BUNDLE:
			this.UpdateCheckDLAssetBundle();
			break;
		case TitleMain.eState.DL_ASSET_BUNDLE:
			this.UpdateDLAssetBundle();
			break;
		case TitleMain.eState.ASSET_DATA_LOAD:
			this.UpdateAssetDataLoad();
			break;
		case TitleMain.eState.WAIT_ASSET_DATA_LOAD:
			this.UpdateWaitAssetDataLoad();
			break;
		case TitleMain.eState.WAIT_CHANGE_SCENE:
			this.UpdateWaitChangeScene();
			break;
		case TitleMain.eState.WAIT_SCENE_LOAD:
			this.UpdateWaitSceneLoad();
			break;
		case TitleMain.eState.WAIT_START_FADE_IN:
			this.UpdateWaitStartFadeIn();
			break;
		case TitleMain.eState.CHECK_UNCONSUMED_VM:
			this.UpdateCheckConsumedVm();
			break;
		case TitleMain.eState.CONSUME_VM:
			this.UpdateConsumeVm();
			break;
		case TitleMain.eState.ERROR:
			this.UpdateError();
			break;
		}
	}

	private void UpdateWaitSceneLoad()
	{
		// Polls each frame until SceneManager reports the level loaded; the UI components are
		// looked up only after that.
		if (!ga.SingletonMono<SceneManager>.instance.IsDoneLoadLevel())
		{
			return;
		}
		this.SetupTitleLogo();
		// The first title of a run shows the logo first; a later return to the title goes straight
		// to FADE_LOGO, and the title appears once the fade panel reports its fade as ended.
		this.m_state = ga.SingletonMono<GameManager>.instance.IsFirstTitle ? TitleMain.eState.WAIT_START_FADE_IN : TitleMain.eState.FADE_LOGO;
		ga.SingletonMono<GameManager>.instance.IsFirstTitle = false;
		ga.SingletonMono<WaitDialogWindow>.instance.StopLoading();
	}

	private void UpdateWaitStartFadeIn()
	{
		// Waits until no fade is running. SetupTitleLogo runs a second time here and resets
		// m_waitTime to WAIT_TIME_LOGO just before the logo appears.
		if (ga.SingletonMono<FadePanel>.instance.IsFade())
		{
			return;
		}
		this.SetupTitleLogo();
		// START_LOGO is only reached from here; it clears the fade alpha and shows the logo for its
		// timer.
		this.m_state = TitleMain.eState.START_LOGO;
	}

	private void UpdateStartLogo()
	{
		// Clears the fade overlay at once so the logo is seen without a fade-in.
		ga.SingletonMono<FadePanel>.instance.SetAlpha(0f);
		this.m_uiLogo.SetVisible(true);
		this.m_state = TitleMain.eState.LOGO;
	}

	private void UpdateLogo()
	{
		// Counts m_waitTime down by frame time; the fade-out begins on the first frame it reaches
		// zero or below.
		this.m_waitTime -= Time.deltaTime;
		if (this.m_waitTime <= 0f)
		{
			this.m_state = TitleMain.eState.FADE_LOGO;
			ga.SingletonMono<FadePanel>.instance.StartFadeOut(1f);
		}
		else if (ga.SingletonMono<ga.InputManager>.instance.inputData.isUp)
		{
			// Reached on a tap before the timer ends. The logo is swapped for the title with no
			// fade-out, and PRE_TITLE then waits on IsEndFade as usual.
			this.m_uiLogo.SetVisible(false);
			this.m_uiTitle.SetVisible(true);
			this.m_state = TitleMain.eState.PRE_TITLE;
		}
	}

	private void UpdateFadeLogo()
	{
		// Once the fade-out has ended, the logo is replaced by the title while the screen is
		// covered, and a 1-second fade-in starts.
		if (!ga.SingletonMono<FadePanel>.instance.IsEndFade())
		{
			return;
		}
		this.m_uiLogo.SetVisible(false);
		this.m_uiTitle.SetVisible(true);
		ga.SingletonMono<FadePanel>.instance.StartFadeIn(1f);
		this.m_state = TitleMain.eState.PRE_TITLE;
	}

	private void UpdatePreTitle()
	{
		// Waits for the fade-in before starting the effect, the tap-to-start animation and the
		// title BGM. SetupBackPreTitle also returns here, so these steps run again after an error
		// or a failed download.
		if (!ga.SingletonMono<FadePanel>.instance.IsEndFade())
		{
			return;
		}
		this.m_uiTitle.PlayEffect();
		this.m_uiTitle.PlayTapToStart();
		SoundUtil.RequestBgm("bgm_001");
		this.m_state = TitleMain.eState.TITLE;
	}

	private void UpdateTitle()
	{
		// IsClick gives the index of the first clicked title button, or -1. Only -1 matters here,
		// since any button starts the game.
		int clickedIndex = this.m_uiTitle.IsClick();
		if (clickedIndex == -1)
		{
			return;
		}
		this.m_state = TitleMain.eState.TITLE_FADE_OUT;
		// A new player keeps the title BGM through name entry; UpdateNameEntry stops it when the
		// entry ends.
		if (!ga.SingletonMono<GameManager>.instance.IsInitialStartupGame)
		{
			SoundUtil.StopBgm();
		}
		ga.SingletonMono<FadePanel>.instance.StartFadeOut(1f);
		SoundUtil.RequestSe("se_001", false);
		// Clears the click so IsClick does not report it again if the flow returns to PRE_TITLE
		// and TITLE.
		this.m_uiTitle.ResetButton();
	}

	private void UpdateTitleFadeOut()
	{
		// Uses IsFade rather than IsEndFade, so it moves on as soon as no fade is running.
		if (ga.SingletonMono<FadePanel>.instance.IsFade())
		{
			return;
		}
		this.m_state = TitleMain.eState.DATA_CHECK;
	}

	private void UpdateDataCheck()
	{
		// A returning player skips name entry. The title is hidden and the overlay cleared in both
		// branches.
		if (!ga.SingletonMono<GameManager>.instance.IsInitialStartupGame)
		{
			this.m_state = TitleMain.eState.GAME_START;
			this.m_uiTitle.SetVisible(false);
			ga.SingletonMono<FadePanel>.instance.SetAlpha(0f);
		}
		else
		{
			this.m_uiTitle.SetVisible(false);
			ga.SingletonMono<FadePanel>.instance.SetAlpha(0f);
			this.m_uiTitle.SetVisible(false);
			this.m_nameEntry = new NameEntry();
			// NameEntry is driven by UpdateNameEntry, which calls UpdateMain each frame until
			// IsEnd.
			this.m_nameEntry.StartEntry(true, false);
			this.m_state = TitleMain.eState.NAME_ENTRY;
		}
	}

	private void UpdateNameEntry()
	{
		this.m_nameEntry.UpdateMain();
		if (!this.m_nameEntry.IsEnd)
		{
			return;
		}
		SoundUtil.StopBgm();
		// Starts the fade-out that UpdataGameStart waits on.
		this.GameStartFadeOut();
		this.m_state = TitleMain.eState.GAME_START;
	}

	private void UpdataGameStart()
	{
		// Waits for the fade-out started by GameStartFadeOut on the name-entry path.
		if (ga.SingletonMono<FadePanel>.instance.IsFade())
		{
			return;
		}
		// Set only on the name-entry path; its dialog is closed before any of the checks below.
		if (this.m_nameEntry != null)
		{
			this.m_nameEntry.CloseDialogWindow();
		}
		// Checks run in order, and the first failure wins: device authority, then network, then
		// whether either API key is still empty. Only a device that passes all three with both
		// keys set goes straight to the asset bundle check.
		if (ga.SingletonMono<NativeUtilityManager>.instance.IsIllegalAuthorityDevice())
		{
			ga.SingletonMono<NativeUtilityManager>.instance.SetupDialogIllegalAutorityDevice();
			this.m_state = TitleMain.eState.ERROR;
		}
		else if (!ga.NetworkUtil.isConnected)
		{
			DialogWindowUtil.OpenErrorNotConnectedDeviceWindow();
			this.m_state = TitleMain.eState.ERROR;
		}
		else if (ga.SingletonMono<GameManager>.instance.SecretKey.Equals(string.Empty) || ga.SingletonMono<GameManager>.instance.AnswerKey.Equals(string.Empty))
		{
			ga.SingletonMono<WaitDialogWindow>.instance.StartConnecting();
			// The request runs as a coroutine on this object; UpdateApiKey polls the same KeyAPI
			// instance for isDone.
			base.StartCoroutine(ga.SingletonMono<ApiManager>.instance.GetApiKey.request());
			this.m_state = TitleMain.eState.CHECK_API_KEY;
		}
		else
		{
			this.m_state = TitleMain.eState.CHECK_DL_ASSET_BUNDLE;
		}
	}

	private void UpdateApiKey()
	{
		KeyAPI getApiKey = ga.SingletonMono<ApiManager>.instance.GetApiKey;
		if (!getApiKey.isDone)
		{
			return;
		}
		// A failed key request shows the same not-connected dialog as a missing network.
		if (getApiKey.isError)
		{
			ga.SingletonMono<WaitDialogWindow>.instance.StopConnecting();
			DialogWindowUtil.OpenErrorNotConnectedDeviceWindow();
			this.m_state = TitleMain.eState.ERROR;
		}
		else
		{
			GameManager gameManager = ga.SingletonMono<GameManager>.instance;
			gameManager.SecretKey = getApiKey.GetSecretKey;
			gameManager.AnswerKey = getApiKey.GetAnswerKey;
			SaveDataManager saveDataManager = ga.SingletonMono<SaveDataManager>.instance;
			saveDataManager.SystemData.ReflectAppToSaveData();
			saveDataManager.SystemData.Save(true);
			this.m_state = TitleMain.eState.CHECK_DL_ASSET_BUNDLE;
		}
	}

	private void UpdateCheckDLAssetBundle()
	{
		Debug.Log("UpdateCheckDLAssetBundle");
		string lastSceneName = ga.SingletonMono<GameManager>.instance.LastSceneName;
		string dungeonSceneName = SceneManager.SCENE_DUNGEON;
		Debug.Log("IsAppVersionUpdate:" + ga.SingletonMono<GameManager>.instance.IsAppVersionUpdate);
		Debug.Log("GameManager.instance.IsInitialStartupGame:" + ga.SingletonMono<GameManager>.instance.IsInitialStartupGame);
		Debug.Log("dungeonSceneName.Equals(sceneName.ToString()):" + dungeonSceneName.Equals(lastSceneName.ToString()));
		// Downloads when the app version changed, on first startup, or when the last scene was not
		// the dungeon. For example, LastSceneName equal to SCENE_DUNGEON with both flags false
		// takes the else branch and goes straight to ASSET_DATA_LOAD.
		if (ga.SingletonMono<GameManager>.instance.IsAppVersionUpdate || ga.SingletonMono<GameManager>.instance.IsInitialStartupGame || !dungeonSceneName.Equals(lastSceneName.ToString()))
		{
			ga.SingletonMono<FadePanel>.instance.SetAlpha(0f);
			// The overlay is cleared while downloading. Both paths set it back to 1 and start the
			// loading indicator before asset loading.
			this.m_downloader.DownloadAssetBundle(false);
			this.m_state = TitleMain.eState.DL_ASSET_BUNDLE;
		}
		else
		{
			ga.SingletonMono<FadePanel>.instance.SetAlpha(1f);
			ga.SingletonMono<WaitDialogWindow>.instance.StartLoading();
			this.m_state = TitleMain.eState.ASSET_DATA_LOAD;
		}
	}

	private void UpdateDLAssetBundle()
	{
		// Polls the downloader each frame. An error sends the flow back to the title through
		// SetupBackPreTitle rather than ERROR, and no dialog is opened here.
		if (this.m_downloader.IsDownload())
		{
			return;
		}
		if (this.m_downloader.IsError())
		{
			this.SetupBackPreTitle();
			return;
		}
		ga.SingletonMono<FadePanel>.instance.SetAlpha(1f);
		ga.SingletonMono<WaitDialogWindow>.instance.StartLoading();
		this.m_state = TitleMain.eState.ASSET_DATA_LOAD;
	}

	private void UpdateAssetDataLoad()
	{
		// Starts the coroutine and leaves this state in the same frame, so it is not started
		// twice; the coroutine itself moves to CHECK_UNCONSUMED_VM when done.
		base.StartCoroutine(this.AssetDataLoad());
		this.m_state = TitleMain.eState.WAIT_ASSET_DATA_LOAD;
	}

	/// <summary>
	/// Does nothing; only the end of AssetDataLoad moves the state on.
	/// </summary>
	private void UpdateWaitAssetDataLoad()
	{
	}

	private void UpdateChangeScene()
	{
		SaveGameDungeonData saveData = ga.SingletonMono<SaveDataManager>.instance.GameDungeon.SaveData;
		string lastSceneName = ga.SingletonMono<GameManager>.instance.LastSceneName;
		string dungeonSceneName = SceneManager.SCENE_DUNGEON;
		DungeonDataInfo dungeonDataInfo = ga.SingletonMono<GameManager>.instance.DungeonDataInfo;
		// Picks the next scene. First startup goes to the tutorial dungeon at floor 1, a resume
		// from the dungeon restores the saved dungeon id and floor, and anything else goes home.
		// lastSceneName is reused to hold the chosen scene.
		if (ga.SingletonMono<GameManager>.instance.IsInitialStartupGame || dungeonSceneName.Equals(lastSceneName.ToString()))
		{
			if (ga.SingletonMono<GameManager>.instance.IsInitialStartupGame)
			{
				dungeonDataInfo.DungeonId = AppDefine.DUNGEON_TUTORIAL_DUNGEON_ID;
				dungeonDataInfo.FloorNum = 1;
			}
			else
			{
				dungeonDataInfo.DungeonId = saveData.m_dungeonData.m_id;
				dungeonDataInfo.FloorNum = saveData.m_dungeonData.m_floorNum;
			}
			lastSceneName = SceneManager.SCENE_DUNGEON;
		}
		else
		{
			lastSceneName = SceneManager.SCENE_HOME;
		}
		this.m_nextSceneName = lastSceneName;
		Debug.Log("nextScene:" + this.m_nextSceneName);
		// Keeps the screen covered while the scene changes.
		ga.SingletonMono<FadePanel>.instance.SetAlpha(1f);
		ga.SingletonMono<SceneManager>.instance.ChangeScene(this.m_nextSceneName);
		this.m_state = TitleMain.eState.WAIT_CHANGE_SCENE;
	}

	/// <summary>
	/// Does nothing; no code in this class moves the state on after the scene change is requested.
	/// </summary>
	private void UpdateWaitChangeScene()
	{
	}

	private void UpdateCheckConsumedVm()
	{
		VirtualMoneyShopController shopController = ga.SingletonMono<VirtualMoneyShopController>.instance;
		string beforeSceneName = "UiTitle";
		// Passes the title's scene label to the shop controller, which UpdateConsumeVm then polls
		// through IsUpdate.
		shopController.StartCheckUnConsumedItem(beforeSceneName);
		this.m_state = TitleMain.eState.CONSUME_VM;
	}

	private void UpdateConsumeVm()
	{
		VirtualMoneyShopController shopController = ga.SingletonMono<VirtualMoneyShopController>.instance;
		if (shopController.IsUpdate)
		{
			return;
		}
		this.m_state = TitleMain.eState.CHANGE_SCENE;
	}

	private void UpdateError()
	{
		// Any button other than INVALID closes the dialog and returns to the title through
		// SetupBackPreTitle.
		DialogWindowManager.eButton clickedButton = DialogWindowUtil.ClickWindow();
		if (clickedButton != DialogWindowManager.eButton.INVALID)
		{
			this.SetupBackPreTitle();
		}
	}

	protected override void _FixedUpdate()
	{
	}

	protected override void _LateUpdate()
	{
	}

	private void GameStartFadeOut()
	{
		ga.SingletonMono<FadePanel>.instance.StartFadeOut(1f);
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Acts only during name entry: the keyboard is kept when the app pauses and restored when
		// it resumes.
		if (this.m_state == TitleMain.eState.NAME_ENTRY && this.m_nameEntry != null)
		{
			if (pauseStatus)
			{
				this.m_nameEntry.KeepKeyboard();
			}
			else
			{
				this.m_nameEntry.RestoreKeyboard();
			}
		}
	}

	private void SetupTitleLogo()
	{
		this.m_waitTime = TitleMain.WAIT_TIME_LOGO;
		// All three components come from this same GameObject, so UiLogo, UiTitle and
		// AssetBundleDownLoader must sit on it.
		this.m_uiLogo = base.gameObject.GetComponent<UiLogo>();
		this.m_uiLogo.SetVisible(false);
		this.m_uiTitle = base.gameObject.GetComponent<UiTitle>();
		this.m_uiTitle.SetVersion(AppDefine.APP_VERSION);
		this.m_uiTitle.SetVisible(false);
		this.m_downloader = base.gameObject.GetComponent<AssetBundleDownLoader>();
	}

	/// <summary>
	/// Shared return path for download failures and error dialogs. It clears the old button state
	/// and fades the title back in before PRE_TITLE.
	/// </summary>
	private void SetupBackPreTitle()
	{
		DialogWindowUtil.CloseWindow();
		this.m_uiTitle.ResetButton();
		this.m_uiTitle.SetVisible(true);
		ga.SingletonMono<FadePanel>.instance.StartFadeIn(1f);
		this.m_state = TitleMain.eState.PRE_TITLE;
	}

	private IEnumerator AssetDataLoad()
	{
		AssetDataManager assetDataMng = ga.SingletonMono<AssetDataManager>.instance;
		AssetBundleManager assetBundleMng = ga.SingletonMono<AssetBundleManager>.instance;
		// Unloads all assets first, then loads asset data ids 1 through listSize one at a time,
		// waiting on each before the next.
		assetBundleMng.UnloadForAssetAll();
		int listSize = assetDataMng.GetDataNum();
		int i = 0;
		// The do-while runs its body once before testing, so id 1 is loaded even if GetDataNum
		// returns 0; with 5 entries it loads ids 1 to 5.
		do
		{
			int assetDataId = i + 1;
			yield return base.StartCoroutine(ga.SingletonMono<AssetBundleManager>.instance.DownloadAndLoadAssetForAsset(assetDataId));
			i++;
		}
		while (i < listSize);
		// Each named asset is looked up by its id in the pool and handed to its manager; as yields
		// null when the pooled object is not of the expected type.
		UnityEngine.Object asset = null;
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("PurchaseCostData").m_id);
		ga.SingletonMono<PurchaseCostDataManager>.instance.SetPurchaseCostData(asset as PurchaseCostData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("SerialCodeData").m_id);
		ga.SingletonMono<SerialCodeDataManager>.instance.SetSerialCodeData(asset as SerialCodeData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("ListenData").m_id);
		ga.SingletonMono<ListenDataManager>.instance.SetListenData(asset as ListenData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("QuestData").m_id);
		ga.SingletonMono<QuestDataManager>.instance.SetQuestData(asset as QuestData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("ScenarioTextData").m_id);
		ga.SingletonMono<ScenarioDataManager>.instance.SetScenarioTextData(asset as TextData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("ScenarioData").m_id);
		ga.SingletonMono<ScenarioDataManager>.instance.SetScenarioData(asset as ScenarioData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("ItemData").m_id);
		ga.SingletonMono<ItemDataManager>.instance.SetItemData(asset as ItemData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("ShopData").m_id);
		ga.SingletonMono<ShopDataManager>.instance.SetShopData(asset as ShopData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("TextData").m_id);
		ga.SingletonMono<TextDataManager>.instance.SetTextData(asset as TextData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("PlayerBaseData").m_id);
		ga.SingletonMono<PlayerBaseDataManager>.instance.SetPlayerBaseData(asset as PlayerBaseData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("MonsterData").m_id);
		ga.SingletonMono<MonsterDataManager>.instance.SetMonsterData(asset as MonsterData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("MonsterActionData").m_id);
		ga.SingletonMono<MonsterDataManager>.instance.SetMonsterActionData(asset as MonsterActionData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("MonsterActionTableData").m_id);
		ga.SingletonMono<MonsterDataManager>.instance.SetMonsterActionTableData(asset as MonsterActionTableData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("MonsterWeakPointTableData").m_id);
		ga.SingletonMono<MonsterDataManager>.instance.SetMonsterWeakPointTableData(asset as MonsterWeakPointTableData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("MonsterDropItemTableData").m_id);
		ga.SingletonMono<MonsterDataManager>.instance.SetMonsterDropItemTableData(asset as MonsterDropItemTableData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("MonsterDisplayData").m_id);
		ga.SingletonMono<MonsterDataManager>.instance.SetMonsterDisplayData(asset as MonsterDisplayData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("MonsterStrengthCriteriaData").m_id);
		ga.SingletonMono<MonsterDataManager>.instance.SetMonsterStrengthCriteriaData(asset as MonsterStrengthCriteriaData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("DungeonData").m_id);
		ga.SingletonMono<DungeonDataManager>.instance.SetDungeonData(asset as DungeonData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("DungeonFloorData").m_id);
		ga.SingletonMono<DungeonDataManager>.instance.SetDungeonFloorData(asset as DungeonFloorData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("DungeonFloorMonsterTableData").m_id);
		ga.SingletonMono<DungeonDataManager>.instance.SetDungeonFloorMonsterTableData(asset as DungeonFloorMonsterTableData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("DungeonFloorTreasureBoxTableData").m_id);
		ga.SingletonMono<DungeonDataManager>.instance.SetDungeonFloorTreasureBoxTableData(asset as DungeonFloorTreasureBoxTableData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("DungeonFloorTrapTableData").m_id);
		ga.SingletonMono<DungeonDataManager>.instance.SetDungeonFloorTrapTableData(asset as DungeonFloorTrapTableData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("TrapData").m_id);
		ga.SingletonMono<DungeonDataManager>.instance.SetTrapData(asset as TrapData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("MonsterStrengthTableData").m_id);
		ga.SingletonMono<DungeonDataManager>.instance.SetMonsterStrengthTableData(asset as MonsterStrengthTableData);
		asset = assetBundleMng.GetAssetFromPoolForAsset(assetDataMng.GetAssetData("BillingStoreData").m_id);
		ga.SingletonMono<BillingStoreDataManager>.instance.SetData(asset as BillingStoreData);
		// Save data is handled after CreateData, in three sections that each use a version slot:
		// common 1, home 2, dungeon 3. A valid slot loads the file if it exists or else writes the
		// fresh data. An invalid slot resets that slot, reinitializes the section and saves both.
		SaveDataVersion sdv = ga.SingletonMono<SaveDataManager>.instance.Version;
		ga.SingletonMono<GameManager>.instance.CreateData();
		SaveDataGameCommon sdgc = ga.SingletonMono<SaveDataManager>.instance.GameCommon;
		sdgc.InitSaveData();
		if (sdv.IsValidSaveDataVersion(1))
		{
			if (sdgc.IsExist())
			{
				// Load runs before the yield; the yielded bool only pauses the coroutine until the
				// next frame.
				yield return !sdgc.Load();
				sdgc.ReflectSaveDataToApp();
			}
			else
			{
				sdgc.Save(true);
			}
		}
		else
		{
			sdv.InitSaveData(1);
			sdgc.InitSaveData();
			sdv.Save(true);
			sdgc.Save(true);
		}
		SaveDataGameHome sdgh = ga.SingletonMono<SaveDataManager>.instance.GameHome;
		sdgh.InitSaveData();
		if (sdv.IsValidSaveDataVersion(2))
		{
			if (sdgh.IsExist())
			{
				yield return !sdgh.Load();
				sdgh.ReflectSaveDataToApp();
			}
			else
			{
				sdgh.Save(true);
			}
		}
		else
		{
			sdv.InitSaveData(2);
			sdgh.InitSaveData();
			sdv.Save(true);
			sdgh.Save(true);
		}
		SaveDataGameDungeon sdgd = ga.SingletonMono<SaveDataManager>.instance.GameDungeon;
		sdgd.InitSaveData();
		if (sdv.IsValidSaveDataVersion(3))
		{
			if (sdgd.IsExist())
			{
				yield return !sdgd.Load();
				sdgd.ReflectSaveDataToApp();
			}
			else
			{
				sdgd.Save(true);
			}
		}
		else
		{
			sdv.InitSaveData(3);
			sdgd.InitSaveData();
			sdv.Save(true);
			sdgd.Save(true);
		}
		// Called after all three save sections are in place, with the VirtualMoney value from
		// GameManager's user data.
		VirtualMoneyUtil.Replace(ga.SingletonMono<GameManager>.instance.UserData.VirtualMoney);
		// Set from inside the coroutine; this is what ends WAIT_ASSET_DATA_LOAD.
		this.m_state = TitleMain.eState.CHECK_UNCONSUMED_VM;
		yield break;
	}
}
