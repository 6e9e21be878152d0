using UnityEngine;

/// <summary>
/// ダンジョンリザルトに必要なデータを管理
/// </summary>
[System.Serializable]
public class SaveDungeonResultData {

	// 結果表示中かどうか
	public int 	m_state = 0;
	
}
