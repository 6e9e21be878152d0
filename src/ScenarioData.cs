/*
 * Links each id to a dungeon id, floor number, start and end text ids and a condition value,
 * stored as a Unity asset list.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	シナリオデータ
 */
public class ScenarioData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int	m_id;
		public int	m_dungeonId;
		public int	m_floorNum;
		public int	m_startTextId;
		public int	m_endTextId;
		public int	m_condition;

		public Param() {
		}

		public Param( Param i_param ){
			m_id			= i_param.m_id;					
			m_dungeonId		= i_param.m_dungeonId;				
			m_floorNum		= i_param.m_floorNum;
			m_startTextId	= i_param.m_startTextId;						
			m_endTextId		= i_param.m_endTextId;			
			m_condition		= i_param.m_condition;					
		}
	}
}
