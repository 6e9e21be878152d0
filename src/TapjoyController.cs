/*
 * Wraps TapjoyManager point and placement requests so each one runs only after a connection
 * exists. Every Request method sets m_bUpdate and calls RequestFirstConnect; if that has just
 * issued a connect, the method stores itself in m_nextRequest, otherwise it sends its request.
 * UpdateTapjoy, polled by the owner, waits for IsEndRequest, then on success clears m_bUpdate,
 * fires the one-shot m_param.Success and calls m_nextRequest with m_param.Param, which runs a
 * deferred request or the fetch-then-spend chain of RequestUpdatePoint. With m_bUseTapjoy false
 * the properties report no error and a finished request, and points are computed locally.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//---------------------------------------------------
/*!
  * @brief Tapjoyを操作するクラス
  *
  */
//---------------------------------------------------
public class TapjoyController
{
	/// <summary>
	/// Signature shared by the request methods, so any of them can be stored as the follow-up
	/// UpdateTapjoy runs.
	/// </summary>
	private delegate void Request( int i_point );
	public delegate void Result();
	
	//---------------------------------------------------
	/*!
	  * @brief エラー処理があるか
	  */
	//---------------------------------------------------
	public bool IsError
	{
		// Each status property falls back to a neutral value when m_bUseTapjoy is false.
		get{ return m_bUseTapjoy ? ga.SingletonMono<TapjoyManager>.instance.IsError : false; }
	}
	public bool IsErrorPlacement
	{
		get{ return m_bUseTapjoy ? ga.SingletonMono<TapjoyManager>.instance.IsErrFlag( TapjoyManager.eFlag.REQUEST_PLACEMENT ) : false; }
	}
	public bool IsUpdatePlacement
	{
		get{ return m_bUseTapjoy ? ga.SingletonMono<TapjoyManager>.instance.IsUpdatePlacement : false; }
	}
	
	//---------------------------------------------------
	/*!
	  * @brief 更新中か
	  */
	//---------------------------------------------------
	public bool IsUpdate
	{
		get{ return m_bUseTapjoy ? m_bUpdate : false; }
	}

	//---------------------------------------------------
	/*!
	  * @brief コンテンツが存在する？
	  */
	//---------------------------------------------------
	public bool IsExistContents
	{
		get{ return m_bUseTapjoy ? ga.SingletonMono<TapjoyManager>.instance.IsExistContents : false; }
	}

