/*
 * Stores hp, attack, defence and a drop-item array per id in a Unity asset list.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * モンスター強さテーブルデータ
 */
public class MonsterStrengthTableData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {

		public int		m_id;
		public int		m_hp;
		public int		m_atk;
		public int		m_def;
		public int[]	m_dropItem = new int[AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM];

		public Param() {
		}

		public Param( Param i_param ){
			m_id		= i_param.m_id;
			m_hp		= i_param.m_hp;
			m_atk		= i_param.m_atk;
			m_def		= i_param.m_def;
			// Throws ArgumentException if the source array is longer than
			// MONSTER_DROP_ITEM_PATTERN_NUM.
			i_param.m_dropItem.CopyTo( m_dropItem, 0 );
		}
	}
}
