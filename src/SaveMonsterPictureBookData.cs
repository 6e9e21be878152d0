/*
 * Serializable save form of a monster's id, defeat count and drop counts.
 */
using UnityEngine;

[System.Serializable]
public class SaveMonsterPictureBookData{

	// ﾓﾝｽﾀｰID
	public int 	m_id = 0;
	
	// 討伐数
	public int 	m_defeatNum = 0;

	// ドロップ過去所持数列挙
	public int[] m_itemDropNum;

}
