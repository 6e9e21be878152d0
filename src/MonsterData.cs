/*
 * Stores monster rows in a Unity asset: stats, ids of the action, drop and weak-point tables, a
 * book number, and a fixed array of Achievement entries. The copy constructor duplicates the
 * scalars and copies the achievement references.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	モンスターデータ
 */
public class MonsterData : ScriptableObject {

	/**
	 *	実績
	 */
	[System.Serializable]
	public class Achievement {
		public int m_kind;								//! 実績種別
		public int m_count;								//! 回数
	}

	public List<Param>		list = new List<Param>();

    [System.Serializable]
    public class Param {
		public int	m_id;
		public string	m_name;
		public int	m_category;
		public string m_imageName;
		public int	m_hpMax;
		public int	m_atk;
		public int	m_def;
		public int	m_actionTableId;
		public int	m_itemDropTableId;
		public int	m_weakPointTableId;
		public string	m_explanation;
		public int		m_bookNumber;
		/// <summary>
		/// Sized by AppDefine.MONSTER_ACHIVEMENT_NUM. Its entries start null until filled.
		/// </summary>
		public Achievement[] m_achivement = new Achievement[AppDefine.MONSTER_ACHIVEMENT_NUM];

		public Param() {
		}

		public Param( Param i_param ){
			m_id					= i_param.m_id;				
			m_name					= i_param.m_name;				
			m_category				= i_param.m_category;			
			m_imageName				= i_param.m_imageName;			
			m_explanation			= i_param.m_explanation;		
			m_hpMax					= i_param.m_hpMax;			
			m_atk					= i_param.m_atk;				
			m_def					= i_param.m_def;				
			m_actionTableId			= i_param.m_actionTableId;		
			m_itemDropTableId		= i_param.m_itemDropTableId;		
			m_weakPointTableId		= i_param.m_weakPointTableId;	
			m_bookNumber			= i_param.m_bookNumber;
		    // Achievement is a class, so the new array shares the same Achievement objects as the
		    // source.
		    i_param.m_achivement.CopyTo( m_achivement, 0 );
		}
	}
}
