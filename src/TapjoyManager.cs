/*
 * Wraps the Tapjoy SDK as a singleton and turns its asynchronous replies into state that callers
 * can poll. Each request method sets a bit in m_flag and calls the SDK. The matching handler,
 * subscribed in initializeSingleton, clears that bit and records the outcome in m_isConnect,
 * m_totalPoint or m_isError. Callers watch IsEndRequest, IsError and IsErrFlag to learn when a
 * request has finished and whether it failed. Placement requests also show a wait dialog and mute
 * BGM while content is on screen, and PlacementEnd clears the bit and closes the dialog. OnDisable
 * removes the same handler set that initializeSingleton adds.
 */
using UnityEngine;
using System.Collections;
using TapjoyUnity;
using ga;

/// <summary>
/// Tapjoy manager.
/// </summary>
public class TapjoyManager : SingletonMono<TapjoyManager> 
{
	// ============================================
	/**
	 * @enum   eFlag
	 * @brief  リクエストフラグ
	 */
	public enum eFlag : int
	{
		/// <summary>
		/// NONE is zero, so IsFlag(NONE) is always false, because any value masked with 0 is 0.
		/// </summary>
		NONE				= 0,

		/// <summary>
		/// Each request kind has its own bit, so one int can track several kinds, and
		/// OnFlag/OffFlag set or clear them independently.
		/// </summary>
		REQUEST_CONNECT		= 1 << 0,
		REQUEST_UPDATE_POINT= 1 << 1,
		REQUEST_SPEND_POINT	= 1 << 2,
		REQUEST_AWARD_POINT	= 1 << 3,
		REQUEST_PLACEMENT	= 1 << 4,

		/// <summary>
		/// (1 &lt;&lt; 20) - 1 sets the low 20 bits, which covers bits 0 to 4 above, so masking
		/// with it asks whether any request at all is pending.
		/// </summary>
		REQUEST_ALL			= (1 << 20) - 1
	};

	// ============================================
	//!< リクエストフラグ
	private TapjoyManager.eFlag m_flag = TapjoyManager.eFlag.NONE;
	//!< リクエストエラーフラグ
	private TapjoyManager.eFlag m_errFlag = TapjoyManager.eFlag.NONE;

	//!< 初期化にコネクトしたか？
	private bool m_isConnect;
	//!< リクエストエラー状態
	private bool m_isError;
	//!< 合計ポイント
	private int m_totalPoint;
	//!< プレイスメント更新フラグ
	private bool m_isUpdatePlacement;
	//!< プレイスメントコンテンツ利用可能フラグ
	private bool m_isExistContents;

	//!< プレイスメント
	private TJPlacement m_tjPlacement;

	// ============================================
	//!< リクエストフラグチェック
	private bool IsFlag(TapjoyManager.eFlag i_flag) { return (m_flag & i_flag) != 0 ? true : false; }
	//!< リクエストフラグオン
	private void OnFlag(TapjoyManager.eFlag i_flag) {m_flag |= i_flag; }
	//!< リクエストフラグオフ
	private void OffFlag(TapjoyManager.eFlag i_flag) { m_flag &= ~i_flag; }

	//!< リクエストエラーフラグチェック
	public bool IsErrFlag(TapjoyManager.eFlag i_flag) { return (m_errFlag & i_flag) != 0 ? true : false; }
	//!< リクエストエラーフラグオン
	private void OnErrFlag(TapjoyManager.eFlag i_flag) { m_errFlag |= i_flag; }
	//!< リクエストエラーフラグオフ
	private void OffErrFlag(TapjoyManager.eFlag i_flag) { m_errFlag &= ~i_flag; }

	/// <summary>
	/// コネクト中プロパティー
	/// </summary>
	public bool IsConnect
	{
		// In this class only HandleConnectSuccess sets this to true, and a connect failure leaves
		// it unchanged, so after any success it stays true until a caller resets it through this
		// setter.
		get{ return this.m_isConnect; }
		set{ this.m_isConnect = value; }
	}

	/// <summary>
	/// エラープロパティー
	/// </summary>
	public bool IsError
	{
		// One error state is shared by all request kinds. Every request that starts clears it, and
		// any failure handler or PlacementEnd(true) sets it, so it describes only the latest
		// request.
		get{ return this.m_isError; }
		set{ this.m_isError = value; }
	}

	/// <summary>
	/// 合計ポイントプロパティー
	/// </summary>
	public int TotalPoint
	{
		// Only balance and award successes store the SDK's balance here, and a spend success
		// leaves the old value in place.
		get{ return this.m_totalPoint; }
		set{ this.m_totalPoint = value; }
	}

