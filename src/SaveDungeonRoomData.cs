/*
 * Serializable float rectangle, plus a room record that pairs it with a monster-house flag.
 */
using UnityEngine;

[System.Serializable]
public class SaveRect{
	public float m_x;
	public float m_y;
	public float m_w;
	public float m_h;	
}

[System.Serializable]
public class SaveDungeonRoomData
{
	// 1部屋の部屋範囲
	public SaveRect				m_rect;

	// モンスターハウス既出現
	public bool					m_bMonsterHouse;
}
