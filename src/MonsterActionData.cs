/*
 * Stores monster action rows (name, damage rate, abnormal status id, effect and sound ids) in a
 * Unity asset list, with a copy constructor for single rows.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterActionData : ScriptableObject {

	public List<Param>		list = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int m_id;
        public string m_name;
        /** 攻撃倍率 */
        public float m_damageRate;
        /** 状態異常ID */
        public int m_abnormalId;
        /** 攻撃エフェクト継続ターン */
        public int m_atkEffectContinueTurn;
        /** 攻撃エフェクトID */
        public int m_atkEffectId;
        /** 攻撃SEID */
        public int m_atkSeId;
        public Param()
        {
        }

        /// <summary>
        /// All seven fields are values or strings, so the copy is independent of the source.
        /// </summary>
        public Param(Param i_param)
        {
            m_id = i_param.m_id;
            m_name = i_param.m_name;
            m_damageRate = i_param.m_damageRate;
            m_abnormalId = i_param.m_abnormalId;
            m_atkEffectContinueTurn = i_param.m_atkEffectContinueTurn;
            m_atkEffectId = i_param.m_atkEffectId;
            m_atkSeId = i_param.m_atkSeId;
        }
    }
}
