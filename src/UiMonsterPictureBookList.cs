/*
 * Drives the picture book list window found under PanelWindow/WinMiddleMonster. Setup must run
 * first: it caches the root and grid objects and initializes the grid's MenuListItem2. Open
 * installs the item callbacks and rebuilds the items, while Restore rebuilds them with the
 * callbacks already set. Both rebuild ButtonList with the close button at index 0 and then one
 * entry per item slot, the order SystemMain.UpdatePictureBook relies on when it subtracts one from
 * a click id.
 */
using System.Collections.Generic;
using UnityEngine;
using ga;

/// <summary>
/// 図鑑リスト
/// </summary>
public class UiMonsterPictureBookList
{
	private GameObject				m_listRootObj;
	private GameObject				m_gridObj;

	private List<GameObject>		m_buttonObj			= new List<GameObject>();	// ボタンまとめ

	/// <summary>
	/// Setup this instance.
	/// </summary>
	public void Setup()
	{
		m_listRootObj   = GameObject.Find( "PanelWindow/WinMiddleMonster" ).gameObject;
		m_gridObj		= m_listRootObj.transform.FindChild( "Scroll View/Grid" ).gameObject;
		
		MenuListItem2	menuListItem2 = m_gridObj.GetComponent<MenuListItem2>();
		menuListItem2.Initialize();
	}

	/// <summary>
	/// Open the specified i_dataList, i_setup and i_update.
	/// </summary>
	/// <param name="i_dataList">I data list.</param>
	/// <param name="i_setup">I up.</param>
	/// <param name="i_update">I update.</param>
	public void Open( List<MonsterData.Param> i_dataList , MenuListItem2.OnSetupItem i_setup , MenuListItem2.OnUpdateItem i_update )
	{
		SetActiveListRootObj( true );

		MenuListItem2	menuListItem2 = m_gridObj.GetComponent<MenuListItem2>();
		menuListItem2.OnSetupItemCallback  = i_setup;
		menuListItem2.OnUpdateItemCallback = i_update;

		// The item count equals the data list size. The second argument is true here and false in
		// Restore.
		menuListItem2.ResetItemList( i_dataList.Count , true );

		m_buttonObj.Clear();
		// ButtonX goes first, so item slot n sits at index n + 1.
		m_buttonObj.Add(m_listRootObj.transform.FindChild("ButtonX").gameObject);
		foreach ( var itemInfo in menuListItem2.ItemList ){
			m_buttonObj.Add( itemInfo.item.gameObject );
		}
	}

	public void Restore( List<MonsterData.Param> i_dataList )
	{
		SetActiveListRootObj( true );

		MenuListItem2	menuListItem2 = m_gridObj.GetComponent<MenuListItem2>();
		menuListItem2.ResetItemList( i_dataList.Count , false );

		m_buttonObj.Clear();
		m_buttonObj.Add(m_listRootObj.transform.FindChild("ButtonX").gameObject);
		foreach ( var itemInfo in menuListItem2.ItemList ){
			m_buttonObj.Add( itemInfo.item.gameObject );
		}
	}

	public void SetupMonsterListItem( Transform i_trs , int i_no , MonsterData.Param i_data )
	{
		TextDataManager		textDataMgr		= SingletonMono<TextDataManager>.instance;
		MonsterPictureBookData pictureData	= SingletonMono<GameManager>.instance.GetMonsterPictureBook( i_data.m_id );

		MonsterData.Param	monsterData	= i_data;
		// The number shown is one-based: i_no 0 is formatted as 1 through text id h_0506.
		i_trs.FindChild( "TxtNo" ).GetComponent<UILabel>().text = string.Format( textDataMgr.GetTextData( "h_0506" ).m_text , (i_no + 1) );

		// Entries with no picture book record for m_id become ignored buttons with placeholder
		// name text, which UpdatePictureBook treats as not selectable.
		if ( pictureData != null ){
			i_trs.GetComponent<CommonButton>().IsIgnore = false;
			i_trs.FindChild( "TxtName" ).GetComponent<UILabel>().text = monsterData.m_name;
		}else{
			i_trs.GetComponent<CommonButton>().IsIgnore = true;
			i_trs.FindChild( "TxtName" ).GetComponent<UILabel>().text = textDataMgr.GetTextData( "h_0514" ).m_text;
		}
	}

	public void Close()
	{
		SetActiveListRootObj( false );
	}

	public void SetActiveListRootObj( bool i_bActive )
	{
		m_listRootObj.SetActive( i_bActive );
	}


	public List<GameObject> ButtonList
	{
		get{ return m_buttonObj; }
	}

	/// <summary>
	/// Maps an item slot to the data position it currently shows. SystemMain uses the result to
	/// index its sorted monster list.
	/// </summary>
	public int GetPositionIndex( int i_itemIndex )
	{
		MenuListItem2	menuListItem2 = m_gridObj.GetComponent<MenuListItem2>();
		return menuListItem2.ItemList[ i_itemIndex ].position_index;
	}

	public MenuListItem2 GetMenuListItem2()
	{
		return m_gridObj.GetComponent<MenuListItem2>();
	}
}
