/*
 * Runs the home workshop screen. _Start stores widgets for each crafting slot. SetSlotData redraws
 * one slot from its state and its times, and SetupButton switches the selectable objects between
 * the slot grid and the make-item list. The remaining methods open dialogs for crafting, buying
 * slots, skipping time and raising owned-item limits, and play the time-skip and opening
 * animations. _Start must run before any other method: it fills m_compositSlotData and
 * m_compositButtonList in the order of m_compositButton, and SetSlotData and SetupButton read both
 * lists by that shared index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Uses members inherited from UiHomeBase, such as m_root, m_listItem2, ButtonList, OpenWindow and
/// SetValidButtonReaction. Those members must be set up by StartBase before _Start searches m_root.
/// </summary>
public class UiWorkShop : UiHomeBase
{
	public class ButtonSetupData
	{
		private int m_condition;
	}

	/// <summary>
	/// Holds the widgets of one crafting slot, each found by child name in _Start. SetSlotData
	/// turns these widgets on and off, and restyles them, for each slot state.
	/// </summary>
	public class UiCompositSlotData
	{
		private UIButton m_button;
		private UISprite m_itemIcon;
		private UISprite m_potIcon;
		private UILabel m_txtMakeItemName;
		private UILabel m_txtTime;
		private UISprite m_timeMeter;
		private UILabel m_txtFinishItemName;
		private UISprite m_finishMark;

		public UIButton UiButton
		{
			get { return m_button; }
			set { m_button = value; }
		}
		public UISprite ItemIcon
		{
			get { return m_itemIcon; }
			set { m_itemIcon = value; }
		}
		public UISprite PotIcon
		{
			get { return m_potIcon; }
			set { m_potIcon = value; }
		}

		public UILabel TxtMakeItemName
		{
			get { return m_txtMakeItemName; }
			set { m_txtMakeItemName = value; }
		}

		public UILabel TxtTime
		{
			get { return m_txtTime; }
			set { m_txtTime = value; }
		}
		public UISprite TimeMeter
		{
			get { return m_timeMeter; }
			set { m_timeMeter = value; }
		}
		public UILabel TxtFinishItemName
		{
			get { return m_txtFinishItemName; }
			set { m_txtFinishItemName = value; }
		}
		public UISprite FinishMark
		{
			get { return m_finishMark; }
			set { m_finishMark = value; }
		}
	}

	/// <summary>
	/// Chooses which clip PlayTimeSkipEffect plays: IN plays "WorkshopSpeedIn" and OUT plays
	/// "WorkshopSpeedOut".
	/// </summary>
	public enum eTimeSkipEffect
	{
		IN = 0,
		OUT,
	}

	/// <summary>
	/// SetupButton casts its int argument to this enum, so 0 selects the slot grid and 1 selects
	/// the make-item list.
	/// </summary>
	public enum eButtonSet
	{
		// ????
		SELECT_COMPOSIT_SLOT = 0,
		// ?A?C?e???I??
		SELECT_MAKE_ITEM,
	}

	/// <summary>
	/// Slot root objects. An index into this array is also the index into m_compositSlotData and
	/// m_compositButtonList.
	/// </summary>
	public GameObject[] m_compositButton;
	public GameObject m_expressButton;

	private List<HomeUtil.ButtonData> m_compositButtonList = new List<HomeUtil.ButtonData>();
	/// <summary>
	/// Name of the clip that was last played. IsPlayingTimeSkipEffect asks about this clip, and it
	/// stays empty until the first PlayTimeSkipEffect call.
	/// </summary>
	private string m_timeSkipAnmName = string.Empty;

	private GameObject m_workShopWindowObj;
	private GameObject m_anmObj;

	private List<UiCompositSlotData> m_compositSlotData = new List<UiCompositSlotData>();
	// ------------------------------------------------
	// MonoBehaviour functions
	// ------------------------------------------------
	protected override void _Start()
	{
		StartBase();

		// The time-skip animation object starts hidden and is shown only by PlayTimeSkipEffect or
		// SetActiveTimeSkipEffect.
		m_anmObj = m_root.transform.FindChild( "Panel/Anm" ).gameObject;
		m_anmObj.SetActive( false );

		UiCompositSlotData imageData = null;
		// If a slot lacks any child named below, FindChild returns null and the GetComponent call
		// on it throws a NullReferenceException.
		for( int i = 0 ; i<m_compositButton.Length ; ++i )
		{
			imageData = new UiCompositSlotData();

			Transform trans = m_compositButton[i].transform;
			imageData.UiButton = trans.GetComponent< UIButton >();
			imageData.TxtMakeItemName = trans.FindChild( "TxtNameComposing" ).GetComponent< UILabel >();
			imageData.TxtTime = trans.FindChild( "TxtTime" ).GetComponent< UILabel >();
			imageData.TimeMeter = trans.FindChild( "TimeMeterBase" ).GetComponent< UISprite >();
			imageData.ItemIcon = trans.FindChild( "Icon" ).GetComponent< UISprite >();
			imageData.TxtFinishItemName = trans.FindChild( "TxtNameFinished" ).GetComponent< UILabel >();
			imageData.PotIcon = trans.FindChild( "Pot" ).GetComponent< UISprite >();
			imageData.FinishMark = trans.FindChild( "FinishMark" ).GetComponent< UISprite >();

			m_compositSlotData.Add( imageData );

			HomeUtil.ButtonData buttonData = new HomeUtil.ButtonData();
			buttonData.ButtonObj = m_compositButton[i];
			// Every slot starts enabled. SetSlotData can clear this flag later, and SetupButton
			// only registers slots whose flag is still set.
			buttonData.Enable = true;
			m_compositButtonList.Add( buttonData );
		}
		m_workShopWindowObj = m_root.transform.FindChild( "Panel/WinMiddle" ).gameObject;
		// The close call has to come after m_workShopWindowObj is assigned, because it
		// dereferences that field.
		CloseMakeItemListWindow();
	}
	
	protected override void _Update()
	{
	}

	/// <summary>
	/// Shows the make-item window and installs the row setup and update callbacks before
	/// ResetItemList. That way the callbacks are already in place when the list is rebuilt with one
	/// row per entry of i_itemDataList.
	/// </summary>
	public void OpenMakeItemListWindow( List< ItemData.Param > i_itemDataList, List< UserData.ItemInfo > i_materialInfoList, MenuListItem2.OnSetupItem i_setup, MenuListItem2.OnUpdateItem i_update )
	{
		m_workShopWindowObj.SetActive( true );

		m_listItem2.OnSetupItemCallback  = i_setup;
		m_listItem2.OnUpdateItemCallback = i_update;

		m_listItem2.ResetItemList( i_itemDataList.Count, true );
	}

	public void CloseMakeItemListWindow()
	{
		m_workShopWindowObj.SetActive( false );
	}

	public void SetUseCompositTimeSkipButton( bool i_bUse )
	{
		m_expressButton.SetActive( i_bUse );
	}
	/// <summary>
	/// Removes the express button from ButtonList and hides it, but only while it is active.
	/// Calling this a second time does nothing.
	/// </summary>
	public void RemoveCompositTimeSkipButton()
	{
		// ?R?{???m???g????
		if( m_expressButton.activeSelf )
		{
			ButtonList.Remove( m_expressButton );
			m_expressButton.SetActive( false );
		}
	}
	/// <summary>
	/// Rebuilds ButtonList from an empty list for the chosen mode. An index outside the two enum
	/// values matches no case, so ButtonList is left empty and no reaction or reset call happens.
	/// </summary>
	public override void SetupButton( int i_index = 0 )
	{
		ButtonList.Clear();
		switch( (eButtonSet)i_index )
		{
			case eButtonSet.SELECT_COMPOSIT_SLOT:
				// ?N???b?N?A?I?[?o?[?_?C?A???O?p?͑I?????Ȃ??????
				// ?`???[?g???A?????g???Ă????͑I????????B
				if( m_expressButton.activeSelf )
				{
					// The express button is added first, so it comes before the slots in
					// ButtonList.
					ButtonList.Add( m_expressButton );
				}
				foreach( HomeUtil.ButtonData data in m_compositButtonList )
				{
					if( data.Enable )
					{
						// Turns enabled slots back on, because SELECT_MAKE_ITEM hides every slot.
						// Disabled slots are skipped and stay hidden.
						data.ButtonObj.SetActive( true );
						ButtonList.Add( data.ButtonObj );
					}
				}
				SetValidButtonReaction( true, false );
				ResetButton();
				break;
			// ?X?N???[???r???[?A?C?e??????
			case eButtonSet.SELECT_MAKE_ITEM:
				foreach( HomeUtil.ButtonData data in m_compositButtonList )
				{
					// Every slot is hidden whatever its Enable flag, so the make-item list is the
					// only slot-area content selectable.
					data.ButtonObj.SetActive( false );
				}
				// The list's "ButtonX" child is added before the rows, so it is the first entry of
				// ButtonList in this mode.
				ButtonList.Add( m_workShopWindowObj.transform.FindChild( "ButtonX" ).gameObject );
				foreach( MenuListItem2.ItemInfo menuData in m_listItem2.ItemList )
				{
					ButtonList.Add( menuData.item.gameObject );
				}
				SetValidButtonReaction( true, true );
				ResetButton();
				break;
		}
	}

	/**
	  * ???????r???[?A?^?C?}?[??\??
	  * @param	i_bVisible:?\????Ԃ????߂???
	*/
	public void SetSlotData( int i_index, WorkShopMain.SlotData i_slotData, long i_nowTime, bool i_bVisible = true )
	{
		// i_index must be valid for both slot lists, which have as many entries as
		// m_compositButton.
		GameObject rootObj = m_compositButtonList[ i_index ].ButtonObj;
		// ?\????Ԃ???
		if( !i_bVisible )
		{
			// A hidden slot is also marked disabled, which keeps SetupButton from reactivating it.
			rootObj.SetActive( false );
			m_compositButtonList[ i_index ].Enable = false;
			return;
		}
		rootObj.SetActive( true );
		m_compositButtonList[ i_index ].Enable = true;

		CompositSlotInfo slotInfo = i_slotData.SlotInfo;
		ItemData.Param itemData = i_slotData.MakeItem;
		UiCompositSlotData compositSlotData = m_compositSlotData[ i_index ];
		// Each state restyles the slot's button sprites and widgets. A state that matches none of
		// the four branches only makes the root active, and leaves every widget as it was last
		// drawn.
		if( slotInfo.SlotState == AppDefine.COMPOSIT_SLOT_STATE_LOCKED )
		{
			compositSlotData.UiButton.normalSprite   = "big_btn_locked";
			compositSlotData.UiButton.pressedSprite  = "big_btn_locked";
			compositSlotData.UiButton.hoverSprite    = "big_btn_locked";
			compositSlotData.UiButton.disabledSprite = "big_btn_locked";
			compositSlotData.FinishMark.gameObject.SetActive( false );
			compositSlotData.ItemIcon.gameObject.SetActive( false );
			compositSlotData.PotIcon.gameObject.SetActive( false );
			compositSlotData.TimeMeter.gameObject.SetActive( false );
			compositSlotData.TxtFinishItemName.gameObject.SetActive( false );
			compositSlotData.TxtMakeItemName.gameObject.SetActive( false );
			compositSlotData.TxtTime.gameObject.SetActive( false );
		}
		else if( slotInfo.SlotState == AppDefine.COMPOSIT_SLOT_STATE_EMPTY )
		{
			compositSlotData.UiButton.normalSprite   = "big_btn_normal";
			compositSlotData.UiButton.pressedSprite  = "big_btn_on";
			compositSlotData.UiButton.hoverSprite    = "big_btn_on";
			compositSlotData.UiButton.disabledSprite = "big_btn_normal";
			compositSlotData.FinishMark.gameObject.SetActive( false );
			compositSlotData.ItemIcon.gameObject.SetActive( false );

			compositSlotData.PotIcon.gameObject.SetActive( true );
			compositSlotData.PotIcon.spriteName = "workshop_tubo_off";
			compositSlotData.TimeMeter.gameObject.SetActive( false );
			compositSlotData.TxtFinishItemName.gameObject.SetActive( false );
			compositSlotData.TxtMakeItemName.gameObject.SetActive( false );
			compositSlotData.TxtTime.gameObject.SetActive( false );

			// ?p?[?e?B?N?????~
			EffectEmitterController2D emitter = compositSlotData.PotIcon.gameObject.GetComponentInChildren< EffectEmitterController2D >();
			emitter.Stop( true );
		}
		else if( slotInfo.SlotState == AppDefine.COMPOSIT_SLOT_STATE_USE )
		{
			// Remaining time comes from the item's create time, the slot's start time and
			// i_nowTime, and is shown in TxtTime further down.
			System.TimeSpan ts = AppUtil.GetTimeLeftInDateTime( itemData.m_createTime, i_slotData.SlotInfo.MakeStartTime, i_nowTime );
			compositSlotData.UiButton.normalSprite   = "big_btn_orange";
			compositSlotData.UiButton.pressedSprite  = "big_btn_orange_on";
			compositSlotData.UiButton.hoverSprite    = "big_btn_orange_on";
			compositSlotData.UiButton.disabledSprite = "big_btn_orange";
			compositSlotData.FinishMark.gameObject.SetActive( false );
			compositSlotData.ItemIcon.gameObject.SetActive( false );
			compositSlotData.ItemIcon.spriteName = UiItemUtil.GetItemSpriteName( itemData );

			// ?Ԋ|?????`???[èˊ?|?????L???
			compositSlotData.PotIcon.gameObject.SetActive( true );
			compositSlotData.PotIcon.spriteName = "workshop_tubo";
			compositSlotData.TimeMeter.gameObject.SetActive( true );
			// The meter fill is elapsed time divided by m_createTime. For example, 150 elapsed out
			// of 600 gives 0.25.
			compositSlotData.TimeMeter.transform.FindChild( "MeterColor" ).GetComponent< UISprite >().fillAmount = ( (float)AppUtil.GetDiffTimeInSystemTime( i_slotData.SlotInfo.MakeStartTime, i_nowTime ) / (float)itemData.m_createTime );
			compositSlotData.TxtFinishItemName.gameObject.SetActive( false );
			compositSlotData.TxtMakeItemName.gameObject.SetActive( true );
			compositSlotData.TxtMakeItemName.text = itemData.m_name;
			compositSlotData.TxtTime.gameObject.SetActive( true );
			compositSlotData.TxtTime.text = AppUtil.GetTimeText( ts, false );
			// ?p?[?e?B?N???Đ?
			EffectEmitterController2D emitter = compositSlotData.PotIcon.gameObject.GetComponentInChildren< EffectEmitterController2D >();
			emitter.Play();
		}
		else if( slotInfo.SlotState == AppDefine.COMPOSIT_SLOT_STATE_FINISH || slotInfo.SlotState == AppDefine.COMPOSIT_SLOT_STATE_FINISH_VERIFIED )
		{
			compositSlotData.UiButton.normalSprite   = "big_btn_gold";
			compositSlotData.UiButton.pressedSprite  = "big_btn_gold_on";
			compositSlotData.UiButton.hoverSprite    = "big_btn_gold_on";
			compositSlotData.UiButton.disabledSprite = "big_btn_gold";
			compositSlotData.FinishMark.gameObject.SetActive( true );
			compositSlotData.ItemIcon.gameObject.SetActive( true );
			compositSlotData.ItemIcon.spriteName = UiItemUtil.GetItemSpriteName( itemData );
			compositSlotData.PotIcon.gameObject.SetActive( false );
			compositSlotData.TimeMeter.gameObject.SetActive( false );
			compositSlotData.TxtFinishItemName.gameObject.SetActive( true );
			compositSlotData.TxtFinishItemName.text = itemData.m_name;
			compositSlotData.TxtMakeItemName.gameObject.SetActive( false );
			compositSlotData.TxtTime.gameObject.SetActive( false );
		}
	}
	/**
	  * ???i?v?F?A?C?e???????r???[???X?g?A?C?e??????
	*/
	public void SetupMakeListItem( int i_itemIndex, ItemData.Param i_itemData, List< UserData.ItemInfo > i_materialInfoList )
	{
		bool bGray = false;
		// The row is grayed whenever the condition differs from MAKE_CONDITION_BIT_OK, that is,
		// when any failure bit is set.
		if( HomeUtil.EnableMakeItem( i_itemData, i_materialInfoList ) != HomeDefine.MAKE_CONDITION_BIT_OK )
		{
			bGray = true;
		}

		// The owned count comes from the user's full item list, not from i_materialInfoList.
		int haveNum = GetEquipItemHaveNum( i_itemData.m_id );
		UiItemUtil.SetupItemData( m_listItem2.ItemList[ i_itemIndex ].item.gameObject, i_itemData, haveNum, bGray, false, false );
	}
	/**
	  * ???i?v?F?X?N???[?????Xindex????\???C???f?b?N?X??????
	*/
	public int GetMakeListPositionIndex( int i_itemIndex )
	{
		// Converts the row index given by the list into that row's position_index.
		return m_listItem2.ItemList[ i_itemIndex ].position_index;
	}
	/**
	  * ?????ߐ??r???[MAX???????E?C???h?E
	*/
	public void OpenNoticeOverEqiupHaveNumWindow()
	{
		TextDataManager textDataManager = TextDataManager.instance;

		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();
		DialogWindow.TextData data = null;
		// ?E?C???h?E???e
		data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		data.Text    = textDataManager.GetTextData( "h_0314" ).m_text;
		textData.Add( data );
		// Opens the dialog directly with sound ids and a null callback rather than through
		// OpenWindow, and then calls SetReactionButtonWindow itself.
		DialogWindowManager.instance.Open( DialogWindowManager.eType.S_OK, textData, "se_002B", "se_003", null );

		// ?{?^???j??
		SetReactionButtonWindow( true );
	}
	/**
	  * ?????ߐ??r???[?ǉ?MAX???????E?C???h?E
	*/
	public void OpenConfirmAddEqiupHaveNumWindow( int i_nowMaxNum, int i_cost )
	{
		TextDataManager textDataManager = TextDataManager.instance;

		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();

		// ?E?C???h?E???e
		DialogWindow.TextData data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		// The format arguments are the cost, the current maximum, and the maximum after adding
		// EQUIPMENT_HAVE_NUM_ADD_NUM. For example, a maximum of 50 with a constant of 10 gives 60.
		data.Text    = string.Format( textDataManager.GetTextData( "h_0201" ).m_text, i_cost, i_nowMaxNum, i_nowMaxNum + AppDefine.EQUIPMENT_HAVE_NUM_ADD_NUM );
		textData.Add( data );
		OpenWindow( DialogWindowManager.eType.S_PURCHASE, textData, null );
	}
	/**
	  * ?????ߐ??r???[?????E?C???h?E
	*/
	public void OpenNoticeNotEnaughEqiupHaveNumWindow()
	{
		TextDataManager textDataManager = TextDataManager.instance;

		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();
		DialogWindow.TextData data = null;
		// ?E?C???h?E???e
		data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		data.Text    = textDataManager.GetTextData( "h_0319" ).m_text;
		textData.Add( data );
		// Opens a yes/no dialog with a null callback, then calls SetReactionButtonWindow the same
		// way as OpenNoticeOverEqiupHaveNumWindow.
		DialogWindowManager.instance.Open( DialogWindowManager.eType.S_YES_NO, textData, "se_002B", "se_003", null );

		// ?{?^???j??
		SetReactionButtonWindow( true );
	}
	/**
	  * ???i?v???s?m?F?E?C???h?E
	  * @param	i_makeItem   :?????A?C?e??
	  * @param	i_matList    :?q???]???Ătable
	  * @param	i_makeCondition:???i?v???q???]??
	*/
	public void OpenMakeItemConfirmWindow( ItemData.Param i_makeItem, List< UserData.ItemInfo > i_matList, int i_makeCondition )
	{
		TextDataManager textDataManager = TextDataManager.instance;
		UserData userData = GameManager.instance.UserData;

		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();
		DialogWindow.TextData data = null;
		// ?^?C?g???ݒ?
		data = new DialogWindow.TextData();
		data.ObjName = "TitTxt";
		data.Text    = textDataManager.GetTextData( "h_0301" ).m_text;
		textData.Add( data );

		// ?E?C???h?E???e
		ItemData.Param baseItemData = i_makeItem;
		data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		data.Text    = string.Format( textDataManager.GetTextData( "h_0302" ).m_text, baseItemData.m_name ) + "\n";
		// The loop runs a fixed COMPOSIT_MATERIAL_NUM times, so m_materialData needs at least that
		// many entries. Entries with id 0, and entries whose required count is not positive, add
		// no line.
		ItemData.Material[] matList = baseItemData.m_materialData;
		for( int i = 0 ; i < AppDefine.COMPOSIT_MATERIAL_NUM ; ++i )
		{
			if( matList[ i ].m_id == 0 ) continue;
			// ???˂???Ă????ޗ?
			if( matList[ i ].m_num > 0 )
			{
				int matHaveNum = 0;
				// Only the first entry with a matching id is read. If there is no match, the owned
				// count is 0.
				UserData.ItemInfo info = i_matList.Find( p => p.Id == matList[ i ].m_id );
				if( info != null )
				{
					matHaveNum = info.HaveNum;
				}
				string matName = ItemDataManager.instance.GetItemData( matList[ i ].m_id ).m_name;
				// Text h_0303 is used when enough material is owned and h_0304 when it is not. For
				// example, needing 3 and owning 5 picks h_0303, while owning 2 picks h_0304.
				if( matHaveNum >= matList[ i ].m_num )
				{
					data.Text += string.Format( textDataManager.GetTextData( "h_0303" ).m_text + "\n", matName, matList[ i ].m_num, matHaveNum );
				}
				else
				{
					data.Text += string.Format( textDataManager.GetTextData( "h_0304" ).m_text + "\n", matName, matList[ i ].m_num, matHaveNum );
				}
			}
		}
		data.Text += "\n\n";
		// ???????
		if( baseItemData.m_price <= userData.GameMoney )
		{
			data.Text += string.Format( textDataManager.GetTextData( "h_0305" ).m_text, baseItemData.m_price ) + "\n";
		}
		else
		{
			data.Text += string.Format( textDataManager.GetTextData( "h_0306" ).m_text, baseItemData.m_price ) + "\n";
		}
		// ?????????????
		data.Text += string.Format( textDataManager.GetTextData( "h_0307" ).m_text, AppUtil.GetTimeText( (long)baseItemData.m_createTime, true ) ) + "\n\n";

		DialogWindowManager.eType notCompositType;
		// BIT??????????????Ă??????????ok?{?^?????????????Ȃ?
		if( i_makeCondition != HomeDefine.MAKE_CONDITION_BIT_OK )
		{
			notCompositType = DialogWindowManager.eType.L_OK;
			// Each failure is detected by ANDing its bit with the condition and checking for a
			// nonzero result.
			if( ( i_makeCondition & HomeDefine.MAKE_CONDITION_BIT_NOT_ENOUGH_MONEY ) > 0 )
			{
				data.Text += textDataManager.GetTextData( "h_0308" ).m_text + "\n";
			}
			if( ( i_makeCondition & HomeDefine.MAKE_CONDITION_BIT_NOT_ENOUGH_MATERIAL ) > 0 )
			{
				data.Text += textDataManager.GetTextData( "h_0309" ).m_text + "\n";
			}
		}
		else
		{
			notCompositType = DialogWindowManager.eType.L_YES_NO;
			data.Text += textDataManager.GetTextData( "h_0310" ).m_text;
		}
		textData.Add( data );

		OpenWindow( notCompositType, textData, null );
	}
	/**
	  * ī??????O?m?F?E?C???h?E
	*/
	public void OpenSkipTimeConfirmWindow( int i_cost )
	{
		TextDataManager textDataManager = TextDataManager.instance;

		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();
		DialogWindow.TextData data = null;

		// ?E?C???h?E???e
		data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		data.Text    = string.Format( textDataManager.GetTextData( "h_0311" ).m_text, i_cost );
		textData.Add( data );

		OpenWindow( DialogWindowManager.eType.S_PURCHASE, textData, null );
	}
	/**
	  * ?w???????r???[?E?C???h?E
	*/
	public void OpenExitConfirmInPurchaseWindow()
	{
		TextDataManager textDataManager = TextDataManager.instance;

		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();
		DialogWindow.TextData data = null;
		// ?E?C???h?E???e
		data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		data.Text    = textDataManager.GetTextData( "h_0315" ).m_text;
		textData.Add( data );

		OpenWindow( DialogWindowManager.eType.S_YES_NO, textData, null );
	}
	/**
	  * ?????s?I???E?C???h?E
	  * @param	i_makeItem:???????????i?i????
	*/
	public void OpenCompleteMakeItemNoticeWindow( ItemData.Param i_makeItem )
	{
		TextDataManager textDataManager = TextDataManager.instance;

		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();
		DialogWindow.TextData data = null;
		
		// ?E?C???h?E???e
		data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		data.Text    = string.Format( textDataManager.GetTextData( "h_0312" ).m_text, i_makeItem.m_name );
		textData.Add( data );

		OpenWindow( DialogWindowManager.eType.S_OK, textData, null );
	}
	/**
	  * ?X???b?g?w???m?F?E?C???h?E
	*/
	public void OpenPurchaseCompositSlotConfirmWindow( int i_cost )
	{
		TextDataManager textDataManager = TextDataManager.instance;

		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();
		DialogWindow.TextData data = null;
		
		// ?E?C???h?E???e
		data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		data.Text    = string.Format( textDataManager.GetTextData( "h_0313" ).m_text, i_cost );
		textData.Add( data );

		OpenWindow( DialogWindowManager.eType.S_PURCHASE, textData, null );
	}
	/**
	  * ?X???b?g?w?????E?C???h?E
	*/
	public void OpenPurchaseCompositSlotNoticeWindow()
	{
		TextDataManager textDataManager = TextDataManager.instance;

		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();
		DialogWindow.TextData data = null;
		
		// ?E?C???h?E???e
		data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		data.Text    = string.Format( textDataManager.GetTextData( "h_0317" ).m_text );
		textData.Add( data );

		OpenWindow( DialogWindowManager.eType.S_OK, textData, null );
	}
	/**
	  * ?R?{???m???????m??ߖ??i?v???Ȃ??E?C???h?E
	*/
	public void OpenNoticeUnableTimeSkipNoCompositWindow()
	{
		TextDataManager textDataManager = TextDataManager.instance;
		
		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();
		DialogWindow.TextData data = null;
		
		// ?E?C???h?E???e
		data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		data.Text    = string.Format( textDataManager.GetTextData( "h_0316" ).m_text );
		textData.Add( data );

		OpenWindow( DialogWindowManager.eType.S_OK, textData, null );
	}

	/**
	  * ?A?C?e??????????
	  * @param	i_id:?A?C?e??ID
	*/
	private int GetEquipItemHaveNum( int i_id )
	{
		// Adds HaveNum over every entry with the same id, so duplicate entries are summed. The
		// result is 0 when the id is absent.
		int haveNum = 0;

		List< UserData.ItemInfo > itemList = GameManager.instance.UserData.ItemList;
		foreach( UserData.ItemInfo info in itemList )
		{
			if( i_id == info.Id )
			{
				haveNum += info.HaveNum;
			}
		}
		return haveNum;
	}
	/**
	  * ?????Ԑ??ꉉ?o
	  * @param	i_type:?w?????}???e
	*/
	public void PlayTimeSkipEffect( eTimeSkipEffect i_type )
	{
		// An enum value outside IN and OUT keeps the previously stored clip name.
		switch( i_type )
		{
			case eTimeSkipEffect.IN:
				m_timeSkipAnmName = "WorkshopSpeedIn";
				break;
			case eTimeSkipEffect.OUT:
				m_timeSkipAnmName = "WorkshopSpeedOut";
				break;
		}
		// The object is activated before Play is called, because it stays hidden until this point.
		m_anmObj.SetActive( true );
		m_anmObj.animation.Play( m_timeSkipAnmName );
	}
	/**
	  * ?????Ԑ??ꉉ?o?????????H
	*/
	public bool IsPlayingTimeSkipEffect()
	{
		// Before the first PlayTimeSkipEffect call, this asks about the empty clip name.
		return m_anmObj.animation.IsPlaying( m_timeSkipAnmName );
	}

	/**
	  * ?w?i?????Ƃ????\?????m???????邩
	*/
	public void SetActiveBackGroundOnly( bool i_bOnly )
	{
		// Passing true hides every child of "Panel" and then shows only "BackGround" and "Index".
		// Passing false shows every child, including "Anm" and "WinMiddle", which _Start had
		// hidden.
		Transform rootPanel = m_root.transform.FindChild( "Panel" );

		if( i_bOnly )
		{
			for( int i = 0 ; i < rootPanel.childCount ; ++i )
			{
				rootPanel.GetChild( i ).gameObject.SetActive( false );
			}
			rootPanel.FindChild( "BackGround" ).gameObject.SetActive( true );
			rootPanel.FindChild( "Index" ).gameObject.SetActive( true );
		}
		else
		{
			for( int i = 0 ; i < rootPanel.childCount ; ++i )
			{
				rootPanel.GetChild( i ).gameObject.SetActive( true );
			}
		}
	}

	/**
	  * ?g???r?G?̕\???????邩
	*/
	public void SetVisibleDougher( bool i_bVisible )
	{
		// Looks up the "Panel/Open/daughter" path from m_root on every call.
		m_root.transform.FindChild( "Panel/Open/daughter" ).gameObject.SetActive( i_bVisible );
	}

	/**
	  * ?????o????\???ݒ?
	*/
	public void SetActiveTimeSkipEffect( bool i_bActive )
	{
		m_anmObj.SetActive( i_bActive );
	}

	/**
	  * ?J???A?j???Đ?
	*/
	public void PlayInAnm()
	{
		// The FadeAnim on "Panel/Open" is found on every call. IsPlayingInAnm polls the same
		// component.
		m_root.transform.FindChild( "Panel/Open" ).GetComponent< FadeAnim >().PlayIn();
	}
	/**
	  * ?J???A?j?????H
	*/
	public bool IsPlayingInAnm()
	{
		return m_root.transform.FindChild( "Panel/Open" ).GetComponent< FadeAnim >().IsPlaying();
	}

	/**
	  * ???i?v?F?q???r???[?ő????ߐ???
	*/
	public void OpenNoticeAddEqupmentHaveNumWindow( int i_maxNum )
	{
		TextDataManager textDataManager = TextDataManager.instance;

		List< DialogWindow.TextData > textData = new List< DialogWindow.TextData >();
		DialogWindow.TextData data = new DialogWindow.TextData();
		data.ObjName = "Txt";
		// The h_0202 text is formatted with i_maxNum as its only argument.
		data.Text    = string.Format( textDataManager.GetTextData( "h_0202" ).m_text, i_maxNum );
		textData.Add( data );

		OpenWindow( DialogWindowManager.eType.S_OK, textData, null );
	}
}
