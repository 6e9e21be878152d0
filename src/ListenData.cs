/*
 * Holds id, text and start and end id rows in a Unity asset list, each row copyable through the
 * second constructor.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	聞くデータ
 */
public class ListenData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int		   m_id;
		public string	   m_text;
		public int		   m_startId;
		public int		   m_endId;

		public Param() {
		}

		public Param( Param i_param ){
			m_id		= i_param.m_id;
			m_text	    = i_param.m_text;
			m_startId	= i_param.m_startId;
			m_endId		= i_param.m_endId;
		}
	}
}
