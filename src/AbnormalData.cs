/*
 * Plain container for ailment state: a bit mask of active ailments plus remaining turns per
 * ailment, indexed by id minus one.
 */
using UnityEngine;



/**
 * 状態異常データ.
 */
public class AbnormalData {
	private int m_state = 0;										//状態.
	public int State {
		get{ return m_state; }
		set{ m_state = value; }
	}

	//継続ターン.
	private int[] m_continueTurnArray = new int[ AppDefine.ABNORMAL_STATE_ID_NUM ];
	public int[] ContinueTurnArray {
		get{ return m_continueTurnArray; }
		set{ m_continueTurnArray = value; }
	}
}