	/// <summary>
	/// プレイスメントローディングフラグプロパティー
	/// </summary>
	public bool IsUpdatePlacement
	{
		// True from RequestPlacement until PlacementEnd runs.
		set{ this.m_isUpdatePlacement = value; }
		get{ return this.m_isUpdatePlacement; }
	}

	/// <summary>
	/// プレイスメントコンテンツ利用可能フラグプロパティー
	/// </summary>
	public bool IsExistContents
	{
		// Set only by HandlePlacementRequestSuccess, and RequestPlacement does not reset it, so
		// the previous placement's value remains until a success reply arrives.
		set{ this.m_isExistContents = value; }
		get{ return this.m_isExistContents; }
	}


	/// <summary>
	/// リクエスト終了確認
	/// </summary>
	/// <returns>true:リクエスト終了, false:リクエスト処理中</returns>
	public bool IsEndRequest()
	{
		// A pending placement also counts as unfinished. For example, with m_flag =
		// REQUEST_PLACEMENT (16), 16 & REQUEST_ALL is 16, which is nonzero, so this returns false.
		return ! this.IsFlag(TapjoyManager.eFlag.REQUEST_ALL);
	}


	/// <summary>
	/// 初期化
	/// </summary>
	protected override void initializeSingleton()
	{
		Debug.Log("[Tapjoy] Initialize Events.");

		// Every subscription here has a matching removal in OnDisable, so the two lists must be
		// kept in step.
		Tapjoy.OnConnectSuccess += this.HandleConnectSuccess;
		Tapjoy.OnConnectFailure += this.HandleConnectFailed;

		Tapjoy.OnGetCurrencyBalanceResponse += this.HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += this.HandleGetCurrencyBalanceResponseFailure;

		Tapjoy.OnSpendCurrencyResponse += this.HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += this.HandleSpendCurrencyResponseFailure;

		Tapjoy.OnAwardCurrencyResponse += this.HandleAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure += this.HandleAwardCurrencyResponseFailure;

		// The earned-currency handler only logs and does not update m_totalPoint.
		Tapjoy.OnEarnedCurrency += this.HandleEarnedCurrencyResponse;

		// These are static TJPlacement events, so the handlers receive events for every placement
		// object, not only m_tjPlacement.
		TJPlacement.OnRequestSuccess += this.HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure += this.HandlePlacementRequestFailure;
		TJPlacement.OnContentReady += this.HandlePlacementContentReady;
		TJPlacement.OnContentShow += this.HandlePlacementContentShow;
		TJPlacement.OnContentDismiss  += this.HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest += this.HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest += this.HandleOnRewardRequest;

	}

	void Connect()
	{
	}


	/// <summary>
	/// フォアグラウンド・バックグラウンドの切り替わりを処理
	/// </summary>
	public void OnApplicationPause(bool i_pause)
	{
	}


	/// <summary>
	/// イベントリスナーの削除
	/// </summary>
	public void OnDisable()
	{
		Debug.Log("[Tapjoy] Disable Events.");

		Tapjoy.OnConnectSuccess -= this.HandleConnectSuccess;
		Tapjoy.OnConnectFailure -= this.HandleConnectFailed;
		
		Tapjoy.OnGetCurrencyBalanceResponse -= this.HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= this.HandleGetCurrencyBalanceResponseFailure;
		
		Tapjoy.OnSpendCurrencyResponse -= this.HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= this.HandleSpendCurrencyResponseFailure;
		
		Tapjoy.OnAwardCurrencyResponse -= this.HandleAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure -= this.HandleAwardCurrencyResponseFailure;
		
		Tapjoy.OnEarnedCurrency -= this.HandleEarnedCurrencyResponse;

		TJPlacement.OnRequestSuccess -= this.HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure -= this.HandlePlacementRequestFailure;
		TJPlacement.OnContentReady -= this.HandlePlacementContentReady;
		TJPlacement.OnContentShow -= this.HandlePlacementContentShow;
		TJPlacement.OnContentDismiss  -= this.HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest -= this.HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest -= this.HandleOnRewardRequest;
	}

	/// <summary>
	/// コネクトリプライ
	/// </summary>
	public void HandleConnectSuccess()
	{
		Debug.Log("[TapjoyCB] HandleTapjoyConnectSuccess.");
		// Clearing the bit lets IsEndRequest turn true and lets new requests pass their guard.
		// m_isError keeps the false value that RequestConnect set.
		this.OffFlag(TapjoyManager.eFlag.REQUEST_CONNECT);
		this.m_isConnect = true;
	}

