/*
 * Runs an in-game currency shop as a per-frame state machine: Update calls whichever method
 * m_updater holds, and each state method either returns to be polled again next frame or assigns
 * the next state. Open loads the shop UI and fetches server time, then adds a BillingStore
 * component and asks it for the product list. It builds one VmData row per product plus a trade
 * row and a settlement row, checks age certification, and waits for clicks in UpdateSelect.
 * BillingStore reports results through the Delegate* methods, which fill the item lists,
 * m_errorMsg and m_bError for the state methods to poll. StartCheckUnConsumedItem runs a separate
 * flow that consumes every pending purchase and then tears the UI down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ga;

public class VirtualMoneyShopController : VirtualMoneyControllerBase<VirtualMoneyShopController>
{
	/// <summary>
	/// One row of the shop list. Type picks buy, trade or settlement, and only buy rows get Num,
	/// PaymentAmount, Deal and ProductId filled. The default constructor leaves Type 0, which
	/// matches none of the three constants.
	/// </summary>
	public class VmData
	{
		int         m_num = 0;
		int         m_paymentAmount = 0;
		int         m_deal = 0;
		int         m_type = 0;
		string      m_productId = string.Empty;

		public static readonly int      TYPE_BUY = 1;
		public static readonly int      TYPE_TRADE = 2;
		public static readonly int      TYPE_SETTLEMENT = 3;

		public VmData()
		{
			m_num = 0;
			m_paymentAmount = 0;
			m_deal = 0;
			m_type = 0;
			m_productId = string.Empty;
		}
		public VmData( int type )
		{
			m_num = 0;
			m_paymentAmount = 0;
			m_deal = 0;
			m_type = type;
			m_productId = string.Empty;
		}

		public string ToString()
		{
			return string.Format( "Type = {0}, PaymentAmount = {1}, Num = {2}, Deal = {3}, ProductId = {4}", 
					m_type.ToString(), m_paymentAmount, m_num, m_deal, m_productId );
		}

		public int Num
		{
			get { return m_num; }
			set { m_num = value; }
		}
		public int PaymentAmount
		{
			get { return m_paymentAmount; }
			set { m_paymentAmount = value; }
		}
		public int Deal
		{
			get { return m_deal; }
			set { m_deal = value; }
		}
		public int Type
		{
			get { return m_type; }
			set { m_type = value; }
		}
		public string ProductId
		{
			get { return m_productId; }
			set { m_productId = value; }
		}
	}

	/// <summary>
	/// Chosen in Open: HOME hides the PanelUi/BlackBack child and enables the touch checker, while
	/// DUNGEON moves the UI to local y -33 and disables it.
	/// </summary>
	public enum eType
	{
		HOME,
		DUNGEON,
	}

	// Api
	List<BillingStoreItem>							m_billingStoreItem = null;
	/// <summary>
	/// Purchases the store reported as not yet consumed; the consume flows always work on entry 0
	/// and remove it once its consume has ended.
	/// </summary>
	List<BillingStoreItem>							m_unConsumedStoreItem = null;
	/// <summary>
	/// Added to this game object by CreateBillingStore and null again after DestroyBillingStore, so
	/// it is only valid between those two calls.
	/// </summary>
	BillingStore									m_billingStore = null;

	/// <summary>
	/// Index into m_vmDataList of the row being bought; the limit checks and SetupConfirmPayment
	/// all read the row through it.
	/// </summary>
	int												m_vmDataIndex = 0;
	/// <summary>
	/// Buy rows first, then one trade row and one settlement row; cleared only by Close, because
	/// UpdateCreateShopList appends to it.
	/// </summary>
	List<VmData>									m_vmDataList = new List<VmData>();
	/// <summary>
	/// Holds the text shown in error dialogs: the no-network text, or the message passed to a
	/// failure or cancel delegate.
	/// </summary>
	string											m_errorMsg = string.Empty;

	GameObject										m_uiObj = null;
	UiVirtualMoneyShop								m_ui = null;
	public delegate void							SetupOutSideButton();  // 外部から設定するボタン有効
	/// <summary>
	/// Optional callbacks run next to m_ui.SetReactionBtn so buttons outside the shop follow its
	/// enabled state; each call site checks for null.
	/// </summary>
	SetupOutSideButton								m_setupValidButton = null;
	SetupOutSideButton								m_setupInvalidButton = null;

	/// <summary>
	/// Set only when the system time request ends in SUCCESS; CheckTimeAgeCertification skips its
	/// month check when it is false.
	/// </summary>
	bool											m_bGetTimeSuccess = false;

	float											m_waitConnectTimer = 0.0f;
	/// <summary>
	/// Reset just before each RequestPurchase; UpdateConnectPurchase compares it against 1.5
	/// seconds.
	/// </summary>
	float											m_connectTimeoutTimer = 0.0f;

	/// <summary>
	/// False after Open and true after StartCheckUnConsumedItem; only
	/// DelegateOnRequestPurchaseSuccess reads it, to decide whether to save.
	/// </summary>
	bool											m_bEnableSave = false;

	//======================================================================================
	// Function
	//======================================================================================

	public SetupOutSideButton SetupValidButton
	{
		set { m_setupValidButton = value; }
	}
	public SetupOutSideButton SetupInvalidButton
	{
		set { m_setupInvalidButton = value; }
	}

	/// <summary>
	/// Item callback passed to m_ui.Open; i_ItemIndex is used directly as the list index. vmDataBuy
	/// is the first buy row, or null when FindIndex returns -1 because the list has no buy rows.
	/// </summary>
	public void OnSetupItem( Transform i_Item, int i_ItemIndex )
	{
		// ボタンの成約順と表示順が異なる為、ボタンIndexを元に参照可能なIndexを取得
		VmData vmData = m_vmDataList[i_ItemIndex];

		// 確率の算出の際は購入の情報を参照しておく必要がある為、参照しておく
		int ix = m_vmDataList.FindIndex(p => p.Type == VmData.TYPE_BUY);
		VmData vmDataBuy = null;
		if ( 0 <= ix && ix < m_vmDataList.Count )
		{
			vmDataBuy = m_vmDataList[ix];
		}

		m_ui.SetupItem( i_Item.gameObject, vmData, vmDataBuy );
	}
	/// <summary>
	/// Same as OnSetupItem except that the row is looked up by i_PositionIndex instead of the item
	/// index.
	/// </summary>
	public void OnUpdateItem( Transform i_Item, int i_ItemIndex, int i_PositionIndex )
	{
		// ボタンの成約順と表示順が異なる為、ボタンIndexを元に参照可能なIndexを取得
		VmData vmData = m_vmDataList[i_PositionIndex];

		// 確率の算出の際は購入の情報を参照しておく必要がある為、参照しておく
		int ix = m_vmDataList.FindIndex(p => p.Type == VmData.TYPE_BUY);
		VmData vmDataBuy = null;
		if ( 0 <= ix && ix < m_vmDataList.Count )
		{
			vmDataBuy = m_vmDataList[ix];
		}

		m_ui.SetupItem( i_Item.gameObject, vmData, vmDataBuy );
	}

	void Start()
	{
	}
	
	void Update()
	{
		// m_updater is null before Open or StartCheckUnConsumedItem and after Close, so the
		// component idles then.
		if (m_updater == null)
		{
			return;
		}

		m_updater();
	}

	//-------------------------------------------------
	void UpdateConnectGetTimeStart()
	{
		// 無効
		m_ui.SetReactionBtn( false, true );
		// Buttons stay disabled while the time request runs; the wait dialog started below is
		// stopped by a later state.
		if ( m_setupInvalidButton != null )
		{
			m_setupInvalidButton();
		}

		m_waitConnectTimer = 0.0f;
		SingletonMono<WaitDialogWindow>.instance.StartConnecting();
		StartCoroutine( SingletonMono<ApiManager>.instance.GetApiSystemTime.request() );

		m_updater = UpdateConnectGetTime;
	}

	void UpdateConnectGetTime()
	{
		m_waitConnectTimer += Time.deltaTime;
		// Holds the wait for at least CONNECT_WAIT_TIME_MIN seconds, even if the request finishes
		// sooner, and then until isDone.
		if ( m_waitConnectTimer < AppDefine.CONNECT_WAIT_TIME_MIN )
		{
			return;
		}

		if ( !SingletonMono<ApiManager>.instance.GetApiSystemTime.isDone )
		{
			return;
		}

		// TIMEOUT and FAILED do not stop the flow; the shop still opens, and only the age
		// certification month check is skipped.
		switch( SingletonMono<ApiManager>.instance.GetApiSystemTime.state )
		{
		case BaseAPIVege.State.SUCCESS:
			m_bGetTimeSuccess = true;
			break;
		case BaseAPIVege.State.TIMEOUT:
		case BaseAPIVege.State.FAILED:
		default:
			break;
		}

		// The store is created here but wired to the delegates one frame later, in
		// UpdateGetShopListDataStart.
		CreateBillingStore();

		m_updater = UpdateGetShopListDataStart;
	}

	//-------------------------------------------------
	void CreateBillingStore()
	{
		m_billingStore = gameObject.AddComponent<BillingStore>();
	}

	void DestroyBillingStore()
	{
		// Also drops both cached item lists so no stale data survives, and a second call does
		// nothing.
		if (m_billingStore != null)
		{
			Destroy(m_billingStore);
			m_billingStore = null;
			m_billingStoreItem = null;
			m_unConsumedStoreItem = null;
		}
	}

	void SetupBillingStore()
	{
		// Must run before RequestItemList, otherwise the results would not reach this controller's
		// delegates.
		m_billingStore.EventListener.OnRequestItemListSuccess = DelegateRequestItemListSuccess;
		m_billingStore.EventListener.OnRequestItemListFailed = DelegateOnRequestItemListFailed;
		m_billingStore.EventListener.OnRequestPurchaseSuccess = DelegateOnRequestPurchaseSuccess;
		m_billingStore.EventListener.OnRequestPurchaseFailed = DelegateOnRequestPurchaseFailed;
		m_billingStore.EventListener.OnRequestPurchaseCancel = DelegateOnRequestPurchaseCancel;
	}

	public void RequestItemList()
	{
		// UpdateConsumeVm uses the order of this same product id list to map a product back to a
		// row index.
		List<string> list = BillingStoreDataManager.instance.GetProductIdList();
		m_billingStore.RequestItemList(list);
	}

	void UpdateGetShopListDataStart()
	{
		// When offline, the c_1606 text is shown and the flow goes through the error state, which
		// still builds the shop list.
		if ( !NetworkUtil.isConnected )
		{
			SingletonMono<WaitDialogWindow>.instance.StopConnecting();
			m_errorMsg = TextDataManager.instance.GetTextData( "c_1606" ).m_text;
			StartError( "Txt", string.Format( "{0}", m_errorMsg ) );

			m_updater = UpdateErrorGetShopListData;

			return;
		}

		Debug.Log( "UpdateGetShopListDataStart - start" );

		SetupBillingStore();
		RequestItemList();

		m_updater = UpdateGetShopListData;
	}

	void UpdateGetShopListData()
	{
		Debug.Log( "UpdateGetShopListData - start" );

		// Polled once per frame until the store marks the item list request finished.
		if ( !m_billingStore.IsEndRequestItemList() )
		{
			return;
		}

		if ( m_billingStore.IsErrorRequestItemList() )
		{
			SingletonMono<WaitDialogWindow>.instance.StopConnecting();

			// m_errorMsg here was set by DelegateOnRequestItemListFailed.
			StartError( "Txt", string.Format( "{0}", m_errorMsg ) );

			m_updater = UpdateErrorGetShopListData;
		}
		else
		{
			m_updater = UpdateCreateShopList;
		}
	}

	/// <summary>
	/// Waits for the connect error window to finish, then clears the request state and builds the
	/// list anyway. With no item list received, CreateShopListFromBillingStoreItem adds no buy
	/// rows, so only the trade and settlement rows are shown.
	/// </summary>
	void UpdateErrorGetShopListData()
	{
		if ( IsUpdateConnectError() )
		{
			return;
		}

		CloseConnectErrorWindow();

		m_billingStore.ClearStateRequestItemList();

		Debug.Log( "UpdateErrorGetShopListData - start" );

		m_updater = UpdateCreateShopList;
	}

	//-------------------------------------------------
	void UpdateCreateShopList()
	{
		Debug.Log( "UpdateCreateShopList - start" );

		SingletonMono<WaitDialogWindow>.instance.StopConnecting();

		m_ui.SetReactionBtn( true, true );
		if ( m_setupValidButton != null )
		{
			m_setupValidButton();
		}

		// Both branches below replace this assignment: the age prompt sets UpdateAgeCertification,
		// and SetupSelect sets UpdateSelect.
		m_updater = UpdateCreateShopList;

		CreateShopListFromBillingStoreItem();

		// These two rows are appended after the buy rows, so they are always last in the list.
		m_vmDataList.Add( new VmData( VmData.TYPE_TRADE ) );
		m_vmDataList.Add( new VmData( VmData.TYPE_SETTLEMENT ) );

		m_ui.Open( m_vmDataList, OnSetupItem, OnUpdateItem );

		// May reset AgeRange to NONE, which makes the check below fail and brings the age prompt
		// back.
		CheckTimeAgeCertification();

		if ( !IsPassedAgeCertification() )
		{
			// 年齢確認開始チェック
			m_ui.SetReactionBtn( false, true );
			ResetTouchChecker();
			if ( m_setupInvalidButton != null )
			{
				m_setupInvalidButton();
			}
			m_ui.OpenAgeCertificationWindow();
			m_ui.SetupAgeCertificationButton();

			m_updater = UpdateAgeCertification;
		}
		else
		{
			SetupSelect();
		}		
	}

	//-------------------------------------------------
	void UpdateAgeCertification()
	{
		// An invalid click closes the shop. Button index -1 means no click yet, 0 is quit, and 1
		// to 3 select entries of rangeList. For example, index 2 stores
		// AGE_CERTIFICATION_RANGE_16_19. Entry 0 of rangeList is never used, because index 0
		// closes the shop.
		if ( IsInValidClick() )
		{
			m_updater = UpdateClose;
			return;
		}

		int ix = m_ui.GetAgeCertificationClickButtonIndex();
		if ( ix < 0 )
		{
			return;
		}
		if ( ix == 0 )
		{
			// 「やめる」をクリック
			m_updater = UpdateClose;
		}
		else if ( ix > 0 )
		{
			// 年齢確認ボタン有効
			if ( m_setupValidButton != null )
			{
				m_setupValidButton();
			}

			// データを設定
			int[]						rangeList = new int[]
			{
				AppDefine.AGE_CERTIFICATION_RANGE_NONE,
				AppDefine.AGE_CERTIFICATION_RANGE_00_15,
				AppDefine.AGE_CERTIFICATION_RANGE_16_19,
				AppDefine.AGE_CERTIFICATION_RANGE_OVER_20,
			};
			AgeCertificationData		ageCertification = GameManager.instance.AgeCertification;
			ageCertification.AgeRange = rangeList[ix];
			// StartTime is stored in seconds; CheckTimeAgeCertification turns it back into a
			// DateTime with TimeSpan.FromSeconds.
			ageCertification.StartTime = AppUtil.ConvertSecondFromTicks( SingletonMono<ApiManager>.instance.GetApiSystemTime.GetDateTime.Ticks );

			// 年齢確認Windowを閉じる
			m_ui.CloseAgeCeritificationWindow();

			m_ui.SetupGemListButton();
			ResetTouchChecker();
			m_ui.SetReactionBtn( true, true );

			m_updater = UpdateSelect;
		}
	}

	//-------------------------------------------------
	void UpdateSelect()
	{
		// Button 0 closes the shop. Button ix above 0 is mapped through GetPositionIndex(ix - 1)
		// to a list index, because display order differs from list order. Only the first clicked
		// button is handled each frame, because of the break.
		if ( IsInValidClick() )
		{
			m_updater = UpdateClose;
			return;
		}

		int ix = 0;
		foreach( GameObject obj in m_ui.BtnObjList )
		{
			CommonButton cmn = obj.GetComponent<CommonButton>();
			if( cmn.IsClick )
			{
				if( ix == 0 )
				{
					m_updater = UpdateClose;
				}
				else
				{
					m_vmDataIndex = m_ui.GetPositionIndex( ix - 1 );
					
					// With no connection the dialog opens and UpdateConnectErrDevice returns to
					// SetupSelect after it is dismissed.
					if ( !NetworkUtil.isConnected )
					{
						// 無効
						ResetTouchChecker();

						DialogWindowUtil.OpenErrorNotConnectedDeviceWindow();
						m_updater = UpdateConnectErrDevice;
					}
					else
					{
						VmData vmData = m_vmDataList[m_vmDataIndex];
						// Buy rows go through the limit checks and the purchase. Trade and
						// settlement rows open an in-app web view for the c_9905 or c_9903 text
						// and wait in UpdateWebView.
						if ( vmData.Type == VmData.TYPE_BUY )
						{
							if ( m_setupInvalidButton != null )
							{
								m_setupInvalidButton();
							}

							// 法定通貨の確認はAPI取得失敗時含めて確認する
							SetNextUpdatePurchase( vmData );  
						}
						else if ( vmData.Type == VmData.TYPE_TRADE )
						{
							// 外部ブラウザで開かない
							string url = AppUtil.GetPathWebView( TextDataManager.instance.GetTextData( "c_9905" ).m_text );
							Debug.Log( url );
							SetupWebView( url );
								
							m_updater = UpdateWebView;
						}
						else if ( vmData.Type == VmData.TYPE_SETTLEMENT )
						{
							// 外部ブラウザで開かない
							string url = AppUtil.GetPathWebView( TextDataManager.instance.GetTextData( "c_9903" ).m_text );
							Debug.Log( url );
							SetupWebView( url );

							m_updater = UpdateWebView;
						}
					}

					// Runs after every row click, including the offline path; SetupSelect turns
					// the buttons back on later.
					m_ui.SetReactionBtn( false, true );
				}

				break;
			}
			ix++;
		}
	}

	void UpdateConnectPurchase()
	{
		// Counts from the RequestPurchase in SetNextUpdatePurchase. If the purchase has not ended
		// after 1.5 seconds and no consume is running, the state is forced to Cancel. For example,
		// at 1.6 seconds with the purchase still pending, the cancel branch below runs
		// CancelPurchase. During a consume the state is left as it is and the checks below run on
		// it.
		m_connectTimeoutTimer += Time.deltaTime;

		if ( !m_billingStore.IsEndRequestPurchase() )
		{
			if ( m_connectTimeoutTimer < 1.5f ) 
			{
				return;
			}
			else
			{
				// iOSの場合、ここのタイミングで強制的にApp Storeから復帰しない場合がある為処理を行わせる
				if ( !m_billingStore.IsConsumeRequestPurchase() )  // Consume中は考慮しない
				{
					// 同期が取れない為強制的に解除
					m_billingStore.stateRequestPurchase = BillingStore.State.Cancel;
				}
			}
		}

		Debug.Log( "UpdateConnectPurchase - IsEndRequestPurchase" );
		Debug.Log( "UpdateConnectPurchase - WaitDialog Stop" );

		if ( m_billingStore.IsErrorRequestPurchase() )
		{
			SingletonMono<WaitDialogWindow>.instance.StopConnecting();

			Debug.Log( "UpdateConnectPurchase - IsErrorRequestPurchase" );

			StartError( "Txt", string.Format( "{0}", m_errorMsg ) );

			m_updater = UpdateErrorConnectPurchase;
		}
		else if ( m_billingStore.IsCancelRequestPurchase() )
		{
			// The wait dialog is not stopped here; UpdateCheckUnConsumedVm stops it when nothing
			// is pending, and UpdateConsumeVm stops it after a consume ends.
			Debug.Log( "UpdateConnectPurchase - IsCancelRequestPurchase" );

			CancelPurchase();
			return;
		}
		else
		{
			Debug.Log( "UpdateConnectPurchase - No Error" );

			SingletonMono<WaitDialogWindow>.instance.StopConnecting();

			// On success, the confirmation dialog shows the Num of the selected row.
			SetupConfirmPayment();
		}
	}

	void UpdateErrorConnectPurchase()
	{
		Debug.Log( "UpdateErrorConnectPurchase - start" );

		if ( IsUpdateConnectError() )
		{
			return;
		}

		Debug.Log( "UpdateErrorConnectPurchase - IsUpdateConnectError" );

		CloseConnectErrorWindow();

		// Clears the failed purchase state before returning to the list, so the next purchase
		// starts clean.
		m_billingStore.ClearStateRequestPurchase();

		SetupSelect();
	}

	/// <summary>
	/// Closes the spending-limit notice on an invalid click or on button C or CLOSE, then returns
	/// to the list.
	/// </summary>
	void UpdateNoticeOverUsableRealMoney()
	{
		if ( IsInValidClick() )
		{
			m_ui.CloseNoticeOverUsableRealMoneyWindow();
			SetupSelect();
			return;
		}

		DialogWindowManager.eButton button = SingletonMono<DialogWindowManager>.instance.GetClickButton();
		if ( button == DialogWindowManager.eButton.C || button == DialogWindowManager.eButton.CLOSE )
		{
			m_ui.CloseNoticeOverUsableRealMoneyWindow();
			SetupSelect();
		}
	}

	/// <summary>
	/// Same handling as UpdateNoticeOverUsableRealMoney, for the notice about the maximum currency
	/// held.
	/// </summary>
	void UpdateNoticeOverVirtualMoney()
	{
		if ( IsInValidClick() )
		{
			m_ui.CloseNoticeOverVirtualMoneyWindow();
			SetupSelect();
			return;
		}

		DialogWindowManager.eButton button = SingletonMono<DialogWindowManager>.instance.GetClickButton();
		if ( button == DialogWindowManager.eButton.C || button == DialogWindowManager.eButton.CLOSE )
		{
			m_ui.CloseNoticeOverVirtualMoneyWindow();
			SetupSelect();
		}

	}

	/// <summary>
	/// After the dialog closes, goes to UpdateConsumeVm while unconsumed items remain, or back to
	/// the list otherwise. The wait dialog is started only on the button path.
	/// </summary>
	void UpdateConfirmPayment()
	{
		DialogWindowManager dialog = SingletonMono<DialogWindowManager>.instance;

		if ( IsInValidClick() )
		{
			dialog.Close();
			
			if ( m_unConsumedStoreItem.Count > 0 )
			{
				m_updater = UpdateConsumeVm;
			}
			else
			{
				SetupSelect();
			}
			return;
		}

		DialogWindowManager.eButton result = dialog.GetClickButton();
		if ( result == DialogWindowManager.eButton.C || result == DialogWindowManager.eButton.CLOSE )
		{
			dialog.Close();

			if ( m_unConsumedStoreItem.Count > 0 )
			{
				SingletonMono<WaitDialogWindow>.instance.StartConnecting();
				m_updater = UpdateConsumeVm;
			}
			else
			{
				SetupSelect();
			}
		}
	}

	/// <summary>
	/// Used after StartConnectErrorShop. It re-enables the buttons and goes straight to
	/// UpdateSelect, without SetupGemListButton or ResetTouchChecker.
	/// </summary>
	void UpdateConnectErr()
	{
		if ( IsUpdateConnectError() )
		{
			return;
		}

		CloseConnectErrorWindow();

		m_ui.ResetBtn();
		m_ui.SetReactionBtn( true, true );
		if ( m_setupValidButton != null )
		{
			m_setupValidButton();
		}

		m_updater = UpdateSelect;
	}

	void UpdateClose()
	{
		Close();
	}

	void UpdateConnectErrDevice()
	{
		// Moves on when the dialog reports a button or an invalid click happens, and returns to
		// the list.
		DialogWindowManager.eButton button = DialogWindowUtil.ClickWindow();
		if ( !IsInValidClick() && button == DialogWindowManager.eButton.INVALID )
		{
			return;
		}
		DialogWindowUtil.CloseWindow();

		Debug.Log( "UpdateConnectErrDeviced - start" );

		SetupSelect();
	}

	void UpdateConnectErrDeviceEx()
	{
		// Same as UpdateConnectErrDevice but closes the whole shop; Open uses it when there is no
		// connection at start.
		DialogWindowManager.eButton button = DialogWindowUtil.ClickWindow();
		if ( !IsInValidClick() && button == DialogWindowManager.eButton.INVALID )
		{
			return;
		}
		DialogWindowUtil.CloseWindow();

		Close();
	}

	//-------------------------------------------------
	public void Open( string i_uiObjAttachPath, eType i_type = eType.HOME )
	{
		// Setting transform.parent keeps the world transform and changes the local values, so the
		// prefab's local position and scale are saved first and restored after reparenting.
		m_uiObj = ResourceManager.instance.Load("UiGem") as GameObject;

		GameObject parentNode = GameObject.Find( i_uiObjAttachPath );

		Vector3 scale = m_uiObj.transform.localScale;
		Vector3 position = m_uiObj.transform.localPosition;
		m_uiObj.transform.parent = parentNode.transform;
		m_uiObj.transform.localPosition = position;
		m_uiObj.transform.localScale = scale;

		switch( i_type )
		{
		case eType.HOME:
			m_uiObj.transform.FindChild( "PanelUi/BlackBack" ).gameObject.SetActive( false );
			m_bUseTouchChecker = true;
			break;
		case eType.DUNGEON:
			position = m_uiObj.transform.localPosition;
			position.y = -33.0f;
			m_uiObj.transform.localPosition = position;
			m_bUseTouchChecker = false;
			break;
		}

		m_bUpdate = true;
		m_bError = false;

		m_ui = m_uiObj.GetComponent<UiVirtualMoneyShop>();

		m_bGetTimeSuccess = false;

		m_bEnableSave = false;

		// The normal starting state; the offline branch below replaces it so that the error dialog
		// leads to Close.
		m_updater = UpdateConnectGetTimeStart;

		if ( !NetworkUtil.isConnected )
		{
			// 無効
			StartConnectError();

			m_updater = UpdateConnectErrDeviceEx;
		}
	}

	//-------------------------------------------------
	public void Close()
	{
		// Tears down the store and the UI and empties the row list, so the next Open rebuilds
		// everything from scratch.
		DestroyBillingStore();

		if ( m_uiObj != null )
		{
			m_ui = null;
			GameObject.DestroyObject( m_uiObj );
			m_uiObj = null;
		}
		m_bUpdate = false;

		m_updater = null;

		m_vmDataList.Clear();
	}

	//-------------------------------------------------
	void CheckTimeAgeCertification()
	{
		if ( !m_bGetTimeSuccess )
		{
			return;
		}

		AgeCertificationData ageCertificationData = GameManager.instance.AgeCertification;

		long start = GameManager.instance.AgeCertification.StartTime;
		long ticks = TimeSpan.FromSeconds( start ).Ticks;
		DateTime start_d = new DateTime( ticks );

		DateTime geted = SingletonMono<ApiManager>.instance.GetApiSystemTime.GetDateTime;
		if ( geted.Year > start_d.Year )
		{
			ageCertificationData.AgeRange = AppDefine.AGE_CERTIFICATION_RANGE_NONE;
		}
		else if ( geted.Year >= start_d.Year && geted.Month > start_d.Month )
		{
			ageCertificationData.AgeRange = AppDefine.AGE_CERTIFICATION_RANGE_NONE;
		}
	}


	//-------------------------------------------------
	bool IsPassedAgeCertification()
	{
		AgeCertificationData ageCertificationData = GameManager.instance.AgeCertification;

		// Any age range other than NONE counts as passed.
		if ( ageCertificationData.AgeRange == AppDefine.AGE_CERTIFICATION_RANGE_NONE )
		{
			return false;
		}

		return true;
	}

	//-------------------------------------------------
	bool IsOverRealMoneyUsableRange()
	{
		AgeCertificationData ageCertificationData = GameManager.instance.AgeCertification;

		int range = ageCertificationData.AgeRange;
		int thisTimeUseMoney = ageCertificationData.UseRealMoney;
		int paymentAmount = m_vmDataList[ m_vmDataIndex ].PaymentAmount;
		int setUpSumMoney = thisTimeUseMoney + paymentAmount;

		bool ret = false;
		if ( range == AppDefine.AGE_CERTIFICATION_RANGE_00_15 )
		{
			if ( setUpSumMoney > AppDefine.AGE_CERTIFICATION_MONEY_RANGE_00_15 )
			{
				ret = true;
			}
		}
		else if ( range == AppDefine.AGE_CERTIFICATION_RANGE_16_19 )
		{
			if ( setUpSumMoney > AppDefine.AGE_CERTIFICATION_MONEY_RANGE_16_19 )
			{
				ret = true;
			}
		}

		return ret;
	}

	//-------------------------------------------------
	bool IsOverVirtualMoney()
	{
		UserData userData = GameManager.instance.UserData;
		int num = userData.VirtualMoney;
		int sumNum = num + m_vmDataList[m_vmDataIndex].Num;
		if ( sumNum <= AppDefine.VIRTUAL_MONEY_MAX_NUM )
		{
			return false;
		}

		return true;
	}

	//-------------------------------------------------
	void SetupSelect()
	{
		m_ui.SetupGemListButton();
		m_ui.ResetBtn();
		m_ui.SetReactionBtn( true, true );
		if ( m_setupValidButton != null )
		{
			m_setupValidButton();
		}

		ResetTouchChecker();
		m_updater = UpdateSelect;
	}

	//-------------------------------------------------
	void SetupConfirmPayment()
	{
		VmData vmData = m_vmDataList[m_vmDataIndex];

		DialogWindowManager dialog = SingletonMono<DialogWindowManager>.instance;
		List<DialogWindow.TextData> list = new List<DialogWindow.TextData>();
		DialogWindow.TextData textData = null;
		textData = new DialogWindow.TextData();
		textData.ObjName = "Txt";
		// The c_0400 text is formatted with the row's currency amount as argument {0}.
		textData.Text = string.Format( TextDataManager.instance.GetTextData( "c_0400" ).m_text, vmData.Num );
		list.Add( textData );

		dialog.Open( global::DialogWindowManager.eType.S_OK, list, "se_002B", "se_003", null );

		m_updater = UpdateConfirmPayment;
	}

	//-------------------------------------------------
	void SetNextUpdatePurchase( VmData data )
	{
		ResetTouchChecker();

		Updater setUpdater = UpdateConnectPurchase;

		// 年齢確認による使用可能制限額を超えること
		if ( IsOverRealMoneyUsableRange() )
		{
			m_ui.OpenNoticeOverUsableRealMoneyWindow();
			setUpdater = UpdateNoticeOverUsableRealMoney;
		}
		// 一回の最大所持数を超えること
		else if ( IsOverVirtualMoney() )
		{
			m_ui.OpenNoticeOverVirtualMoneyWindow();
			setUpdater = UpdateNoticeOverVirtualMoney;
		}
		else
		{
			// 購入
			if ( data.ProductId.Length > 0 )
			{
				m_ui.SetReactionBtn( false, true );
				if ( m_setupInvalidButton != null )
				{
					m_setupInvalidButton();
				}

				m_connectTimeoutTimer = 0.0f;
				m_billingStore.RequestPurchase( data.ProductId );
			}
		}

		m_updater = setUpdater;
	}

	//-------------------------------------------------
	void StartConnectErrorShop()
	{
		m_ui.SetReactionBtn( false, true );
		if ( m_setupInvalidButton != null )
		{
			m_setupInvalidButton();
		}

		StartConnectError();

		m_updater = UpdateConnectErr;
	}

	//-------------------------------------------------
	void SetupWebView( string i_url )
	{
		DialogWindowUtil.OpenWebViewWindow( i_url );
		// Clears UiTouchChecker state right after the web view opens.
		SingletonMono<UiTouchChecker>.instance.ResetState();
	}

	void UpdateWebView()
	{
		// Polls until the dialog manager reports no open dialog, meaning the web view was closed.
		if ( !SingletonMono<DialogWindowManager>.instance.IsOpen() )
		{
			DialogWindowUtil.CloseWindow();
			SetupSelect();
		}
	}

	//-------------------------------------------------
	void CreateShopListFromBillingStoreItem()
	{
		if (m_billingStoreItem == null)
		{
			return;
		}

		foreach (var item in m_billingStoreItem)
		{
			VmData vmData = new VmData( VmData.TYPE_BUY );

			vmData.Num = BillingStore.GetGemNumFromProductId( item.productId );
			vmData.PaymentAmount = item.price;
			vmData.Deal = item.deal;
			vmData.ProductId = item.productId;

			m_vmDataList.Add( vmData );
		}
	}

	//-------------------------------------------------
	void CancelPurchase()
	{
		m_billingStore.ClearStateRequestPurchase();
		m_billingStore.ClearStateRequestItemList();

		DestroyBillingStore();

		m_updater = UpdateUnConsumedVmCreateBillingStore;
	}

	void UpdateUnConsumedVmCreateBillingStore()
	{
		CreateBillingStore();
		m_updater = UpdateUnConsumedVmRequestItemList;
	}

	void UpdateUnConsumedVmRequestItemList()
	{
		SetupBillingStore();
		RequestItemList();

		m_updater = UpdateCheckUnConsumedVm;
	}

	/// <summary>
	/// If the fresh item list has pending items, consumes the first one. If not, stops the wait
	/// dialog and returns to the list.
	/// </summary>
	void UpdateCheckUnConsumedVm()
	{
		if ( !m_billingStore.IsEndRequestItemList() )
		{
			return;
		}

		if ( m_unConsumedStoreItem.Count > 0 )
		{
			m_billingStore.RequestConsume( m_unConsumedStoreItem[0].productId );
			m_updater = UpdateConsumeVm;
		}
		else
		{
			// NG
			SingletonMono<WaitDialogWindow>.instance.StopConnecting();
			SetupSelect();
		}
	}

	/// <summary>
	/// Once the consume ends, removes the front item and sets m_vmDataIndex to its position in
	/// GetProductIdList. For example, in a list a, b, c, product b gives index 1. That index names
	/// the matching row only when the buy rows share the same order, and an id that is not found
	/// gives the list count.
	/// </summary>
	void UpdateConsumeVm()
	{
		if ( m_billingStore.IsConsumeRequestPurchase() )
		{
			return;
		}

		m_billingStore.ClearStateRequestPurchase();

		m_vmDataIndex = 0;
		string productId = m_unConsumedStoreItem[0].productId;
		m_unConsumedStoreItem.RemoveAt( 0 );
		List<string> list = BillingStoreDataManager.instance.GetProductIdList();
		foreach ( var item in list )
		{
			if ( item == productId )
			{
				break;
			}
			m_vmDataIndex++;
		}

		SingletonMono<WaitDialogWindow>.instance.StopConnecting();
		SetupConfirmPayment();
	}

	//-------------------------------------------------
	// Api DLG
	public void DelegateRequestItemListSuccess( List<BillingStoreItem> list, List<BillingStoreItem> unConsumedList )
	{
		Debug.Log( "DelegateOnRequestItemListSuccess" );

		// Both lists are only stored here; the state methods poll the store's end flag and then
		// read them.
		m_billingStoreItem = list;
		m_unConsumedStoreItem = unConsumedList;
	}

	public void DelegateOnRequestItemListFailed( string message )
	{
		Debug.LogError( "DelegateOnRequestItemListFailed = " + message );

		// Sets m_bError and keeps the message for the error dialog shown in UpdateGetShopListData.
		m_bError = true;
		m_errorMsg = message;
	}

	public void DelegateOnRequestPurchaseSuccess( BillingStoreItem item )
	{
		Debug.Log( "DelegateOnRequestPurchaseSuccess" );
		Debug.Log( item.ToString() );

		// Adds the price to the running total checked by IsOverRealMoneyUsableRange and credits
		// the currency from the product id. Saving happens only in the StartCheckUnConsumedItem
		// flow.
		GameManager.instance.AgeCertification.UseRealMoney += item.price;

		VirtualMoneyUtil.Add( BillingStore.GetGemNumFromProductId( item.productId ) );

		if ( m_bEnableSave )
		{
			SingletonMono<SaveDataManager>.instance.GameCommon.ReflectAppToSaveData();
			SingletonMono<SaveDataManager>.instance.GameCommon.Save( true );
		}
	}

	public void DelegateOnRequestPurchaseFailed( string message )
	{
		Debug.LogError( "DelegateOnRequestPurchaseFailed = " + message );

		m_bError = true;
		m_errorMsg = message;
	}

	public void DelegateOnRequestPurchaseCancel( string message )
	{
		Debug.LogError( "DelegateOnRequestPurchaseCancel = " + message );
		// Unlike the failure delegates, this leaves m_bError unchanged.
		m_errorMsg = message;
	}

	//-------------------------------------------------
	// 未消費プロダクト確認
	public void StartCheckUnConsumedItem( string i_uiObjAttachPath )
	{
		// This flow does not set m_ui and builds no rows; it adds the store, consumes every
		// pending purchase, and then destroys the UI object.
		m_bUpdate = true;
		m_bEnableSave = true;		// このフローの場合はTRUE固定

		m_uiObj = ResourceManager.instance.Load("UiGem") as GameObject;
		GameObject parentNode = GameObject.Find( i_uiObjAttachPath );

		Vector3 scale = m_uiObj.transform.localScale;
		Vector3 position = m_uiObj.transform.localPosition;
		m_uiObj.transform.parent = parentNode.transform;
		m_uiObj.transform.localPosition = position;
		m_uiObj.transform.localScale = scale;

		CreateBillingStore();

		m_updater = UpdateTitleWait;
	}

	void UpdateTitleWait()
	{
		// Leaves one frame between adding the store component and wiring its delegates.
		m_updater = UpdateTitleRequestItemList;
	}

	void UpdateTitleRequestItemList()
	{
		SetupBillingStore();
		RequestItemList();

		m_updater = UpdateTitleWaitItemList;
	}

	void UpdateTitleWaitItemList()
	{
		if ( !IsEndRequestItemList() )
		{
			return;
		}

		m_updater = UpdateTitleRequestConsume;
	}

	void UpdateTitleRequestConsume()
	{
		// Stays in this state every frame until the item list callback has filled the list.
		if ( m_unConsumedStoreItem == null )
		{
			return;
		}

		bool ret = RequestConsume();
		if ( ret )
		{
			m_updater = UpdateTitleWaitConsume;
		}
		else
		{
			m_updater = UpdateDestroyUiGemObject;
		}
	}

	void UpdateTitleWaitConsume()
	{
		if ( !IsEndRequestConsume() )
		{
			return;
		}

		RemoveUnConsumedList();

		// Loops back until RequestConsume finds nothing left. For example, two pending items give
		// consume, remove, consume, remove, and then UpdateDestroyUiGemObject.
		m_updater = UpdateTitleRequestConsume; // Check Loop;
	}

	/// <summary>
	/// Like Close, but m_vmDataList is left as it is.
	/// </summary>
	public void UpdateDestroyUiGemObject()
	{
		DestroyBillingStore();

		if ( m_uiObj != null )
		{
			m_ui = null;
			GameObject.DestroyObject( m_uiObj );
			m_uiObj = null;
		}

		m_updater = null;
		m_bUpdate = false;
	}

	bool IsEndRequestItemList()
	{
		if( !m_billingStore.IsEndRequestItemList() )
		{
			return false;
		}

		return true;
	}

	bool RequestConsume()
	{
		if ( m_unConsumedStoreItem.Count > 0 )
		{
			m_billingStore.RequestConsume( m_unConsumedStoreItem[0].productId );
			return true;
		}

		return false;
	}

	/// <summary>
	/// The consume counts as ended as soon as the store no longer reports a consume in progress.
	/// </summary>
	bool IsEndRequestConsume()
	{
		if( m_billingStore.IsConsumeRequestPurchase() )
		{
			return false;
		}

		return true;
	}

	void RemoveUnConsumedList()
	{
		// Clears the purchase state and drops the consumed front item, as UpdateConsumeVm does.
		m_billingStore.ClearStateRequestPurchase();

		m_unConsumedStoreItem.RemoveAt( 0 );
	}
}
