/*
 * Mutable holder pairing an integer Id with an integer state; Reset sets both back to zero.
 */
using UnityEngine;

public class SerialCodeStateData
{
	public SerialCodeStateData()
	{
	}

	// Id
	private int m_id = 0;
	public int Id{get{return m_id;}set{m_id = value;}}
	
	// ステート
	private int m_state = 0;
	public int State{get{return m_state;}set{m_state = value;}}

	// 初期化
	public void Reset()
	{
		m_id = 0;
		m_state = 0;
	}
}
