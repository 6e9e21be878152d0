using UnityEngine;

/// <summary>
/// Zero-initialized, which per the comment means appeared but not cleared.
/// </summary>
[System.Serializable]
public class SaveDungeonClearData{

	// 0 出現_未クリア 1 出現_クリア
	public int m_state;

	// クリア回数
	public int m_clearCount = 0;

}
