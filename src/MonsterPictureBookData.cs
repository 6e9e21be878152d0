/*
 * Holds one monster's id, defeat count and per-pattern item drop counts, and caps both counts at
 * AppDefine limits. Initialize must run first, because it creates the record and its drop array of
 * MONSTER_DROP_ITEM_PATTERN_NUM entries. Reset zeroes the values but keeps the array.
 */
using UnityEngine;

public class MonsterPictureBookData
{
	public class Param{
		public int m_id;
		public int m_defeatNum;
		public int[] m_itemDropNum;
	}


	// 図鑑データ
	private Param m_data;
	// =====================================================
	// 初期化

	public void Initialize() {
		m_data = new Param ();

		m_data.m_itemDropNum = new int[AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM];
	
		Reset ();
	}

	public int Id{
		get { return m_data.m_id; }
		set { m_data.m_id = value; }
	}
	
	public int DefeatNum{
		get { return m_data.m_defeatNum; }
		set { m_data.m_defeatNum = value; }
	}

	public void AddDefeatNum()
	{
		m_data.m_defeatNum ++;

		if( m_data.m_defeatNum > AppDefine.MONSTER_DEFEAT_NUM )
		{
			m_data.m_defeatNum = AppDefine.MONSTER_DEFEAT_NUM;
		}
	}

	public int[] ItemDropNum{
		// Returns the live array, so writes through it bypass the cap in AddItemDropNum.
		get	{ return m_data.m_itemDropNum; }
	}

	public void AddItemDropNum( int i_index, int i_addNum )
	{
		m_data.m_itemDropNum[i_index] += i_addNum;

		if( m_data.m_itemDropNum[i_index] > AppDefine.MONSTER_DROP_ITEM_NUM )
		{
			m_data.m_itemDropNum[i_index] = AppDefine.MONSTER_DROP_ITEM_NUM;
		}
	}

	public void Reset()
	{
		m_data.m_id = 0;
		m_data.m_defeatNum = 0;

		for( int i = 0; i < AppDefine.MONSTER_DROP_ITEM_PATTERN_NUM; ++i )
		{
			m_data.m_itemDropNum[i] = 0;
		}
	}

	// =====================================================
}
