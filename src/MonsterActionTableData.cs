/*
 * Holds, per id, two int arrays both sized by AppDefine.MONSTER_ACTION_NUM, stored as a Unity
 * asset list.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 *	モンスター行動テーブルデータ
 */
public class MonsterActionTableData : ScriptableObject {

	public List<Param>		list = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int m_id;
        public int[] m_actionId = new int[AppDefine.MONSTER_ACTION_NUM];
        public int[] m_actionRate = new int[AppDefine.MONSTER_ACTION_NUM];

        public Param()
        {
        }

        public Param(Param i_param)
        {
            m_id = i_param.m_id;
            // Both CopyTo calls throw ArgumentException if a source array is longer than
            // MONSTER_ACTION_NUM.
            i_param.m_actionId.CopyTo(m_actionId, 0);
            i_param.m_actionRate.CopyTo(m_actionRate, 0);
        }
    }
}
