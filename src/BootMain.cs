/*
 * Runs the boot sequence as a small state machine. _Start points a delegate at the save-data
 * check, and _Update calls whatever step the delegate holds once per frame. The check step
 * initialises the version and system save slots, then branches on whether a version save exists.
 * Later steps either load the saves, or reset and rewrite them. Each path ends the same way: it
 * applies the sound mute options, sets the fade panel alpha to 1, asks for the title scene and
 * parks the machine in an empty wait step.
 */
using System;
using UnityEngine;
using ga;

public class BootMain : BaseMonoBehaviour
{
	private delegate void UpdateState();

	/// <summary>
	/// The step to run on the next frame; null makes _Update do nothing. A step moves on by
	/// assigning a new one, so a step that returns without assigning runs again on the next frame.
	/// </summary>
	private UpdateState m_updateState = null;
	private string m_nextScene = string.Empty;

	/// <summary>
	/// 開始.
	/// </summary>
	protected override void _Start()
	{
		m_updateState = null;
		m_updateState = UpdateCheckSaveData;
		// Every path that leaves the boot scene goes to this scene.
		m_nextScene = SceneManager.SCENE_TITLE;
		Debug.Log("SceneName:"+Application.loadedLevelName);
	}

	/// <summary>
	/// 終了.
	/// </summary>
	protected override void _OnDestroy()
	{
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected override void _Update()
	{
		if (m_updateState == null)
		{
			return;
		}
		m_updateState();
	}

	/// <summary>
	/// 固定時間更新.
	/// </summary>
	protected override void _FixedUpdate()
	{
	}

	/// <summary>
	/// 後更新.
	/// </summary>
	protected override void _LateUpdate()
	{
	}

	private void OnGUI()
	{
	}

	/// <summary>
	/// セーブデータチェック.
	/// </summary>
	private void UpdateCheckSaveData()
	{
		SaveDataManager saveDataManager = SaveDataManager.instance;
		saveDataManager.Version.InitSaveData();
		saveDataManager.SystemData.InitSaveData();
		NativeUtilityManager.instance.CheckIllegalAuthorityDevice();

		// With no version save the run is handled as a first launch and goes straight to writing
		// fresh saves, skipping both loads.
		if (saveDataManager.Version.IsExist())
		{
			m_updateState = UpdateLoadSaveVersionData;
		}
		else
		{
			m_updateState = UpdateInitSaveData;
		}
	}

	/// <summary>
	/// セーブデータバージョンロード更新.
	/// </summary>
	private void UpdateLoadSaveVersionData()
	{
		SaveDataManager saveDataManager = SaveDataManager.instance;
		// A false result leaves the state unchanged, so this step is retried each frame until Load
		// succeeds.
		if (saveDataManager.Version.Load()==false) return;

		// When the stored version is not valid for 0, both saves are reset, written with true and
		// the method falls through to the scene change without loading system data. When it is
		// valid, the method only picks the next step and returns.
		if (saveDataManager.Version.IsValidSaveDataVersion(0)==false)
		{
			saveDataManager.Version.InitSaveData(0);
			saveDataManager.SystemData.InitSaveData();

			saveDataManager.Version.Save(true);
			saveDataManager.SystemData.Save(true);
		}
		else
		{
			if (saveDataManager.SystemData.IsExist())
			{
				m_updateState = UpdateLoadSaveData;
			}
			else
			{
				m_updateState = UpdateInitSaveData;
			}
			return;
		}

		SetupSound();
		
		FadePanel.instance.SetAlpha(1);
		// Only this reset path passes the user's virtual money to VirtualMoneyUtil.Replace; the
		// other two exit steps do not call it.
		VirtualMoneyUtil.Replace (GameManager.instance.UserData.VirtualMoney);
		
		SceneManager.instance.ChangeScene(m_nextScene);
		m_updateState = UpdateWaitChangeScene;
	}

	/// <summary>
	/// セーブデータロード更新.
	/// </summary>
	private void UpdateLoadSaveData()
	{
		SaveDataManager saveDataManager = SaveDataManager.instance;
		if (saveDataManager.SystemData.Load()==false) return;
		// System data is copied into the app before the version compare, so CurrentAppVersion
		// holds the saved value here.
		saveDataManager.SystemData.ReflectSaveDataToApp();

		// When the saved app version differs from AppDefine.APP_VERSION, the new version is
		// recorded and the update flag raised. The app state is then written back to the system
		// save, so the next boot finds a match and leaves the flag unset.
		if(AppDefine.APP_VERSION.Equals(GameManager.instance.CurrentAppVersion)==false){
			GameManager.instance.CurrentAppVersion = AppDefine.APP_VERSION;
			GameManager.instance.IsAppVersionUpdate = true;
			saveDataManager.SystemData.ReflectAppToSaveData();
			saveDataManager.SystemData.Save(true);
		}

		FadePanel.instance.SetAlpha(1);
		
		SetupSound();

		SceneManager.instance.ChangeScene(m_nextScene);
		m_updateState = UpdateWaitChangeScene;
	}

	/// <summary>
	/// セーブデータ初期化.
	/// </summary>
	private void UpdateInitSaveData()
	{
		SaveDataManager saveDataManager = SaveDataManager.instance;
		
		// セーブ
		saveDataManager.Version.Save(true);
		saveDataManager.SystemData.Save(true);

		FadePanel.instance.SetAlpha(1);
		
		SetupSound();
		
		SceneManager.instance.ChangeScene(m_nextScene);
		// Moving to the empty wait step keeps ChangeScene from being called again on later frames.
		m_updateState = UpdateWaitChangeScene;
	}

	/// <summary>
	/// シーン切替待ち更新.
	/// </summary>
	private void UpdateWaitChangeScene()
	{
	}


	/// <summary>
	/// サウンドのセットアップ.
	/// </summary>
	private void SetupSound()
	{
		OptionData option = GameManager.instance.Option;

		// The mute flags are the negation of the enable options, so EnableBGM false mutes music.
		SoundUtil.MuteBgm(option.EnableBGM==false);
		SoundUtil.MuteSe(option.EnableSE==false);
	}
}
