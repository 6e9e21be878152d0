/*
 * Serializable save slot holding a state, the id of the item being made, and its start time.
 */
using UnityEngine;

[System.Serializable]
public class SaveCompositData{

	// スロットデータ

	// 作るアイテムのID
	public int m_slotState = 0;
	public int m_makeItemId = 0;
	public long m_makeStartTime = 0;
}
