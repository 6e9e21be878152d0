/*
 * Downloads updated asset bundles in three steps: a version file, a list of bundle paths, then
 * each listed bundle, saved under the local AssetBundle folder. Coroutines do the network work and
 * move m_state forward. Each frame, _Update calls the handler in m_update indexed by that state,
 * and the contents step relies on this to start the next file whenever the completed count
 * changes. Failed requests are retried through Retry; when retries run out or saving fails, an
 * error dialog opens and the error states wait for a button press before ending.
 * DownloadAssetBundle starts a run, and callers poll IsDownload, IsError and IsNewData for the
 * outcome.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.IO;


public class AssetBundleDownLoader : BaseMonoBehaviour {
    private static readonly string ASSET_BUNDLE_FILE_VERSION = "AssetBundleVersion.unity3d";
    private static readonly string ASSET_BUNDLE_FILE_LIST = "AssetBundleList.unity3d";

    /// <summary>
    /// A request waits only while more than this many are in flight. With a value of 1, a new
    /// request starts when at most one other is running.
    /// </summary>
    private static readonly int DOWNLOAD_LIMITED_REQUEST_COUNT = 1;
    /// <summary>
    /// Retry gives up once the attempt number passes this value, so each request gets one try plus
    /// five retries.
    /// </summary>
    private static readonly int RETRY_COUNT = 5;
    /// <summary>
    /// Measured with Time.time in CheckTimeOut, so it counts scaled game time.
    /// </summary>
    private static readonly int TIME_OUT = 20; // 秒

    /// <summary>
    /// Wait dialog whose connecting and download indicators are started and stopped around each
    /// stage.
    /// </summary>
    WaitDialogWindow m_LoadDialog;

    /// <summary>
    /// Relative paths of bundles newer than the local version, in list-file order. Each one becomes
    /// a URL through MakeAssetBundleUrl.
    /// </summary>
    private List<string> m_dlcList;
    private int m_nowDowonloadingCount;
    /// <summary>
    /// Zero means no failure has been recorded. EndWithDownloadError sets it nonzero, which stops
    /// Retry from opening a second error dialog. It is reset at the start of each stage.
    /// </summary>
    private int m_result;	// エラー時に値を代入する
    /// <summary>
    /// Server-side version read from the version file. It is written to UserData only after all
    /// bundles are saved.
    /// </summary>
    private int m_dlcVersion;
    /// <summary>
    /// Index of the next list entry to fetch, which is also the number of files saved so far.
    /// </summary>
    private int m_dlcCount;
    /// <summary>
    /// Last m_dlcCount seen by UpdateDownloadAssetBundleContents; a difference means a file has
    /// just finished.
    /// </summary>
    private int m_prevDlcCount;

    private bool m_bDownload;
    private bool m_bVersionCheckOnly;
    private bool m_bNewData;
    private bool m_bError;

    /// <summary>
    /// Shared by every request. CheckTimeOut sets it, and Retry and each stage start clear it.
    /// </summary>
    private bool m_bTimeOut;

    private eState m_state = eState.NONE;
    /// <summary>
    /// One handler per eState, called from _Update.
    /// </summary>
    private UpdateMethod[] m_update = null;
    private delegate System.Collections.IEnumerator RetryCallBack();
    /// <summary>
    /// Set at the start of each stage. UpdateDownloadAssetBundleError only tests it for null.
    /// </summary>
    private RetryCallBack m_retryCallBack;

    protected override void _Start() {
        Initialize();
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize() {

        // Resets all run state so that IsError and IsNewData reflect only the next run. The
        // dialog, list and handler table are created once and then reused.
        m_dlcCount = 0;
        m_prevDlcCount = 0;
        m_result = 0;
        m_state = eState.NONE;
        m_retryCallBack = null;
        m_bDownload = false;
        m_bVersionCheckOnly = false;
        m_bNewData = false;
        m_bError = false;
        m_bTimeOut = false;
        if (m_LoadDialog == null) {
            m_LoadDialog = ga.SingletonMono<WaitDialogWindow>.instance;
        }
        if (m_dlcList == null) {
            m_dlcList = new List<string>();
        }
        if (m_update == null) {
            // The order must match the numeric eState values, because _Update indexes this array
            // with the state. Adding a state means adding its handler at the same position.
            m_update = new UpdateMethod[] { UpdateNone, UpdateDownloadAssetVersion, UpdateDownloadAssetBundleList, UpdateDownloadAssetBundleContents, UpdateDownloadAssetSave, UpdateDownloadEnd, UpdateDownloadAssetBundleError, UpdateNetworkError };
        }

    }

    /// <summary>
    /// Asset Bundleのパス
    /// </summary>
    private string MakeAssetBundleUrl(string i_path) {
        return AppUtil.GetPathAssetBundleDownload(i_path);
    }

    /// <summary>
    /// Textフォルダ内Asset Bundleのパスを取得
    /// </summary>
    private string GetPathAssetBundleText(string i_bundleName) {
        string path = "AssetBundle/";
        path += "Android/";
        // Resulting path: AssetBundle/Android/APP_VERSION/Text/name, so each app version reads its
        // own version and list files.
        path += AppDefine.APP_VERSION + "/Text/" + i_bundleName;
        return path;
    }

    /// <summary>
    /// MonoBehaviour.Updateに相当するメソッド
    /// こちらから呼ぶことは不可能
    /// </summary>
    protected override void _Update() {
        if (m_update == null) {
            return;
        }
        // Runs every frame. The null check above is needed because the table is only built when
        // Initialize runs.
        m_update[(int)m_state]();
    }

    /// <summary>
    /// Empty handlers: in these states the coroutines do all the work and change m_state
    /// themselves.
    /// </summary>
    private void UpdateNone() {

    }

    private void UpdateDownloadAssetVersion() {

    }

    private void UpdateDownloadAssetBundleList() {

    }

    private void UpdateDownloadAssetBundleContents() {
        // Both counters start at 0, and DownloadAssetBundleContents fetches the first entry
        // itself. Each success in DownloadFromServer increments m_dlcCount, so on the next frame
        // this handler starts the following entry. Example with three entries: counts 1 and 2
        // start entries 1 and 2, and count 3 equals the list size, which moves on to saving.
        if (m_dlcCount != m_prevDlcCount) {
            m_prevDlcCount = m_dlcCount;

            if (m_dlcCount == m_dlcList.Count) {
                // 次へ
                m_state = eState.ASSET_BUNDLE_DOWNLOAD_SAVE;
                StartCoroutine(SaveAfterDownload());
            } else {
                var url = MakeAssetBundleUrl(m_dlcList[m_dlcCount]);
                StartCoroutine(DownloadFromServer(url));
            }
        }
    }

    private void UpdateDownloadAssetSave() {

    }

    /// <summary>
    /// Reached after success, when there is no update, after a version-only check, or after an
    /// error dialog is dismissed. IsDownload turns false here, while m_bError and m_bNewData keep
    /// their values until the next Initialize.
    /// </summary>
    private void UpdateDownloadEnd() {
        // Undoes the NeverSleep setting applied when the download started.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        m_dlcList.Clear();
        m_bDownload = false;
        m_state = eState.NONE;
    }

    private void UpdateDownloadAssetBundleError() {
        // Waits frame by frame until the player presses any button on the error dialog.
        if (DialogWindowUtil.ClickWindow() != DialogWindowManager.eButton.INVALID) {
            DialogWindowUtil.CloseWindow();
            if (m_retryCallBack != null) {

                // Only this branch reports failure through IsError. Without a recorded stage, the
                // run ends with the flag still false.
                m_bError = true;
                m_state = eState.ASSET_BUNDLE_DOWNLOAD_END;
            } else {
                Debug.Log("[E] RetryCallBack Settings");
                m_state = eState.ASSET_BUNDLE_DOWNLOAD_END;
            }
        }
    }

    private void UpdateNetworkError() {
        // Unlike the download error handler, this one sets the error flag whenever the dialog is
        // dismissed.
        if (DialogWindowUtil.ClickWindow() != DialogWindowManager.eButton.INVALID) {
            DialogWindowUtil.CloseWindow();
            m_bError = true;
            m_state = eState.ASSET_BUNDLE_DOWNLOAD_END;
        }
    }

    /// <summary>
    /// アセットバンドルのダウンロード開始
    /// </summary>
    public void DownloadAssetBundle(bool i_bVersionCheckOnly = false) {
        // Initialize clears the previous run's flags before m_bDownload is raised, so callers
        // polling IsDownload see the new run at once.
        Initialize();
        m_bDownload = true;
		m_bVersionCheckOnly = i_bVersionCheckOnly;

        // 通信できないデバイスでない？
        if (!ga.NetworkUtil.isConnected) {
            // エラー対応を呼ぶ
            m_state = eState.NETWORK_ERROR;
            // IsDownload stays true until this dialog is dismissed and UpdateNetworkError moves to
            // the end state.
            DialogWindowUtil.OpenErrorNotConnectedDeviceWindow();
            return;
        }
        // Keeps the screen awake for the whole run; UpdateDownloadEnd restores the system setting.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        StartCoroutine(DownloadAssetBundleVersion());

    }

    /// <summary>
    /// リトライを行うメソッド
    /// </summary>
    /// <param name="i_retryCount">リトライ回数</param>
    /// <param name="i_retryCallback">呼び出し</param>
    private void Retry(string i_url, int i_retryCount, IEnumerator i_retryCallback) {
        m_bTimeOut = false;
        // Attempt numbers start at 1 for the first retry, so the sixth failure of one request
        // passes RETRY_COUNT. i_retryCallback is a coroutine already built for that attempt
        // number, and it only runs once started below.
        if (i_retryCount > RETRY_COUNT) {
            // 結果ありなら無視
            if (m_result != 0) {
                // A failure has already been reported, so no second dialog opens.
                return;
            }

            EndWithDownloadError();

            Debug.LogError("Cannot DownLoad:" + i_url + ":" + i_retryCount);
            return;
        }

        // リトライ

        StartCoroutine(i_retryCallback);
        Debug.LogWarning("RETRY:" + i_url + ":" + i_retryCount);
    }

    /// <summary>
    /// Records the failure, closes the wait windows and shows the download error dialog.
    /// </summary>
    private void EndWithDownloadError() {
        // Any nonzero value marks the failure for Retry. The dialog opened here is then handled by
        // UpdateDownloadAssetBundleError.
        m_result = 10000;
        // 記録して終了処理へ

        m_LoadDialog.StopConnecting();
        m_LoadDialog.StopDownload();
        OpenErrorDialogWindowDownload();
        m_state = eState.ASSET_BUNDLE_ERROR;
    }

    /// <summary>
    /// ダウンロードエラー時のダイアログウィンドウを開く
    /// </summary>
    private void OpenErrorDialogWindowDownload() {
        List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
        DialogWindow.TextData textData = new DialogWindow.TextData();

        textData.ObjName = "Txt";
        var text = AppStringDefine.TEXT_NETWORK_ERROR;
        textData.Text += string.Format(text);

        textDataList.Add(textData);

        DialogWindowUtil.OpenWindow(DialogWindowManager.eType.S_OK, textDataList, 0, "se_002B", "se_003");
    }

    /// <summary>
    /// Polls once per frame until the request finishes or TIME_OUT seconds pass. On timeout it only
    /// sets m_bTimeOut and stops waiting, leaving the caller to dispose of the request.
    /// </summary>
    private IEnumerator CheckTimeOut(WWW i_www) {

        var requestTime = Time.time;
    	while (!i_www.isDone) {
    	    if (Time.time - requestTime < TIME_OUT) {
    	        Debug.Log("time:" + (Time.time - requestTime));
    	        yield return null;
    	    } else {
                Debug.LogWarning("TimeOut");
                m_bTimeOut = true;
                break;
    	    }
    	}

    	yield return null;
    }

    /// <summary>
    /// ダウンロード中？
    /// </summary>
    public bool IsDownload() {
        return m_bDownload;
    }

    /// <summary>
    /// エラー？
    /// </summary>
    public bool IsError() {
        return m_bError;
    }

    /// <summary>
    /// 新規データがある？
    /// </summary>
    public bool IsNewData() {
        return m_bNewData;
    }

    /// <summary>
    /// Asset BundleのVersionをダウンロードして反映
    /// </summary>
    private IEnumerator DownloadAssetBundleVersion() {

        // キャッシュのダウンロードが終了するまで待つ
        while (!Caching.ready) {
            yield return null;
        }
        // Stage entry: records the stage and clears the failure markers before the first attempt.
        m_retryCallBack = DownloadAssetBundleVersion;

        m_state = eState.ASSET_BUNDLE_VERSION;

        m_result = 0;
        m_bTimeOut = false;
        yield return StartCoroutine(CheckAssetBundleVersion());
    }

    /// <summary>
    /// Asset BundleのVersionを確認してダウンロードするかどうか決める
    /// </summary>
    private IEnumerator CheckAssetBundleVersion(int i_retryCount = 0) {
        // Throttle shared with the other requests through m_nowDowonloadingCount.
        while (m_nowDowonloadingCount > DOWNLOAD_LIMITED_REQUEST_COUNT) {
            yield return 0;
        }
        m_LoadDialog.StartConnecting();
        yield return new WaitForSeconds(0.1f);

        // The request is counted only once it is about to start, and every exit path below
        // decrements the count again.
        m_nowDowonloadingCount++;
        var url = MakeAssetBundleUrl(GetPathAssetBundleText(ASSET_BUNDLE_FILE_VERSION));
        WWW www = new WWW(url);

        yield return StartCoroutine(CheckTimeOut(www));
        if (www.error != null || m_bTimeOut) {
            string errorText = string.Empty;
            if (www.error != null) {
                errorText = www.error;
            }
            m_nowDowonloadingCount--;
            www.Dispose();
            // The next attempt is started before this exception ends the current coroutine, so the
            // code below never reads a failed download.
            Retry(url, i_retryCount + 1, CheckAssetBundleVersion(i_retryCount + 1));
            throw new UnityException("WWW download had an error: " + errorText);
        }
		var bundle = www.assetBundle;
		var text = Instantiate(bundle.mainAsset) as TextAsset;

		// The version file must hold a plain integer; int.Parse throws on anything else.
		m_dlcVersion = int.Parse(text.text);
        Debug.Log("success url:" + url);
        Debug.Log("AssetBundleVersion:" + m_dlcVersion);
        // Unload(false) frees the bundle but keeps the TextAsset that has already been
        // instantiated and read.
        bundle.Unload(false);
        m_nowDowonloadingCount--;
		www.Dispose();

        var currentVersion = ga.SingletonMono<GameManager>.instance.UserData.AssetBundleVersion;
        // Nothing newer is on the server, so the run finishes without touching the stored version.
        if (currentVersion >= m_dlcVersion) {
            m_LoadDialog.StopConnecting();
            m_state = eState.ASSET_BUNDLE_DOWNLOAD_END;
        } else {
            m_bNewData = true;
            // 端末データを上げるのは処理が完了してから
            // 次へ
            if (m_bVersionCheckOnly) {
                // Version-only runs stop here with IsNewData true and nothing downloaded.
                m_LoadDialog.StopConnecting();
                m_state = eState.ASSET_BUNDLE_DOWNLOAD_END;
            } else {
                m_state = eState.ASSET_BUNDLE_LIST;
                // The UserData version stays unchanged until SaveAfterDownload, so a run that ends
                // early finds the same newer version next time.
                StartCoroutine(DownloadAssetBundleList());
            }
        }
    }

    /// <summary>
    /// Asset Bundleのリストをダウンロード
    /// </summary>
    private IEnumerator DownloadAssetBundleList() {

        // Same stage entry as the version step, for the list file.
        m_retryCallBack = DownloadAssetBundleList;

        m_state = eState.ASSET_BUNDLE_LIST;

        m_result = 0;
        m_bTimeOut = false;
        yield return StartCoroutine(CheckAssetBundleList());
    }

    /// <summary>
    /// Asset BundleのListをダウンロードして反映
    /// </summary>
    private IEnumerator CheckAssetBundleList(int i_retryCount = 0) {

        while (m_nowDowonloadingCount > DOWNLOAD_LIMITED_REQUEST_COUNT) {
            yield return 0;
        }

        m_LoadDialog.StartConnecting();
        yield return new WaitForSeconds(0.1f);

        m_nowDowonloadingCount++;
        var url = MakeAssetBundleUrl(GetPathAssetBundleText(ASSET_BUNDLE_FILE_LIST));
        WWW www = new WWW(url);

        yield return StartCoroutine(CheckTimeOut(www));
        if (www.error != null || m_bTimeOut) {
            string errorText = string.Empty;
            if (www.error != null) {
                errorText = www.error;
            }
            m_nowDowonloadingCount--;
            www.Dispose();
            Retry(url, i_retryCount + 1, CheckAssetBundleList(i_retryCount + 1));
            throw new UnityException("WWW download had an error: " + errorText);
        }

		var bundle = www.assetBundle;
		var text = Instantiate(bundle.mainAsset) as TextAsset;
        string txt = text.text;

        // The list is rebuilt from scratch on every successful list download.
        m_dlcList.Clear();
        var nowVersion = ga.SingletonMono<GameManager>.instance.UserData.AssetBundleVersion;

        StringReader sr = new StringReader(txt);
        string line = string.Empty;
        while((line = sr.ReadLine()) != null) {
            // The second '/'-separated segment of each line is its version, and only lines newer
            // than the local version are kept. Example: with local version 3, a line X/5/Y is kept
            // and X/2/Y is dropped. A line without '/' throws.
            if (int.Parse(line.Split('/')[1]) > nowVersion) {
                m_dlcList.Add(line);
            }
        }

		bundle.Unload(false);
        m_nowDowonloadingCount--;
        www.Dispose();

        if (m_dlcList.Count > 0) {
            // Unity's download cache is cleared only when there is something to fetch.
            Caching.CleanCache();
            StartCoroutine(DownloadAssetBundleContents());
        } else {
            m_LoadDialog.StopConnecting();
            m_state = eState.ASSET_BUNDLE_DOWNLOAD_END;
        }
    }

    private IEnumerator DownloadAssetBundleContents() {
        m_retryCallBack = DownloadAssetBundleContents;

        m_state = eState.ASSET_BUNDLE_CONTENTS;

        m_result = 0;
        m_bTimeOut = false;
        // Shows progress as saved count over total, starting at 0 of N.
        m_LoadDialog.StartDownloadWithUpdateText(m_dlcCount, m_dlcList.Count);
        yield return new WaitForSeconds(0.1f);

        // 先頭のみ実施
        var url = MakeAssetBundleUrl(m_dlcList[m_dlcCount]);
        // Only the first entry is started here; UpdateDownloadAssetBundleContents starts the rest
        // one at a time.
        StartCoroutine(DownloadFromServer(url));
    }

    /// <summary>
    /// セーブ後の処理
    /// </summary>
    private IEnumerator SaveAfterDownload() {

        var lastSceneName = ga.SingletonMono<GameManager>.instance.LastSceneName;
        var dungeonSceneName = SceneManager.SCENE_DUNGEON;
        // ゲームを起動してからバージョンアップした後にダンジョンに行かない場合に
        // m_IsAppVersionUpdateをオフに戻す
        if (ga.SingletonMono<GameManager>.instance.IsAppVersionUpdate && !dungeonSceneName.Equals(lastSceneName.ToString())) {
            ga.SingletonMono<GameManager>.instance.IsAppVersionUpdate = false;
        }

        // 端末データを上げる
        if (ga.SingletonMono<GameManager>.instance.UserData.AssetBundleVersion < m_dlcVersion) {
            // The stored version is only ever raised, to the server version read in the version
            // step.
            ga.SingletonMono<GameManager>.instance.UserData.AssetBundleVersion = m_dlcVersion;
        }
        var sdm = ga.SingletonMono<SaveDataManager>.instance;
    	// ReflectAppToSaveData runs before Save so the written data includes the new bundle
    	// version.
    	sdm.SystemData.ReflectAppToSaveData();
    	sdm.SystemData.Save(true);

        yield return new WaitForSeconds(0.5f);
        m_LoadDialog.StopDownload();

        m_state = eState.ASSET_BUNDLE_DOWNLOAD_END;
        yield break;
    }

	/// <summary>
	/// それぞれのURL内のデータをダウンロード
	/// </summary>
    private IEnumerator DownloadFromServer(string i_url, int retryCount = 0) {

        // Same throttle as the version and list requests.
        while (m_nowDowonloadingCount > DOWNLOAD_LIMITED_REQUEST_COUNT) {
            yield return 0;
        }

        m_nowDowonloadingCount++;
        WWW www = new WWW(i_url);

        yield return StartCoroutine(CheckTimeOut(www));
        if (www.error != null || m_bTimeOut) {
            string errorText = string.Empty;
            if (www.error != null) {
                errorText = www.error;
            }
            m_nowDowonloadingCount--;
            www.Dispose();
            // As in the version step, the next attempt starts before the exception ends this one,
            // and m_dlcCount does not advance.
            Retry(i_url, retryCount + 1, DownloadFromServer(i_url, retryCount + 1));
            throw new UnityException("WWW download had an error: " + errorText);
        }
        // Example: a URL ending in Chara.unity3d gives Chara, which Save stores as Chara.unity3d
        // in the local AssetBundle folder.
        string fileName = Path.GetFileNameWithoutExtension(i_url);
        // A failed write is not retried; it ends the run with the error dialog at once.
        if (!Save(www, fileName)) {
            m_nowDowonloadingCount--;
            www.Dispose();
            EndWithDownloadError();
            yield break;
        }
        // UpdateDownloadAssetBundleContents watches this increment to start the next file.
        m_dlcCount++;
        m_nowDowonloadingCount--;
		www.Dispose();
        m_LoadDialog.StartDownloadWithUpdateText(m_dlcCount, m_dlcList.Count);

        yield break;
    }

    /// <summary>
    /// データをセーブするメソッド
    /// </summary>
    /// <param name="i_www">ダウンロードしたデータ</param>
    /// <param name="i_fileName">セーブファイル名</param>
    private bool Save(WWW i_www, string i_fileName) {
		string path = AppUtil.GetPathAssetBundleFolder(false);
        if (!Directory.Exists(path)) {
            Directory.CreateDirectory(path);
        }

        try {
            string savePath = path + i_fileName;
            // Adds the extension unless the name already ends with it.
            if (!i_fileName.EndsWith(".unity3d")) {
                savePath += ".unity3d";
            }
            File.WriteAllBytes(savePath, i_www.bytes);
            return true;
        }
        catch (IOException ex) {
            // Only IOException is turned into false; other exceptions from the write propagate to
            // the caller.
            Debug.LogError(ex);
            return false;
        }
    }

    private delegate void UpdateMethod();
    /// <summary>
    /// These values index m_update, so their order must stay in step with the handler array built
    /// in Initialize.
    /// </summary>
    private enum eState {
        NONE = 0,
        ASSET_BUNDLE_VERSION,
        ASSET_BUNDLE_LIST,
        ASSET_BUNDLE_CONTENTS,
        ASSET_BUNDLE_DOWNLOAD_SAVE,
        ASSET_BUNDLE_DOWNLOAD_END,
        ASSET_BUNDLE_ERROR,
        NETWORK_ERROR,
    }
}
