using UnityEngine;
/// <summary>
/// 階段の場所
/// </summary>
[System.Serializable]
public class SaveDungeonStairData{
	
	// 座標位置
	public int 	m_posX;
	/// <summary>
	/// Grid coordinates of the stairs.
	/// </summary>
	public int	m_posY;

}
