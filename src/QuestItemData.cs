/*
 * Plain holder for one row of the quest list, filled by QuestMain.CreateQuestList from quest
 * master data and saved progress and read by the list and detail windows.
 */
using UnityEngine;

public class QuestItemData
{
	private int m_id = 0;
	private string m_title = null;
	private string m_exp = null;
	private int m_progressNum = 0;
	/// <summary>
	/// For the three cumulative dungeon conditions, QuestMain sets ProgressNum to 0 and TargetNum
	/// to 1 instead of the stored values.
	/// </summary>
	private int m_targetNum = 0;
	/// <summary>
	/// Rewritten by the list item callbacks each time the row is set up or refreshed, so it follows
	/// the row's current position.
	/// </summary>
	private int m_positionIndex = 0;
	private bool m_bClear = false;
	private bool m_bReceiveReward = false;
	private ItemData.Param m_rewardItem = null;
	private int m_rewardItemNum = 0;
	/// <summary>
	/// Copy of the progress state taken when the list is built. Later changes to the progress data,
	/// such as the move from PROGRESS_NEW to PROGRESS in the detail window, are not written back
	/// here.
	/// </summary>
	private int m_state = 0;

	public int Id
	{
		get{ return m_id; }
		set{ m_id = value; }
	}

	public string Title
	{
		get{ return m_title; }
		set{ m_title = value; }
	}

	public string Exp
	{
		get{ return m_exp; }
		set{ m_exp = value; }
	}

	public int ProgressNum
	{
		get{ return m_progressNum; }
		set{ m_progressNum = value; }
	}

	public int TargetNum
	{
		get{ return m_targetNum; }
		set{ m_targetNum = value; }
	}
	
	public int PositionIndex
	{
		get{ return m_positionIndex; }
		set{ m_positionIndex = value; }
	}

	public ItemData.Param RewardItem
	{
		get{ return m_rewardItem; }
		set{ m_rewardItem = value; }
	}

	public int RewardItemNum
	{
		get{ return m_rewardItemNum; }
		set{ m_rewardItemNum = value; }
	}

	public bool IsClear
	{
		get{ return m_bClear; }
		set{ m_bClear = value; }
	}

	public bool IsReceiveReward
	{
		get{ return m_bReceiveReward; }
		set{ m_bReceiveReward = value; }
	}
	
	public int State
	{
		get{ return m_state; }
		set{ m_state = value; }
	}
}
