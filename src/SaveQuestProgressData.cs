/*
 * Serializable save form of a quest's id, state and progress, all starting at 0.
 */
using System;

[System.Serializable]
public class SaveQuestProgressData{

	// クエストID
	public int m_id = 0;

	// 状態
	public int m_state = 0;
	
	// 進捗
	public int m_progress = 0;
	
}
