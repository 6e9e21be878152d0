/*
 * Holds id, present item id and present item count rows in a Unity asset list.
 */
using System.Collections.Generic;
using UnityEngine;

public class SerialCodeData : ScriptableObject {
	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int		m_id;
		public int		m_presentItemId;
		public int		m_presentItemNum;

		public Param() {
		}

		public Param( Param i_param ){
			m_id				= i_param.m_id;
			m_presentItemId		= i_param.m_presentItemId;
			m_presentItemNum	= i_param.m_presentItemNum;
		}
	}
}
