/*
 * Holds one Param per dungeon in a Unity asset list. The copy constructor copies the scalar fields
 * and the first reward, then copies each element of the drop-up rate array.
 */
using System.Collections.Generic;
using UnityEngine;

public class DungeonData : ScriptableObject {

	public List<Param>		list = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int m_id;
        public string m_dungeonName;
        public int m_floorNum;
        public int m_checkAppearId;
        public RewardData.Param m_firstReward = new RewardData.Param();
        public int m_elementStartMaxHaveNum;
        public int m_rank;
        public int[] m_dropUpRateDataArray = new int[AppDefine.ONE_WEEK_TO_DAY];

        public Param()
        {
        }

        public Param(Param i_param)
        {
            m_id = i_param.m_id;
            m_dungeonName = i_param.m_dungeonName;
            m_floorNum = i_param.m_floorNum;
            m_checkAppearId = i_param.m_checkAppearId;
            // Takes the source's value as is, so the object made by the field initializer is
            // discarded.
            m_firstReward = i_param.m_firstReward;
            m_elementStartMaxHaveNum = i_param.m_elementStartMaxHaveNum;
            m_rank = i_param.m_rank;
            // The loop reads exactly ONE_WEEK_TO_DAY elements, so a shorter source array throws
            // IndexOutOfRangeException and extra source elements are ignored.
            for (int i = 0; i < AppDefine.ONE_WEEK_TO_DAY; i++)
            {
                m_dropUpRateDataArray[i] = i_param.m_dropUpRateDataArray[i];
            }
        }
    }
}
