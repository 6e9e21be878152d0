/*
 * Keeps the listen data table and builds a per-dungeon subset of it, from which one entry is drawn
 * at random.
 */
using System.Collections.Generic;
using ga;
using UnityEngine;

public class ListenDataManager : SingletonMono<ListenDataManager>
{
	public ListenData m_data;
	private List<ListenData.Param> m_validListenDataList = new List<ListenData.Param>();

	public ListenData.Param GetRandomValidListenData()
	{
		int num = m_validListenDataList.Count;
		// The integer range excludes its upper bound, so each valid entry is equally likely; an
		// empty list returns null.
		int index = Random.Range(0, num);
		if (num <= 0)
		{
			return null;
		}
		return m_validListenDataList[index];
	}

	public void CreateValidListenDataList(int i_dungeonId)
	{
		ClearValidListenDataList();
		foreach (ListenData.Param item in m_data.list)
		{
			// Keeps entries with start id ≤ dungeon id < end id, e.g. start 3 and end 6 are valid
			// for dungeons 3, 4 and 5.
			if (item.m_endId <= i_dungeonId)
			{
				continue;
			}
			if (item.m_startId <= i_dungeonId)
			{
				m_validListenDataList.Add(item);
			}
		}
	}

	public void ClearValidListenDataList()
	{
		m_validListenDataList.Clear();
	}

	public void SetListenData(ListenData i_data)
	{
		m_data = i_data;
	}
}
