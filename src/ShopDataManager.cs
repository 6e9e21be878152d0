/*
 * Holds the shop data received from the server and answers lookups over its list. SetShopData must
 * run before any getter, because each one reads m_data.list directly.
 */
using System.Collections.Generic;
using UnityEngine;


//-----------------------------------------------
/*!
  * @brief	サーバから取得したショップデータ管理
  *
  */
//-----------------------------------------------
public class ShopDataManager : ga.SingletonMono<ShopDataManager>
{	
	//-----------------------------------------------
	/*!
	  * @brief ショップデータを取得
	  * @param[in] i_id ショップID
	  */
	//-----------------------------------------------
	public ShopData.Param GetShopData( int i_id )
	{
		// Returns the first entry whose m_id matches, or the type's default when none does;
		// duplicate ids are not detected.
		ShopData.Param data = m_data.list.Find( p => p.m_id == i_id );
		return data;
	}

	//-----------------------------------------------
	/*!
	  * @brief ショップデータを取得
	  * @param[in] i_order 表示オーダー
	  */
	//-----------------------------------------------
	public ShopData.Param GetShopDataFromOrder( int i_order )
	{
		// Same first-match rule, keyed on the display order m_order.
		ShopData.Param data = m_data.list.Find( p => p.m_order == i_order );
		return data;
	}
	
	//-----------------------------------------------
	/*!
	  * @brief リストを取得
	  */
	//-----------------------------------------------
	public List<ShopData.Param> GetList()
	{
		// The stored list itself is returned, so any change a caller makes shows up in later
		// lookups.
		return m_data.list;
	}
	
	//-----------------------------------------------
	/*!
	  * @brief ショップデータ
	  */
	//-----------------------------------------------
	public ShopData m_data = null;

	//-----------------------------------------------
	/*!
	  * @brief ショップデータをセットする
	  * @param[in] i_shopData ショップデータ
	  */
	//-----------------------------------------------
	public void SetShopData( ShopData i_shopData )
	{
		// Replaces the reference outright; earlier data is not merged.
		m_data = i_shopData;
	}
}
