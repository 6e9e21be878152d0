/*
 * Pairs a floor id with a fixed array of treasure-box item entries, each holding a rate and a min
 * and max item count.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	ダンジョンフロア宝箱テーブルデータ
 */
public class DungeonFloorTreasureBoxTableData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Detail {
		public int		m_itemId;
		public int		m_appearRate;
		public int		m_minItemNum;
		public int		m_maxItemNum;
	}

	[System.Serializable]
	public class Param {
		public int		m_floorId;
		public Detail[]	m_detail = new Detail[AppDefine.DUNGEON_FLOOR_TREASURE_BOX_PATTERN_NUM];

		public Param() {
		}

		public Param( Param i_param ){
			m_floorId		= i_param.m_floorId;
			// The Detail objects are shared with the source. Only the array itself is new.
			i_param.m_detail.CopyTo( m_detail, 0 );
		}
	}
}
