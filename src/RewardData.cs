/*
 * ScriptableObject holding a list of reward rows, each with an item id, a count, and virtual and
 * game money. The Param copy constructor copies all four fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class RewardData : ScriptableObject
{
	// ============================

	[System.Serializable]
	public class Param{
		public int	m_itemId;	// アイテムid

		public int 	m_num;	// 個数
		
		public int	m_virtualMoney;	// 仮想通貨
		
		public int	m_gameMoney;		// ｹﾞｰﾑ通貨

		// ====================
		public Param(){}

		public Param( Param i_param ){

			m_itemId		= i_param.m_itemId;
			m_num			= i_param.m_num;
			m_virtualMoney	= i_param.m_virtualMoney;
			m_gameMoney		= i_param.m_gameMoney;
		}
	}

	public List<Param> list = new List<Param>();
}
