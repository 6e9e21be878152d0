/*
 * Holds one row of the quest category list. Its name and category id are fixed at construction,
 * while its position index and reward flag are set by QuestMain when it opens the list and after a
 * reward is taken.
 */
using UnityEngine;


public class QuestCategoryItemData
{
	private int m_category = 0;
	private int m_positionIndex = 0;
	private bool m_bRecieveReward = false;
	private string m_name = string.Empty;

	public string Name
	{
		get{ return m_name; }
	}

	public int Category
	{
		get{ return m_category; }
	}

	public int PositionIndex
	{
		get{ return m_positionIndex; }
		set{ m_positionIndex = value; }
	}

	public bool RecieveReward
	{
		get{ return m_bRecieveReward; }
		set{ m_bRecieveReward = value; }
	}

	public QuestCategoryItemData( string i_name, int i_category )
	{
		m_name = i_name;
		m_category = i_category;
	}
}