	/// <summary>
	/// コネクト失敗リプライ
	/// </summary>
	public void HandleConnectFailed()
	{
		Debug.Log("[TapjoyCB] HandleTapjoyConnectFailed.");
		// A failure also clears the bit, so a poller sees the request as finished and must check
		// IsError to tell the two outcomes apart.
		this.OffFlag(TapjoyManager.eFlag.REQUEST_CONNECT);
		this.m_isError = true;
	}

	/// <summary>
	/// ポイント取得リプライ
	/// </summary>
	public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
	{
		Debug.Log("[TapjoyCB] HandleGetTapPointsSucceeded:" + currencyName + ":" + balance);
		this.OffFlag(TapjoyManager.eFlag.REQUEST_UPDATE_POINT);
		// The SDK-reported balance replaces TotalPoint outright rather than being added to it.
		this.m_totalPoint = balance;
	}

	/// <summary>
	/// ポイント取得失敗リプライ
	/// </summary>
	public void HandleGetCurrencyBalanceResponseFailure(string error)
	{
		Debug.Log("[TapjoyCB] HandleGetTapPointsFailed:" + error);
		this.OffFlag(TapjoyManager.eFlag.REQUEST_UPDATE_POINT);
		this.m_isError = true;
	}


	/// <summary>
	/// ポイント消費リプライ
	/// </summary>
	public void HandleSpendCurrencyResponse(string currencyName, int balance)
	{
		Debug.Log("[TapjoyCB] HandleSpendTapPointsSucceeded:" + currencyName + ":" + balance);
		// Only the pending bit is cleared here, so TotalPoint keeps its pre-spend value until a
		// balance or award reply arrives.
		this.OffFlag(TapjoyManager.eFlag.REQUEST_SPEND_POINT);
	}

	/// <summary>
	/// ポイント消費失敗リプライ
	/// </summary>
	public void HandleSpendCurrencyResponseFailure(string error)
	{
		Debug.Log("[TapjoyCB] HandleSpendTapPointsFailed" + error);
		this.OffFlag(TapjoyManager.eFlag.REQUEST_SPEND_POINT);
		this.m_isError = true;
	}

	/// <summary>
	/// ポイント付加リプライ
	/// </summary>
	public void HandleAwardCurrencyResponse(string currencyName, int balance)
	{
		Debug.Log("[TapjoyCB] HandleAwardTapPointsSucceeded:" + currencyName + ":" + balance);
		this.OffFlag(TapjoyManager.eFlag.REQUEST_AWARD_POINT);
		// Like a balance reply, the returned balance overwrites TotalPoint.
		this.m_totalPoint = balance;
	}

	/// <summary>
	/// ポイント付加失敗リプライ
	/// </summary>
	public void HandleAwardCurrencyResponseFailure(string error)
	{
		Debug.Log("[TapjoyCB] HandleAwardTapPointsFailed:" + error);
		this.OffFlag(TapjoyManager.eFlag.REQUEST_AWARD_POINT);
		this.m_isError = true;
	}


	/// <summary>
	/// ポイントレスポンス
	/// </summary>
	public void HandleEarnedCurrencyResponse(string currencyName, int balance)
	{
		Debug.Log("[TapjoyCB] HandleTapPointsEarned:"  + currencyName + balance);
	}


	/// <summary>
	/// ショーアウトレスポンス
	/// </summary>
	public void HandleShowOffers()
	{
		Debug.Log("C#: HandleShowOffers");
	}

	/// <summary>
	/// ショーアウト失敗レスポンス
	/// </summary>
	public void HandleShowOffersFailure(string error)
	{
		Debug.Log("C#: HandleShowOffersFailure: " + error);
	}

	public void HandlePlacementRequestSuccess(TJPlacement placement) 
	{
		// When content is available, BGM is muted before ShowContent and both placement flags are
		// set. REQUEST_PLACEMENT stays set until the dismiss handler calls PlacementEnd.
		if (placement.IsContentAvailable())
		{
			Debug.Log ("C#: Content available for " + placement.GetName());

			SoundUtil.MuteBgm(true);
			placement.ShowContent ();

			this.m_isUpdatePlacement = true;
			this.m_isExistContents = true;
		}
		else
		{
			Debug.Log ("C#: No content available for " + placement.GetName());
			this.m_isExistContents = false;
			// Having no content is not an error. The coroutine waits CONNECT_WAIT_TIME_MIN seconds
			// before PlacementEnd(false), which keeps the wait dialog up at least that long.
			StartCoroutine(this.PlacementEndWait(AppDefine.CONNECT_WAIT_TIME_MIN, false));
		}
	}

