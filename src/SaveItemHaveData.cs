using UnityEngine;

/// <summary>
/// アイテムをいくつ持っているか 
/// </summary>
[System.Serializable]
public class SaveItemHaveData{

	// アイテムID
	public int m_id;
	
	// 何個所持しているか 
	public int m_haveNum;

	// NEWかどうか
	public int m_state;
}
