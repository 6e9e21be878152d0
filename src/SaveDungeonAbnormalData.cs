/*
 * Serializable save record of a curse state and its remaining turns per entry.
 */
using UnityEngine;

[System.Serializable]
public class SaveDungeonAbnormalData
{
	// 呪い状態
	public int m_state = 0;
	
	// 継続ﾀｰﾝ
	public int[] m_continueTurnArray;
}
