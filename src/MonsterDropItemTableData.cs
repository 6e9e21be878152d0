/*
 * Maps an id to a fixed array of drop item entries, each with an item id, a rate and a count.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	モンスターアイテムドロップテーブルデータ
 */
public class MonsterDropItemTableData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Detail {
		public int		m_itemId;
		public int		m_dropRate;
		public int		m_num;
	}

	[System.Serializable]
	public class Param {
		public int	m_id;
		public Detail[]	m_detail = new Detail[AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM];

		public Param() {
		}

		public Param( Param i_param ){
			m_id				= i_param.m_id;
			// Copies Detail references only.
			i_param.m_detail.CopyTo( m_detail, 0 );
		}
	}
}
