/*
 * Mutable integer x,y pair; the parameterless constructor leaves both at 0.
 */
using UnityEngine;

public class PositionData
{
	// ﾏﾝﾎｰﾙ座標
	// 中心が0、0
	private int m_x;
	private int m_y;

	public PositionData(){
	}

	public PositionData( int i_x, int i_y ){
		X = i_x;
		Y = i_y;
	}

	public int X{
		get{ return m_x; }
		set{ m_x = value; }
	}

	public int Y{
		get{ return m_y; }
		set{ m_y = value; }
	}
}
