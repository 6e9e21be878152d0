/*
 * Holds the stairs of a floor: a grid position and the matching 3D and 2D scene objects. The
 * position starts as a new PositionData rather than null.
 */
using UnityEngine;

public class StairsDataInfo
{
	private GameObject m_map3dObj;		// 3Dのオブジェクト
	private GameObject m_map2dObj;		// 2Dのオブジェクト
		
	private PositionData m_positionData			= new PositionData();	// 座標情報
	
	// 座標情報をセットする時
	public PositionData	Position
			{
				set
				{
					m_positionData = value;
				}
				
				get
				{
					return m_positionData;	
				}
			}	
		
		
	// 3Dオブジェクトを設定する時	
	public GameObject Map3dObj
			{
				set
				{
					m_map3dObj	= value;
				}
		
				get
				{
					return m_map3dObj;
				}
			}
				
	// 2Dオブジェクトを設定する時	
	public GameObject Map2dObj 
			{
				set
				{
					m_map2dObj	= value;
				}
		
				get
				{
					return m_map2dObj;
				}
			}
}
