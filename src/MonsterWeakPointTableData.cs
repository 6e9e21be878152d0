/*
 * Maps an id to an int array sized by MONSTER_WEAK_POINT_NUM, stored as a Unity asset list.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * モンスター弱点テーブルデータ
 */
public class MonsterWeakPointTableData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int		m_id;
		public int[]	m_weakPoint = new int[AppDefine.MONSTER_WEAK_POINT_NUM];

		public Param() {
		}

		public Param( Param i_param ){
			m_id = i_param.m_id;
			i_param.m_weakPoint.CopyTo( m_weakPoint, 0 );
		}
	}
}
