using UnityEngine;

/// <summary>
/// Tracks scenario progress for each dungeon.
/// </summary>
[System.Serializable]
public class SaveScenarioData{

	// ダンジョンID
	public int m_dungeonId = 0;

	// 指定フロアに到達したことにしたいものがあるruntime上でcheck
	public int m_floorNum;

	// ｼﾅﾘｵﾌﾗｸﾞ条件
	// 0:クリアしていない
	// 1:到達している
	// 2:ダンジョンに出現しているモンスターを全滅させている
	public int	m_condition = 0;

}
