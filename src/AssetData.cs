/*
 * Stores a list of id and file-name pairs as a Unity asset, and lets one entry be copied field by
 * field.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	アセットデータ
 */
public class AssetData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int				m_id;
		public string			m_fileName;

		public Param() {
		}

		public Param( Param i_param ){
			m_id		= i_param.m_id;
			m_fileName	= i_param.m_fileName;
		}
	}
}
