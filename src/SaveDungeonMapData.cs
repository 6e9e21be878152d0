/*
 * Serializable save of one map cell: a 2D tile number, four 3D side tile numbers and a mask flag.
 */
using UnityEngine;

[System.Serializable]
public class SaveDungeonMapData
{
	// ﾀｲﾙ種別番号
	public int m_Id2d = 0;
	public int m_SideTop3d = 0;
	public int m_SideBottom3d = 0;
	public int m_SideLeft3d = 0;
	public int m_sideRight3d = 0;

	public bool m_bVisibleNormalMask;
}
