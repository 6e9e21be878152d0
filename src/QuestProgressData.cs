/*
 * Holds a quest's id, state and progress. IsClear accepts the CLEAR, CLEAR_NEW and END states.
 * IsRecieveAward accepts only CLEAR and CLEAR_NEW, so it is false for an END quest.
 */
using UnityEngine;

public class QuestProgressData
{
	// ｸｴｽﾄデータ
	private int m_id;

	private int	m_state;

	private int	m_progress;


	public QuestProgressData(){
	
	}

	public int Id{
		get{ return m_id; }
		set{ m_id = value; }
	}

	public int State{
		get{ return m_state; }
		set{ m_state = value; }
	}

	public int Progress{
		get{ return m_progress; }
		set{ m_progress = value; }
	}

	public bool IsClear(){
		if( State == AppDefine.QUEST_STATE_CLEAR || State == AppDefine.QUEST_STATE_CLEAR_NEW || State == AppDefine.QUEST_STATE_END ){
			return true;
		}

		return false;
	}

	public bool IsRecieveAward(){
		if( State == AppDefine.QUEST_STATE_CLEAR || State == AppDefine.QUEST_STATE_CLEAR_NEW ){
			return true;
		}
		
		return false;
	}

	public void Reset(){
		m_id = 0;
		m_state = 0;
		m_progress = 0;
	}

}
