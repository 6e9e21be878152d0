/*
 * Stores shop rows in a Unity asset list: item id and count, goods name, price, order and unlock
 * values.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	ショップデータ
 */
public class ShopData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int	m_id;
		public int	m_itemId;
		public int	m_num;
		public string m_goodsName;
		public int	m_price;
		public int	m_order;
		public int	m_unlock;

		public Param() {
		}

		/// <summary>
		/// Plain value copy of all seven fields.
		/// </summary>
		public Param( Param i_param ){
			m_id		= i_param.m_id;
			m_itemId	= i_param.m_itemId;
			m_num		= i_param.m_num;
			m_goodsName = i_param.m_goodsName;
			m_price		= i_param.m_price;
			m_order 	= i_param.m_order;
			m_unlock	= i_param.m_unlock;
		}
	}
}