	public void HandlePlacementRequestFailure(TJPlacement placement, string error)
	{
		Debug.Log("C#: HandlePlacementRequestFailure");
		Debug.Log ("C#: Request for " + placement.GetName() + " has failed because: " + error);

		// Same delayed path as the no-content case, but with true, so PlacementEnd sets IsError
		// and the placement error bit.
		StartCoroutine(this.PlacementEndWait(AppDefine.CONNECT_WAIT_TIME_MIN, true));
	}

	public void HandlePlacementContentReady(TJPlacement placement) 
	{
		Debug.Log("C#: HandlePlacementContentReady");
		if (placement.IsContentAvailable())
		{
			Debug.Log ("C#: available content");
		}
		else
		{
			Debug.Log ("C#: no content");
		}
	}

	public void HandlePlacementContentShow(TJPlacement placement) 
	{
		Debug.Log("C#: HandlePlacementContentShow");
	}

	public void HandlePlacementContentDismiss(TJPlacement placement) 
	{
		Debug.Log("C#: HandlePlacementContentDismiss");
		// Restores BGM from the player's option, muting it when EnableBGM is false. PlacementEnd
		// then runs at once, with no delay.
		SoundUtil.MuteBgm(! SingletonMono<GameManager>.instance.Option.EnableBGM);
		PlacementEnd(false);
	}

