/*
 * Serializable item id and count pair for saved dungeon items.
 */
using UnityEngine;

[System.Serializable]
public class SaveDungeonItemData
{
	// アイテムID
	public int 	m_itemId;
	
	// 個数
	public int	m_itemNum;
}