	//---------------------------------------------------
	/*!
	  * @brief	トータルポイント取得
	  */
	//---------------------------------------------------
	public int TotalPoint
	{
		// Offline it reads m_localTotalPoint and the setter does nothing, so the local value
		// changes only through spend and award.
		get{ return m_bUseTapjoy ? ga.SingletonMono<GameManager>.instance.TjRewardPoint : m_localTotalPoint; }
		set{ if( m_bUseTapjoy ) ga.SingletonMono<GameManager>.instance.TjRewardPoint = value; }
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	リクエスト完了判定
	  */
	//---------------------------------------------------
	public bool IsEndRequest
	{
		// Offline this is always true, so UpdateTapjoy finishes on its next call.
		get{ return m_bUseTapjoy ? ga.SingletonMono<TapjoyManager>.instance.IsEndRequest() : true; }
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	パラメータクラス
	  */
	//---------------------------------------------------
	public class TapjoyParam
	{
		// ポイント操作時のポイント
		private int m_param = 0;
		/// <summary>
		/// Carries the point amount from a request to its follow-up; UpdateTapjoy passes it to
		/// m_nextRequest.
		/// </summary>
		public int Param{ get{ return m_param;} set{ m_param = value; } }

		// 成功時のコールバック
		private Result m_success = null;
		/// <summary>
		/// One-shot: UpdateTapjoy invokes it once after a successful request and then clears it.
		/// </summary>
		public Result Success{ get{ return m_success;} set{ m_success = value; } }
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	更新
	  */
	//---------------------------------------------------
	public void UpdateTapjoy()
	{
		// リクエスト完了後の処理
		if( IsEndRequest ){
			// 正常終了時の処理
			if( !IsError ){
				// Success runs before the follow-up, so the follow-up gets the Param it set, such
				// as the total fetched by SuccessUpdatePoint.
				m_bUpdate = false;
				if( m_param.Success != null ){
					m_param.Success();
					m_param.Success = null;
				}
	
				// 次のリクエストを処理
				if( m_nextRequest != null ){
					var point = m_param.Param;
					// m_nextRequest is not cleared here; the called request sets it to null or to
					// a new deferral.
					m_nextRequest( point );
				}
				
			// エラー時の処理
			}else{
				m_bUpdate = false;
			}
		}
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	最初の接続
	  */
	//---------------------------------------------------
	private bool RequestFirstConnect()
	{
		// Returns true only when it has just issued a connect, telling the caller to defer;
		// offline or already connected gives false.
		if( !m_bUseTapjoy ){
			return false;
		}

		var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
		if( !tapjoyMgr.IsConnect ){
			tapjoyMgr.RequestConnect();
			return true;
		}

		return false;
	}

	//---------------------------------------------------
	/*!
	  * @brief	ゲーム開始時に一度呼ぶ
	  */
	//---------------------------------------------------
	public void RequestConnect( int i_point = 0 )
	{
		// 接続処理
		m_bUpdate = true;
		m_nextRequest = null;
		
		// m_bUpdate stays true only while a connect is pending.
		if( !RequestFirstConnect() ){
			m_bUpdate = false;
		}
			
		m_param.Param = i_point;
	}

	//---------------------------------------------------
	/*!
	  * @brief	トータルポイント更新
	  */
	//---------------------------------------------------
	public void RequestUpdatePoint( int i_point = 0 )
	{
		// 接続処理
		m_bUpdate = true;
		if( !RequestFirstConnect() ){
			
			if( m_bUseTapjoy ){
				var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
				
				// 処理順
				m_param.Success = new Result( SuccessUpdatePoint );
				tapjoyMgr.RequestUpdatePoint();
				m_nextRequest = new Request( RequestSpendPoint );
			}else{
				// Offline the balance comes from VirtualMoney and no follow-up is needed.
				m_param.Param = ga.SingletonMono<GameManager>.instance.UserData.VirtualMoney;
				m_nextRequest = null;
			} 
		}else{
			// While a connect is pending, UpdateTapjoy reruns the whole update once the connect
			// ends without error.
			m_nextRequest = new Request( RequestUpdatePoint ); 
		}
	}

	//---------------------------------------------------
	/*!
	  * @brief	トータルポイント更新成功
	  */
	//---------------------------------------------------
	private void SuccessUpdatePoint()
	{
		// Example: a manager total of 30 sets m_updatePoint and Param to 30, so UpdateTapjoy then
		// calls RequestSpendPoint(30).
		m_updatePoint = ga.SingletonMono<TapjoyManager>.instance.TotalPoint;
		m_param.Param = m_updatePoint;
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	トータルポイント減算
	  */
	//---------------------------------------------------
	public void RequestSpendPoint( int i_point )
	{
		// 接続処理
		m_bUpdate = true;
		if( !RequestFirstConnect() ){
			
			if( m_bUseTapjoy ){
				var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
				m_param.Success = new Result( SuccessUpdateSpendPoint );
				tapjoyMgr.RequestSpendPoint( i_point );
			}else{
				// Offline spend works from VirtualMoney: 100 minus 30 leaves m_localTotalPoint at
				// 70.
				m_localTotalPoint = ga.SingletonMono<GameManager>.instance.UserData.VirtualMoney - i_point;
			}
			m_param.Param = i_point;
			m_nextRequest = null;
		}else{
			m_param.Param = i_point;
			// Param keeps the amount, so the deferred call spends the same value.
			m_nextRequest = new Request( RequestSpendPoint ); 
		}
	}

	//---------------------------------------------------
	/*!
	  * @brief	トータルポイント減算成功
	  */
	//---------------------------------------------------
	private void SuccessUpdateSpendPoint()
	{
		// Continuing the example, the 30 spent on the manager side is added to TjRewardPoint and
		// m_updatePoint returns to 0; when no fetch came first, m_updatePoint is 0 and nothing is
		// added.
		ga.SingletonMono<GameManager>.instance.TjRewardPoint += m_updatePoint;
		m_updatePoint = 0;
	}

	//---------------------------------------------------
	/*!
	  * @brief	トータルポイント加算
	  */
	//---------------------------------------------------
	public void RequestAwardPoint( int i_point )
	{
		// 接続処理
		m_bUpdate = true;
		if( !RequestFirstConnect() ){
			
			if( m_bUseTapjoy ){		
				var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
				tapjoyMgr.RequestAwardPoint( i_point );
			}else{
				// Offline award adds to VirtualMoney, e.g. 100 plus 20 gives 120; awards set no
				// success callback.
				m_localTotalPoint = ga.SingletonMono<GameManager>.instance.UserData.VirtualMoney + i_point;
			}
			m_param.Param = i_point;
			m_nextRequest = null;
		}else{
			m_param.Param = i_point;
			m_nextRequest = new Request( RequestAwardPoint ); 
		}
	}

	//---------------------------------------------------
	/*!
	  * @brief	プロモーションリクエスト
	  */
	//---------------------------------------------------
	public void RequestShowOffers( int i_point = 0 )
	{
		// 接続処理
		m_bUpdate = true;
		if( !RequestFirstConnect() ){
			if( m_bUseTapjoy ){
				var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
				// Offer and placement requests set no success callback and do nothing offline;
				// Param only records i_point.
				tapjoyMgr.RequestShowOffers();
			}
			
			m_param.Param = i_point;
			m_nextRequest = null;
		}else{
			// Unlike spend and award, this deferral leaves Param as it is, so the later call
			// receives whatever Param holds then.
			m_nextRequest = new Request( RequestShowOffers ); 
		}
	}

	//---------------------------------------------------
	/*!
	  * @brief	プロモーションリクエスト
	  */
	//---------------------------------------------------
	public void RequestHomePlacementFreeGem( int i_point = 0 )
	{
		// 接続処理
		m_bUpdate = true;
		if( !RequestFirstConnect() ){
			if( m_bUseTapjoy ){
				var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
				tapjoyMgr.RequestPlacementHomeFreeGem();
			}else{
				
			}
			
			m_param.Param = i_point;
			m_nextRequest = null;
		}else{
			m_nextRequest = new Request( RequestHomePlacementFreeGem ); 
		}		
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	プロモーションリクエスト
	  */
	//---------------------------------------------------
	public void RequestHomePlacementAddEquipmentSlot( int i_point = 0 )
	{
		// 接続処理
		m_bUpdate = true;
		if( !RequestFirstConnect() ){
			if( m_bUseTapjoy ){
				var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
				tapjoyMgr.RequestPlacementHomeAddEquipmentSlot();
			}else{
				
			}
			
			m_param.Param = i_point;
			m_nextRequest = null;
		}else{
			m_nextRequest = new Request( RequestHomePlacementAddEquipmentSlot ); 
		}		
	}
	
	//---------------------------------------------------
	/*!
	  * @brief	プロモーションリクエスト
	  */
	//---------------------------------------------------
	public void RequestHomePlacementContinue( int i_point = 0 )
	{
		// 接続処理
		m_bUpdate = true;
		if( !RequestFirstConnect() ){
			if( m_bUseTapjoy ){
				var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
				tapjoyMgr.RequestPlacementHomeContinue();
			}else{
				
			}
			
			m_param.Param = i_point;
			m_nextRequest = null;
		}else{
			m_nextRequest = new Request( RequestHomePlacementContinue ); 
		}		
	}

	//---------------------------------------------------
	/*!
	  * @brief	プロモーションリクエスト
	  */
	//---------------------------------------------------
	public void RequestWorkShopSkipTime( int i_point = 0 )
	{
		// 接続処理
		m_bUpdate = true;
		if( !RequestFirstConnect() ){
			if( m_bUseTapjoy ){
				var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
				tapjoyMgr.RequestPlacementWorkShopSkipTime();
			}else{
				
			}
			
			m_param.Param = i_point;
			m_nextRequest = null;
		}else{
			m_nextRequest = new Request( RequestWorkShopSkipTime ); 
		}		
	}
	//---------------------------------------------------
	/*!
	  * @brief	プロモーションリクエスト
	  */
	//---------------------------------------------------
	public void RequestShopPlacementDirectPlay( int i_point = 0 )
	{
		// 接続処理
		m_bUpdate = true;
		if( !RequestFirstConnect() ){
			if( m_bUseTapjoy ){
				var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
				tapjoyMgr.RequestPlacementShopDirectPlay();
			}
			
			m_param.Param = i_point;
			m_nextRequest = null;
		}else{
			m_nextRequest = new Request( RequestShopPlacementDirectPlay ); 
		}		
	}
	//---------------------------------------------------
	/*!
	  * @brief	プロモーションリクエスト
	  */
	//---------------------------------------------------
	public void RequestShopPlacementInterStaicial( int i_point = 0 )
	{
		// 接続処理
		m_bUpdate = true;
		if( !RequestFirstConnect() ){
			if( m_bUseTapjoy ){
				var tapjoyMgr = ga.SingletonMono<TapjoyManager>.instance;
				tapjoyMgr.RequestPlacementShopInterStaicial();
			}
			
			m_param.Param = i_point;
			m_nextRequest = null;
		}else{
			m_nextRequest = new Request( RequestShopPlacementInterStaicial ); 
		}		
	}

	//---------------------------------------------------
	/*!
	  * @brief	広告ポイント獲得ウィンドウを開く
	  */
	//---------------------------------------------------
	public void OpenGetAdPointWindow( int i_point, int i_depthOffset = 1 )
	{
		var c1500 = ga.SingletonMono<TextDataManager>.instance.GetTextData( "c_1500" );
		var dlgMgr = ga.SingletonMono<DialogWindowManager>.instance;
		var openData = new List<DialogWindow.TextData>();
		DialogWindow.TextData textData = null;
		textData = new DialogWindow.TextData();
		textData.ObjName = "Txt";
		textData.Text = string.Format( c1500.m_text, i_point );
		openData.Add( textData );
		// Text c_1500 is formatted with i_point as {0}; the window sits i_depthOffset above
		// PANEL_DEPTH_DIALOG_WINDOW, and the returned object is kept for IsOpen and
		// CloseGetAdPointWindow.
		m_getAdPointWindowObj = dlgMgr.OpenEx( DialogWindowManager.eType.S_OK, openData, AppDefine.PANEL_DEPTH_DIALOG_WINDOW + i_depthOffset, "se_002B", "se_003" );
	}

	//---------------------------------------------------
	/*!
	  * @brief	広告ポイント獲得ウィンドウを開いているか
	  */
	//---------------------------------------------------
	public bool IsOpen()
	{
		// 開いているウィンドウを探す
		var dlgWindow = m_getAdPointWindowObj.GetComponentInChildren<DialogWindow>();
		// ボタンがOKを押されたら閉じる判定にする
		if( dlgWindow.GetClickButtonName().Equals( "ButtonC" ) || dlgWindow.GetClickButtonName().Equals( "ButtonX" ) ){
			// Needs OpenGetAdPointWindow first; the window counts as open until ButtonC or ButtonX
			// is the clicked button name.
			return false;
		}else{
			return true;
		}
	}

	//---------------------------------------------------
	/*!
	  * @brief	広告ポイント獲得ウィンドウを閉じる
	  */
	//---------------------------------------------------
	public void CloseGetAdPointWindow()
	{
		// Destroy takes effect at the end of the frame, and the field still holds the reference
		// afterwards.
		UnityEngine.Object.Destroy( m_getAdPointWindowObj );
	}

	/// <summary>
	/// Set to true here and not reassigned in this class, so the offline branches run only if that
	/// changes.
	/// </summary>
	private bool m_bUseTapjoy	= true;
	
	private bool m_bUpdate = false;							// 更新中フラグ
	
	/// <summary>
	/// Shared by all requests, so a new request overwrites the Param and Success of one still
	/// pending.
	/// </summary>
	private TapjoyParam m_param = new TapjoyParam();		// パラメータ
	
	private Request m_nextRequest							// 次のリクエスト
		= null;
	
	/// <summary>
	/// Total fetched by SuccessUpdatePoint, held until SuccessUpdateSpendPoint credits it.
	/// </summary>
	private int m_updatePoint		= 0;					// 更新ポイント
	
	private GameObject m_getAdPointWindowObj = null;		// 広告ポイント獲得ウィンドウ

	/// <summary>
	/// Written only by the offline spend and award paths.
	/// </summary>
	private int m_localTotalPoint	= 0;    // ローカルポイント
}
