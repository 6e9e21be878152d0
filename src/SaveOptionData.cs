using UnityEngine;

/// <summary>
/// Save mirror of OptionData.Param.
/// </summary>
[System.Serializable]
public class SaveOptionData{

	// 音楽ON/OFF
	public bool m_enableBGM;

	// SE ON/OFF
	public bool m_enableSE;

	// 定点カメラ/目線カメラのみON/OFF
	public bool m_enablePerspectiveCamera;

	// ストーリー表示ON/OFF
	public bool m_enableStoryRead;
}
