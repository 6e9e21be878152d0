/*
 * Stores trap id and name pairs in a Unity asset list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrapData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int	m_id;
		public string m_name;

		public Param() {
		}

		public Param( Param i_param ){
			m_id        = i_param.m_id;
			m_name      = i_param.m_name;
		}
	}
}
