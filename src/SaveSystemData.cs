using UnityEngine;

[System.Serializable]
public class SaveSystemData{

	// アプリのバージョン
	public char[] m_appVersion;

	// asset bundle バージョン
	public int m_assetBundleVersion;

	// 最初に起動するシーン名
	public char[] m_sceneName;
	
	// 手入力のプレイヤーの名前 base64エンコード文字列
	public char[] m_playerNameBase64;

	/// <summary>
	/// Boolean startup flags stored in the system save.
	/// </summary>
	public bool m_bInitialStartupGame;

	/// <summary>
	/// Saved as a boolean flag.
	/// </summary>
	public bool 	m_bAppVersionUpdate;
	
	// チェック用シークレットキー
	public char[]	m_secretKey;
	// チェック用アンサーキー
	public char[]	m_answerKey;

	// Option
	public SaveOptionData m_option;




	public SaveSystemData(){
	}
}
