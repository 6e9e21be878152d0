using UnityEngine;

/// <summary>
/// ｼﾘｱﾙｺｰﾄﾞ入力履歴 
/// </summary>
[System.Serializable]
public class SaveSerialCode{

	// ｺｰﾄﾞID
	public int m_id;
	
	// 状態
	public int m_state;

}
