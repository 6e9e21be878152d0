/*
 * Holds the room layout of the current floor: a list of room entries, each with a rectangle and a
 * monster-house flag, plus a count of monster houses. The count is stored on its own and is not
 * derived from the flags. ClearData sets it to zero and empties the list, and is to be called when
 * the floor changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoomDataInfo
{
	//---------------------------------------------------------------------------------------
	// クラス
	// 部屋データクラス
	public class Data
	{
		private Rect	m_rect;			// 範囲
		
		private bool	m_isMonsterHouse; 
		
		// Raect変数に設定する
		public Rect Rect
		{
			set
			{
				m_rect			= value;	
			}
			
			get
			{
				return m_rect;	
			}
		}//------------------------------

		// モンタスハウスであるかの判定に設定する
		public bool IsMonsterHouse
		{
			set
			{
				m_isMonsterHouse			= value;	
			}
			
			get
			{
				return m_isMonsterHouse;	
			}
		}//------------------------------

	}
	//---------------------------------------------------------------------------------------
	
	//---------------------------------------------------------------------------------------
	// メンバ変数
	private int								m_monusterHouseNum;		// モンスターハウスの数
	/// <summary>
	/// Created along with the object, so DataList is non-null unless null is assigned through the
	/// setter.
	/// </summary>
	private List<RoomDataInfo.Data>			m_list			= new List<RoomDataInfo.Data>(); // 部屋情報を格納したリスト
	//---------------------------------------------------------------------------------------
	
	//---------------------------------------------------------------------------------------
	// モンスターハウスの部屋数
	public int MounsterHouseNum
	{
		set
		{
			m_monusterHouseNum			= value;	
		}
		
		get
		{
			return m_monusterHouseNum;	
		}
	}//------------------------------

	// 格納している部屋情報を取得
	public List<RoomDataInfo.Data> DataList
	{
		set
		{
			// The setter replaces the list reference, so lists fetched earlier keep their old
			// contents. ClearData empties only the current list.
			m_list			= value;	
		}
		
		get
		{
			return m_list;	
		}
	}//------------------------------
	//---------------------------------------------------------------------------------------
	
	//---------------------------------------------------------------------------------------
	// 全データのクリア
	// （フロアが切り替わった場合は呼び出す）
	public void ClearData()
	{
		// モンスターハウスの数を0に設定
		MounsterHouseNum			= 0;
		
		// リスト情報をクリア 
		DataList.Clear();
	}
	//---------------------------------------------------------------------------------------
	
}
