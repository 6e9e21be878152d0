/*
 * Holds id, string id and text rows in a Unity asset list, copyable field by field.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int		m_id;
		public string	m_stringId;
		public string	m_text;

		public Param() {
		}

		public Param( Param i_param ){
			m_id		= i_param.m_id;
			m_stringId	= i_param.m_stringId;
			m_text		= i_param.m_text;
		}
	}
}
