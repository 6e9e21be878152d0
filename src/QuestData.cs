/*
 * Stores quest rows in a Unity asset list: title and explanation text, category, and start and
 * clear conditions. Each condition has a main and a sub value, and the clear condition also has a
 * count, plus a reward item id and amount.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	クエストデータ
 */
public class QuestData : ScriptableObject {

    public List<Param>      list = new List<Param>();

    [System.Serializable]
    public class Param
    {
		public int	m_id;
		public string	m_title;
		public string	m_explanation;
        public int m_category;
        public int m_startCondition;
        public int m_startConditionSub;
        public int m_clearCondition;
        public int m_clearConditionSub;
        public int m_clearConditionNum;
		public int	m_rewardItemId;
		public int	m_rewardItemNum;

        public Param()
        { 
        }

        /// <summary>
        /// All eleven fields are ints or strings, so the copy shares no mutable state with the
        /// source.
        /// </summary>
        public Param(Param i_param)
        {
			m_id     = i_param.m_id;
			m_title        = i_param.m_title;
			m_explanation         = i_param.m_explanation;
            m_category            = i_param.m_category;
            m_startCondition      = i_param.m_startCondition;
            m_startConditionSub   = i_param.m_startConditionSub;
            m_clearCondition      = i_param.m_clearCondition;
            m_clearConditionSub   = i_param.m_clearConditionSub;
            m_clearConditionNum   = i_param.m_clearConditionNum;
            m_rewardItemId   = i_param.m_rewardItemId;
            m_rewardItemNum   = i_param.m_rewardItemNum;
        }
    }
}
