/*
 * Stores item rows in a Unity asset, each Param nesting a UseData block and a fixed array of
 * Material entries. The copy constructor gives the new Param its own UseData and attack array by
 * writing values into the objects the field initializers created. Material entries are copied by
 * reference.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	アイテムデータ
 */
public class ItemData : ScriptableObject {

    public List<Param> list = new List<Param>();

    [System.Serializable]
    public class UseData
    {
        public int m_recoveryHp;
        public int m_recoveryStatusId;
        public int m_recoveryStatusRate;
        public int m_hp;
        /// <summary>
        /// Sized by AppDefine.RUNE_COLOR_NUM, like the attack array in PlayerBaseData.
        /// </summary>
        public int[] m_atk = new int[AppDefine.RUNE_COLOR_NUM];
        public int m_def;
        public int m_specialEffectId;
        public int m_recoveryTime;
    }

    [System.Serializable]
    public class Material
    {
        public int m_id;
        public int m_num;
    }

    [System.Serializable]
    public class Param {
		public int		m_id;
		public string	m_name;
		public string	m_iconSpriteName;
		public int		m_categoryId;
		public int		m_rarity;
		public int		m_price;
        public UseData  m_useData = new UseData();
        /// <summary>
        /// Entries are null in a newly constructed Param until filled.
        /// </summary>
        public Material[] m_materialData = new Material[AppDefine.MATERIAL_PATTERN_NUM];
		public int		m_createTime;
        public int m_enableCreateTiming;
		public string	m_explanation;
		public int		m_moodId;
		public int		m_eatSeId;

		public Param() {
		}

		public Param( Param i_param ){
			m_id			    = i_param.m_id;
		    m_name              = i_param.m_name;
			m_iconSpriteName	= i_param.m_iconSpriteName;
			m_categoryId		= i_param.m_categoryId;
			m_rarity			= i_param.m_rarity;
			m_price				= i_param.m_price;
            // UseData is copied field by field rather than by assigning the reference, so later
            // edits to either Param's UseData stay separate.
            m_useData.m_recoveryHp         = i_param.m_useData.m_recoveryHp;
            m_useData.m_recoveryStatusId    = i_param.m_useData.m_recoveryStatusId;
            m_useData.m_recoveryStatusRate = i_param.m_useData.m_recoveryStatusRate;
            m_useData.m_hp                 = i_param.m_useData.m_hp;
            // CopyTo needs the source to be no longer than RUNE_COLOR_NUM, or it throws
            // ArgumentException.
            i_param.m_useData.m_atk.CopyTo( m_useData.m_atk, 0 );
            m_useData.m_def                = i_param.m_useData.m_def;
            m_useData.m_specialEffectId    = i_param.m_useData.m_specialEffectId;
            m_useData.m_recoveryTime       = i_param.m_useData.m_recoveryTime;
            // Material is a class, so both Params point at the same Material objects after this
            // copy.
            i_param.m_materialData.CopyTo( m_materialData, 0 );
            m_createTime        = i_param.m_createTime;
            m_enableCreateTiming = i_param.m_enableCreateTiming;
			m_explanation		= i_param.m_explanation;
			m_moodId			= i_param.m_moodId;
			m_eatSeId			= i_param.m_eatSeId;
		}
	}
}
