/*
 * Tracks the current and next scene names and loads scenes asynchronously in a coroutine.
 * ChangeScene with a name sets both names to it, while the overload without a name moves to the
 * stored next name. Both clear the done flag and start LoadScene, which waits, loads with
 * activation held back, unloads unused assets, waits again and then allows activation.
 * IsDoneLoadLevel turns true at that point. The current name starts as Boot, and the save manager
 * reads it to choose between home and dungeon data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ga;


/// <summary>
/// シーン管理クラス
/// </summary>
/// <remarks>
/// none
/// </remarks>
public class SceneManager : SingletonMono<SceneManager>
{
	public static readonly string	SCENE_TITLE		= "Title";				///< タイトル
	public static readonly string	SCENE_HOME		= "Home";				///< ホーム
	public static readonly string	SCENE_DUNGEON	= "Dungeon";			///< ダンジョン
	public static readonly string	SCENE_BOOT		= "Boot";				///< ブート(起動)
	public static readonly string	SCENE_DEBUG_MONSTER_VIEWER = "MonsterViewer";///< モンスタービューア(デバッグ)
	public const string				SCENE_DEBUG_BILLING_STORE  = "TestBillingStore";

	//--------------------------------------------------
	// メンバー変数
	private bool m_isEndLoadScene;
	private string m_currentSceneName = SCENE_BOOT;	///< 現在のシーン名
	private string m_nextSceneName = SCENE_BOOT;	///< 次のシーン名
	/// <summary>
	/// The name LoadScene loads; it is set before the coroutine starts.
	/// </summary>
	private string m_loadSceneName = SCENE_BOOT;

	//--------------------------------------------------
	/// <summary>
	/// シーン変更
	/// </summary>
	/// <remarks>
	/// none
	/// </remarks>
	/// <param name="i_sceneName">シーン名</param>
	/// <returns>none</returns>
	public void ChangeScene( string i_sceneName )	///< 変更先のシーン名
	{
		m_nextSceneName = m_currentSceneName = i_sceneName;
		m_isEndLoadScene = false;
		m_loadSceneName = i_sceneName;
		StartCoroutine(LoadScene());
	}

	public void ChangeScene()
	{
		m_currentSceneName = m_nextSceneName;
		m_isEndLoadScene = false;
		m_loadSceneName = m_nextSceneName;
		StartCoroutine(LoadScene());
	}

	//--------------------------------------------------
	// プロパティ

	public string CurrentSceneName {
		get { return m_currentSceneName; }
		set { m_currentSceneName = value; }
	}
	//--------------------------------------------------
	public string NextSceneName {
		get { return m_nextSceneName; }
		set { m_nextSceneName = value; }
	}

	private IEnumerator LoadScene()
	{
		yield return new WaitForSeconds (0.5f);
		// With allowSceneActivation false, Unity holds progress at 0.9 until activation is
		// allowed, so the loop waits for 0.9 rather than 1.
		AsyncOperation asyncOpe = Application.LoadLevelAsync(m_loadSceneName);
		asyncOpe.allowSceneActivation = false;
		while (asyncOpe.progress < 0.9f)
		{
			yield return null;
		}
		SingletonMono< ResourceManager >.instance.UnloadUnusedAssets();	// 不要なアセットを解放
		yield return new WaitForSeconds (0.5f);
		Debug.Log("Loading complete:" + asyncOpe.progress);
		asyncOpe.allowSceneActivation = true;
		// Set as soon as activation is allowed; the scene switch itself finishes on a later frame.
		m_isEndLoadScene = true;
	}

	public bool IsDoneLoadLevel()
	{
		return m_isEndLoadScene;
	}

}
