/*
 * Maps a floor id to a fixed-size array of monster Detail rows in a Unity asset. Detail has no
 * copy constructor.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	フロアモンスター出現テーブルデータ
 */
public class DungeonFloorMonsterTableData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Detail {
		public int		m_enemyId;
		public int		m_appearRate;
		public int		m_strengthId;
		public int		m_moveType;
		public int		m_overwriteActionTableId;
		public int		m_overwriteWeakPointTableId;
		public int		m_overwriteHp;
		public int		m_overwriteAttack;
		public int		m_overwriteDefence;
		public int[]	m_runeFrameNumRate = new int[AppDefine.MONSTER_RUNE_FRAME_NUM];
		public int[]	m_itemDropRate = new int[AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM];
	}

	[System.Serializable]
	public class Param {
		public int		m_floorId;
		/// <summary>
		/// In a newly constructed Param these entries are null until filled.
		/// </summary>
		public Detail[]	m_detail = new Detail[AppDefine.DUNGEON_FLOOR_MONSTER_PATTERN_NUM];

		public Param() {
		}

		public Param( Param i_param ){
			m_floorId		= i_param.m_floorId;
			// Copies Detail references into the new array, so both Params share the Detail
			// objects. A source longer than the target throws ArgumentException.
			i_param.m_detail.CopyTo( m_detail, 0 );
		}
	}
}
