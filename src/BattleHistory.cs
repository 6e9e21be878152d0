/*
 * Record of one scored guess: Set appends a copy of the given deck values and stores the hit and
 * graze counts. A second Set on the same instance appends onto the earlier deck.
 */
using System.Collections.Generic;
using UnityEngine;

// 戦闘履歴情報(1戦闘)
public class BattleHistory
{
	// 履歴にもたせる情報
	private int m_hitNum;
	private int m_grazeNum;

	private List<int> m_deck = new List<int>();

	public List<int> GetDeck { get { return m_deck; } }

	public int GetHitNum { get { return m_hitNum; } }
	public int GetGrazeNum { get { return m_grazeNum; } }


	// 戦闘履歴データセット
	public void Set( List<int> i_deck , int i_hit , int i_graze )
	{
		foreach( int val in i_deck )
		{
			m_deck.Add( val );
		}

		m_hitNum = i_hit;
		m_grazeNum = i_graze;
	}
}
