using UnityEngine;

/// <summary>
/// Enough enemy state to restore a dungeon floor.
/// </summary>
[System.Serializable]
public class SaveDungeonEnemyData
{
	// モンスターID
	public int 	m_monsterId = 0;

	// ＨＰ
	public int 	m_hp = 0;

	// ＨＰ最大値
	public int 	m_hpMax = 0;

	// 座標位置
	public int 	m_posX;
	/// <summary>
	/// Grid coordinates, the same as the player position.
	/// </summary>
	public int	m_posY;
	
	// 弱点が出現している数
	public int	m_weakPointNum = 0;

	// 移動パターン
	public int	m_moveTypeId = 0;
	
	// 行動フラグ
	public bool	m_bDead = false;
	
	// ボスかどうか
	public bool	m_bBoss = false;
	
	// モンスターのドロップアイテム
	public SaveDungeonItemData	m_dropItemData;
}
