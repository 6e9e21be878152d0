/*
 * Holds id, string id and cost rows in a Unity asset list, with a field-by-field copy constructor.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	購入コストデータ
 */
public class PurchaseCostData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int		m_id;
		public string	m_stringId;
		public int		m_cost;

		public Param() {
		}

		public Param( Param i_param ){
			m_id		= i_param.m_id;
			m_stringId		= i_param.m_stringId;
			m_cost		= i_param.m_cost;
		}
	}
}
