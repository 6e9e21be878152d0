using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds one array per row, sized by MONSTER_STRENGTH_CRITERIA_LV_NUM. Param has no id field.
/// </summary>
public class MonsterStrengthCriteriaData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int[]		m_range = new int[AppDefine.MONSTER_STRENGTH_CRITERIA_LV_NUM];

		public Param() {
		}

		public Param( Param i_param ){
			i_param.m_range.CopyTo( m_range, 0 );
		}
	}
}
