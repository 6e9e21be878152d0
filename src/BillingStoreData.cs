/*
 * Keeps id and code pairs in a serializable Unity asset list, and lets one entry be duplicated
 * through its second constructor.
 */
using System.Collections.Generic;
using UnityEngine;

public class BillingStoreData : ScriptableObject {
	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int				m_id;
		public string			m_code;

		public Param() {
		}

		public Param( Param param ) {
			this.m_id   = param.m_id;
			this.m_code = param.m_code;
		}
	}
}
