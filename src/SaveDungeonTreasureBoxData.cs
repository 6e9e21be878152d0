/*
 * Serializable treasure box holding its items, its grid position and whether it is open.
 */
using UnityEngine;

[System.Serializable]
public class SaveDungeonTreasureBoxData
{
	// アイテムID
	public SaveDungeonItemData[] m_itemData;

	// 座標位置
	public int 	m_posX;
	public int	m_posY;


	// 開いているかどうか
	public bool	m_bOpen;
}
