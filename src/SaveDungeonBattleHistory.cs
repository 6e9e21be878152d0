/*
 * Serializable record of one battle step: a deck and its hit and graze counts.
 */
using UnityEngine;

[System.Serializable]
public class SaveDungeonBattleHistory{
	
	// デッキ
	public int[]	m_deck;
	
	// ヒット数
	public int		m_hitNum;
	
	// かすり数
	public int		m_grazeNum;
};