	private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId) 
	{
		Debug.Log("C#: HandleOnPurchaseRequest");
		// The action request is acknowledged as completed, and nothing is granted in this handler.
		request.Completed();
	}

	private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity) 
	{
		Debug.Log("C#: HandleOnRewardRequest");
		request.Completed();
	}

	/// <summary>
	/// Videoスタートレスポンス
	/// </summary>
	public void HandleVideoStart()
	{
		Debug.Log("C#: HandleVideoStarted");
	}

	/// <summary>
	/// Video失敗レスポンス
	/// </summary>
	public void HandleVideoError(string status)
	{
		Debug.Log("C#: HandleVideoError, status: " + status);
	}

	/// <summary>
	/// Video終了レスポンス
	/// </summary>
	public void HandleVideoComplete()
	{
		Debug.Log("C#: HandleVideoComplete");
	}


	/// <summary>
	/// Tapjoy表示可能リクエスト
	/// </summary>
	public void RequestConnect()
	{
		// Any pending request, including a placement, blocks this one. A refused call only logs a
		// warning, so callers must check the flags to notice it.
		if( this.IsFlag(TapjoyManager.eFlag.REQUEST_ALL) )
		{
			Debug.LogWarning("[Tapjoy] Already request. "+this.m_flag);
			return;
		}

		this.OnFlag( TapjoyManager.eFlag.REQUEST_CONNECT );
		// The shared error state is cleared at the start of each request, so it reflects only this
		// request's reply.
		this.m_isError = false;

		// The result arrives later through HandleConnectSuccess or HandleConnectFailed.
		Tapjoy.Connect();
	}

	/// <summary>
	/// Tapjoyポイント更新リクエスト
	/// </summary>
	public void RequestUpdatePoint()
	{
		if( this.IsFlag(TapjoyManager.eFlag.REQUEST_ALL) )
		{
			Debug.LogWarning("[Tapjoy] Already request. "+this.m_flag);
			return;
		}

		this.OnFlag( TapjoyManager.eFlag.REQUEST_UPDATE_POINT );
		this.m_isError = false;

		Tapjoy.GetCurrencyBalance ();
	}

	/// <summary>
	/// Tapjoyポイント消費リクエスト
	/// </summary>
	public void RequestSpendPoint(int i_point)
	{
		if( this.IsFlag(TapjoyManager.eFlag.REQUEST_ALL) )
		{
			Debug.LogWarning("[Tapjoy] Already request. "+this.m_flag);
			return;
		}

		this.OnFlag( TapjoyManager.eFlag.REQUEST_SPEND_POINT );
		this.m_isError = false;

		Tapjoy.SpendCurrency (i_point);
	}

	/// <summary>
	/// Tapjoyポイント付加リクエスト
	/// </summary>
	public void RequestAwardPoint(int i_point)
	{
		if( this.IsFlag(TapjoyManager.eFlag.REQUEST_ALL) )
		{
			Debug.LogWarning("[Tapjoy] Already request. "+this.m_flag);
			return;
		}
		
		this.OnFlag( TapjoyManager.eFlag.REQUEST_AWARD_POINT );
		this.m_isError = false;

		Tapjoy.AwardCurrency(i_point);
	}

	/// <summary>
	/// オファーウォールリクエスト
	/// </summary>
	public void RequestShowOffers()
	{
		// The offer wall goes through the same placement path, using a fixed placement name.
		RequestPlacement("OfferWallPlacement");
	}

	/// <summary>
	/// トップでフリージェムプレイスメントリクエスト
	/// </summary>
	public void RequestPlacementHomeFreeGem()
	{
		RequestPlacement ("HomePlacementFreeGem");
	}

	/// <summary>
	/// トップでスロットプレイスメントリクエスト
	/// </summary>
	public void RequestPlacementHomeAddEquipmentSlot()
	{
		RequestPlacement ("HomePlacementAddEquipmentSlot");
	}

	/// <summary>
	/// トップでコンテニューはタスクプレイスメントリクエスト
	/// </summary>
	public void RequestPlacementHomeContinue()
	{
		RequestPlacement ("HomePlacementContinue");
	}

	/// <summary>
	/// 工房でタイムスキッププレイスメントリクエスト
	/// </summary>
	public void RequestPlacementWorkShopSkipTime()
	{
		RequestPlacement ("WorkShopPlacementSkipTime");
	}
	
	/// <summary>
	/// ショップでダイレクトプレイプレイスメントリクエスト
	/// </summary>
	public void RequestPlacementShopDirectPlay()
	{
		RequestPlacement ("ShopPlacementDirectPlay");
	}
	
	/// <summary>
	/// ショップでインタースティシャブレイスメントリクエスト
	/// </summary>
	public void RequestPlacementShopInterStaicial()
	{
		RequestPlacement ("ShopPlacementInterStaicial");
	}

	/// <summary>
	/// Tapjoyプレイスメントリクエスト
	/// </summary>
	public void RequestPlacement(string i_placement)
	{
		// Only the placement bit is checked, so a placement can start while a point request is
		// pending. Point requests, which check REQUEST_ALL, are refused during a placement.
		if( this.IsFlag(TapjoyManager.eFlag.REQUEST_PLACEMENT) )
		{
			Debug.LogWarning("[Tapjoy] Already request. "+this.m_flag);
			return;
		}
		
		this.OnFlag( TapjoyManager.eFlag.REQUEST_PLACEMENT );
		// The previous placement error is cleared so that IsErrFlag(REQUEST_PLACEMENT) reports
		// only this request.
		this.OffErrFlag( TapjoyManager.eFlag.REQUEST_PLACEMENT );
		this.m_isError = false;

		this.m_isUpdatePlacement = true;
		// A new placement object replaces m_tjPlacement on every request.
		this.m_tjPlacement = TJPlacement.CreatePlacement(i_placement);

		// StopConnecting is called from PlacementEnd on the dismiss, no-content and failure paths
		// handled above.
		WaitDialogWindow.instance.StartConnecting ();

		this.m_tjPlacement.RequestContent ();
	}



	/// <summary>
	/// トラック イベント リクエスト
	/// </summary>
	public void RequestTrackEvent(string i_category, string i_event, string i_param1)
	{
		// The remaining SDK arguments are passed as null and 0.
		Tapjoy.TrackEvent(i_category, i_event, i_param1, null, 0);
	}

	/// <summary>
	/// トラック 購入 リクエスト
	/// </summary>
	public void RequestTrackPurchase(string i_productId, int i_price)
	{
		// The currency code is fixed to "JPY", so i_price is taken as a yen amount.
		Tapjoy.TrackPurchase(i_productId, "JPY", i_price, null);
	}


	/// <summary>
	/// プレイスメント終了までウエイト
	/// </summary>
	private IEnumerator PlacementEndWait(float i_waitTime, bool i_bError)
	{
		// WaitForSeconds counts scaled game time, so a changed Time.timeScale stretches or
		// shortens this delay.
		yield return new WaitForSeconds (i_waitTime);
		PlacementEnd (i_bError);
	}

	/// <summary>
	/// プレイスメント終了処理
	/// </summary>
	private void PlacementEnd(bool i_bError)
	{
		// The error bit is set before the request bit is cleared, so a poller that sees the
		// request finished also sees its error flag.
		this.m_isUpdatePlacement = false;
		this.m_isError = i_bError;

		if( i_bError )
			this.OnErrFlag( TapjoyManager.eFlag.REQUEST_PLACEMENT );

		this.OffFlag( TapjoyManager.eFlag.REQUEST_PLACEMENT );

		// The wait dialog is closed on the same call that ends the request.
		WaitDialogWindow.instance.StopConnecting ();
	}
}
