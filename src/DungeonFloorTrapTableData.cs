/*
 * Pairs a floor id with a fixed array of trap ids and float appearance rates, stored in a Unity
 * asset.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	フロアワナ出現テーブルデータ
 */
public class DungeonFloorTrapTableData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Detail {
		public int		m_trapId;
		public float	m_appearRate;
	}

	[System.Serializable]
	public class Param {
		public int		m_floorId;
		public Detail[]	m_detail = new Detail[AppDefine.DUNGEON_FLOOR_TRAP_PATTERN_NUM];

		public Param() {
		}

		public Param( Param i_param ){
			m_floorId		= i_param.m_floorId;
			// Only references to the Detail objects are copied, not the objects themselves.
			i_param.m_detail.CopyTo( m_detail, 0 );
		}
	}
}
