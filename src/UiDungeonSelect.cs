/*
 * Fills the dungeon select screen's recycled list and its dialogs for DungeonSelectMain. The list
 * m_listItem2 keeps a pool of item objects, and each item records the data row it currently shows
 * in position_index. CreateDugeonList registers the fill callbacks, and SetupDungeonListItem draws
 * one pooled item from a data entry. SetupDungeonListItemForRateUpIcon refreshes only the
 * rare-drop badge on every pooled item. The dialog helpers assemble text entries and open a Yes/No
 * confirmation or an OK notice.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UiDungeonSelect : UiHomeBase
{
	//--------------------------------------------------------------	
	protected override void _Start()
	{
		StartBase();
	}

	protected override void _Update()
	{

	}
	protected override void _StartIn()
	{

	}

	// ボタンのリストをセットアップ（リストを延長=スクロールさせる機能もあり注意すること）
	public override void SetupButton( int i_index = 0 )
	{
		// Button index equals pooled item index, which GetDungeonListPostionIndex later turns into
		// a data row. i_index is not used.
		ButtonList.Clear();

		foreach( MenuListItem2.ItemInfo itemInfo in m_listItem2.ItemList )
		{
			ButtonList.Add( itemInfo.item.gameObject );
		}
	}

	//--------------------------------------------------------------
	// ダンジョンリストの作成
	public void CreateDugeonList( List< DungeonSelectMain.SelectDungeonData > i_dataList, MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update )
	{
		// Callbacks are assigned before ResetItemList so they are in place when the list is sized
		// to one row per entry.
		m_listItem2.OnSetupItemCallback = i_setup;
		m_listItem2.OnUpdateItemCallback = i_update;

		m_listItem2.ResetItemList( i_dataList.Count, true );
	}

	public void SetupDungeonListItem( int i_itemIndex, DungeonSelectMain.SelectDungeonData i_data, float i_time )
	{
		TextDataManager textMngr = TextDataManager.instance;
		
		var item = m_listItem2.ItemList[ i_itemIndex ].item;
		
		// ダンジョン名
		item.FindChild( "TxtName" ).GetComponent<UILabel>().text = i_data.Name;
		
		// The h_0101 text is used as a format string, with the floor count as its only argument.
		item.FindChild( "TxtFloor" ).GetComponent<UILabel>().text = string.Format( textMngr.GetTextData( "h_0101" ).m_text, i_data.FloorNum );
		// draw clear mark
		item.FindChild( "ClearMark" ).gameObject.SetActive( i_data.ClearCount > 0 ? true : false );

		// new
		item.FindChild( "New" ).gameObject.SetActive( i_data.New );
		if( i_data.New )
		{
			const string ANIM_KEY = "NewDungeon";
			item.animation[ ANIM_KEY ].wrapMode = WrapMode.PingPong;
			item.animation.Play( ANIM_KEY );
			// Sets the animation time from the caller's shared timer, so every blinking badge
			// stays in phase whenever an item is redrawn.
			item.animation[ ANIM_KEY ].time = i_time;
		}

		// レアリティアップ
		GameObject rateUpObj = item.FindChild( "RareDrop" ).gameObject;
		rateUpObj.SetActive( i_data.RateUp );
		if( i_data.RateUp )
		{
			const string ANIM_KEY = "RareDrop";
			rateUpObj.animation[ ANIM_KEY ].wrapMode = WrapMode.PingPong;
			rateUpObj.animation.Play( ANIM_KEY );
			rateUpObj.animation[ ANIM_KEY ].time = i_time;
		}
	}

	public void SetupDungeonListItemForRateUpIcon( List< DungeonSelectMain.SelectDungeonData > i_dataList, float i_time )
	{
		// ダンジョンリストは座標を使いまわしているため
		foreach( var item in m_listItem2.ItemList )
		{
			var itemTran = item.item;

			// レアリティアップ
			GameObject rateUpObj = itemTran.FindChild( "RareDrop" ).gameObject;

			int index = item.position_index;
			// Skips pooled items that show no valid row. For example, a position_index of -1 is
			// passed over.
			if( index < 0 || index >= m_listItem2.ItemPositionNum )
			{
				continue;
			}
			
			// Only the badge is updated here, so this can run every frame without redrawing names
			// and floors.
			DungeonSelectMain.SelectDungeonData data = i_dataList[ index ];
			rateUpObj.SetActive( data.RateUp );
			if( data.RateUp )
			{
				const string ANIM_KEY = "RareDrop";
				rateUpObj.animation[ ANIM_KEY ].wrapMode = WrapMode.PingPong;
				rateUpObj.animation.Play( ANIM_KEY );
				rateUpObj.animation[ ANIM_KEY ].time = i_time;
			}
		}
	}

	// ダンジョンリストの破棄
	public void DestroyDungeonList()
	{
	}

	public int GetDungeonListPostionIndex( int i_itemIndex )
	{
		return m_listItem2.ItemList[ i_itemIndex ].position_index;
	}

	// ダンジョン確認ウィンドウを表示する（ダンジョンへ向かいますか？）
	public void OpenDungeonConfirmWindow( DungeonSelectMain.SelectDungeonData i_data )
	{
		TextDataManager textMngr = TextDataManager.instance;
		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		DialogWindow.TextData textData;

		textData = new DialogWindow.TextData();
		textData.ObjName = "Txt";
		// The element limit is shown only when it lies strictly between 0 and
		// LIMIT_STOCK_ITEM_NUM. For example, a value of 0 selects h_0103, which omits the limit.
		if( 0 < i_data.ElementStartMaxHaveNum && i_data.ElementStartMaxHaveNum < AppDefine.LIMIT_STOCK_ITEM_NUM )
		{
			textData.Text = string.Format( textMngr.GetTextData( "h_0102" ).m_text
										  , i_data.Name
										  , i_data.FloorNum
										  , i_data.ElementStartMaxHaveNum );
		}
		else
		{
			textData.Text = string.Format( textMngr.GetTextData( "h_0103" ).m_text
			                              , i_data.Name
			                              , i_data.FloorNum );
		}
		textDataList.Add( textData );

		// オープン開始
		OpenWindow( DialogWindowManager.eType.S_YES_NO, textDataList, null );
	}

	// 装備所持数制限で引っかかりましたウインドウを表示する
	public void OpenNoticeOverEqiupHaveNumWindow()
	{
		TextDataManager textMngr = TextDataManager.instance;
		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		DialogWindow.TextData textData = null;

		// 装備を売って持ち数を空けてください
		textData = new DialogWindow.TextData();
		textData.ObjName = "Txt";
		textData.Text = textMngr.GetTextData( "h_0314" ).m_text;
		textDataList.Add( textData );

		// オーブン開始
		DialogWindowManager.instance.Open( DialogWindowManager.eType.S_OK, textDataList, "se_002B", "se_003", null );
		// Enables the dialog buttons so that a ClickWindow caller can read the OK press.
		SetReactionButtonWindow( true );
	}

	public void OpenNoticeReturnTitleWindow()
	{
		TextDataManager textMngr = TextDataManager.instance;
		List<DialogWindow.TextData> textDataList = new List<DialogWindow.TextData>();
		DialogWindow.TextData textData = null;
		
		// ゲームを終了しますウインドウ
		textData = new DialogWindow.TextData();
		textData.ObjName = "Txt";
		textData.Text = textMngr.GetTextData( "h_0104" ).m_text;
		textDataList.Add( textData );
		
		// オーブン開始
		DialogWindowManager.instance.Open( DialogWindowManager.eType.S_OK, textDataList, "se_002B", "se_003", null );
		// DungeonSelectMain reads this dialog in UpdateReturnTitle. Closing it starts the fade to
		// the title scene.
		SetReactionButtonWindow( true );
	}
}
