/*
 * Holds per-id display settings for monsters in a Unity asset list: position, scale, animation
 * times and range values, and a pivot id.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterDisplayData : ScriptableObject {

	public List<Param>		list = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public int m_id;
        public int m_positionX;
        public int m_positionY;
        /// <summary>
        /// Scale and scale range are floats, while the other fields are ints.
        /// </summary>
        public float m_scale;
        public float m_scaleRange;
        public int m_scaleExpandAnimTime;
        public int m_scaleShrinksAnimTime;
        public int m_upDownRange;
        public int m_upDownAnimTime;
        public int m_pivotId;

        public Param()
        {
        }

        /// <summary>
        /// Every field is a value type, so the copy fully separates from the source.
        /// </summary>
        public Param(Param i_param)
        {
            m_id = i_param.m_id;
            m_positionX = i_param.m_positionX;
            m_positionY = i_param.m_positionY;
            m_scale = i_param.m_scale;
            m_scaleRange = i_param.m_scaleRange;
            m_scaleExpandAnimTime = i_param.m_scaleExpandAnimTime;
            m_scaleShrinksAnimTime = i_param.m_scaleShrinksAnimTime;
            m_upDownRange = i_param.m_upDownRange;
            m_upDownAnimTime = i_param.m_upDownAnimTime;
            m_pivotId = i_param.m_pivotId;
        }
    }
}
