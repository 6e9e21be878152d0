/*
 * Stores hp, defence and one attack value per RUNE_COLOR_NUM slot per id, copyable into an
 * independent Param.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * プレイヤー基礎情報テーブルデータ
 */
public class PlayerBaseData : ScriptableObject {

	public List<Param>		list = new List<Param>();

	[System.Serializable]
	public class Param {
		public int	m_id;
		public int	m_hp;
		public int[]	m_attack = new int[AppDefine.RUNE_COLOR_NUM];
		public int	m_defence;

		public Param() {
		}

		public Param( Param i_param ){
			m_id		= i_param.m_id;
			m_hp		= i_param.m_hp;
			i_param.m_attack.CopyTo( m_attack, 0 );
			m_defence	= i_param.m_defence;
		}
	}
}
