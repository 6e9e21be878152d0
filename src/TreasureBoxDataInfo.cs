/*
 * Holds one treasure box: its grid position, an open flag, the contained item ids and counts, and
 * its 3D and 2D scene objects. MoveAIManager reads IsOpen and Position to wall off unopened boxes
 * in the enemy AI map.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreasureBoxDataInfo
{
	// 所持しているアイテム情報
	public class ItemData
	{
		public int m_itemId;
		public int m_itemNum;
	}

	/// <summary>
	/// Defaults to false, so a new box counts as closed and is walled off in the enemy AI map until
	/// it is opened.
	/// </summary>
	private bool			m_isOpen;			// 開封しているか。
	
	private GameObject		m_map3dObj;			// 3Dのオブジェクト
	private GameObject		m_map2dObj;			// 2Dのオブジェクト

	private List<ItemData>	m_itemList		= new List<ItemData>();	// 所持しているアイテムのリスト
	
	private PositionData	m_positionData	= new PositionData();	// ポジション

	// 所持しているアイテムの情報取得
	public List<ItemData>		ItemDataList
	{
		set
		{
			m_itemList	= value;
		}
		get
		{
			return m_itemList;
		}
	}
	
	// 開封しているか
	public bool					IsOpen
	{
		set
		{
			m_isOpen	= value;
		}
		get
		{
			return m_isOpen;
		}
	}
	
	// 位置の取得
	public PositionData			Position
	{
		set
		{
			m_positionData = value;
		}
		get
		{
			return m_positionData;
		}
	}
	
	// 3Dオブジェクトの取得
	public GameObject			Map3dObj
	{
		set
		{
			m_map3dObj	= value;
		}
		get
		{
			return m_map3dObj;
		}
	}
	
	// 2Dオブジェクトの取得
	public GameObject			Map2dObj
	{
		set
		{
			m_map2dObj	= value;
		}
		get
		{
			return m_map2dObj;
		}
	}
}
