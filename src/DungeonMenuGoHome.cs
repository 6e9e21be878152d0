/*
 * Runs the go-home sub-menu as a state machine held in one delegate. Open shows a choice list, and
 * a paid or free choice opens a yes/no dialog. A confirmed choice sets its executed flag and, one
 * update later, closes the list. A paid confirmation without enough virtual money goes through a
 * not-enough dialog and, optionally, the virtual money shop, then returns to the paid
 * confirmation. DungeonMenu polls IsClose and the two executed flags after each Update.
 */
using UnityEngine;

/// <summary>
/// 帰還メニュー
/// </summary>
public class DungeonMenuGoHome : UiDungeonMenuBase
{

	// Static変数
	private static readonly int GO_HOME_TYPE_PURCHASE
		= 0;
	/// <summary>
	/// The free choice is id 1, right after the paid id 0. UpdateGoHomeSelect treats any other
	/// valid id as close.
	/// </summary>
	private static readonly int GO_HOME_TYPE_FREE
		= GO_HOME_TYPE_PURCHASE + 1;

	// ステート
	private delegate void UpdateState();

	//-------------------
	// ローカル変数
	//-------------------
	private UiDungeonMenuGoHome m_ui;
	/// <summary>
	/// Set by Open and cleared by Setup and UpdateClose; IsClose returns its inverse.
	/// </summary>
	private bool m_bOpen;

	// 購入帰還、または無料帰還が実行されたか
	private bool m_bGoHomePurchaseExec;
	/// <summary>
	/// Setup and Open clear both executed flags, so they describe only the latest opening.
	/// </summary>
	private bool m_bGoHomeFreeExec;

	// ステート
	UpdateState m_updateState;




	/// <summary>
	/// セットアップ
	/// </summary>
	public void Setup( GameObject i_rootObj )
	{
		//-------------------
		// ローカル変数初期化
		//-------------------
		m_bOpen = false;

		m_bGoHomePurchaseExec = false;
		m_bGoHomeFreeExec = false;

		//-------------------
		// クラス初期化
		//-------------------
		if( m_ui == null )
		{
			m_ui = new UiDungeonMenuGoHome();
		}
		m_ui.Setup( i_rootObj );
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update()
	{
		// The delegate stays null until the first Open, so Update does nothing before then. After
		// closing, it stays on UpdateClose until the next Open replaces it.
		if( m_updateState == null )
		{
			return;
		}

		m_updateState();
	}

	/// <summary>
	/// @brief 帰還メニューを開く
	/// </summary>
	public void Open()
	{
		m_bOpen = true;

		m_bGoHomePurchaseExec = false;
		m_bGoHomeFreeExec = false;

		m_ui.OpenMenuList();
		m_updateState = UpdateGoHomeSelect;
	}

	/// <summary>
	/// 更新 帰還選択
	/// </summary>
	void UpdateGoHomeSelect()
	{
		int btnId = m_ui.GetClickId();

		// INVALID_BUTTON_ID means nothing was clicked this frame.
		if( btnId == HomeDefine.INVALID_BUTTON_ID )
		{
			return;
		}

		// Every branch resets the list's buttons before leaving this state, so the same click is
		// not read again.
		if( btnId == GO_HOME_TYPE_PURCHASE )
		{
			m_ui.ResetButton();

			//	購入帰還確認オープン
			OpenGoHomePurchase();
		}
		else if( btnId == GO_HOME_TYPE_FREE )
		{
			m_ui.ResetButton();

			//	無料帰還確認オープン
			OpenGoHomeFree();
		}
		else
		{
			m_ui.ResetButton();

			//	メニューをクローズ
			m_updateState = UpdateClose;
		}
	}

	/// <summary>
	/// 購入帰還確認状態へ遷移
	/// </summary>
	public void OpenGoHomePurchase()
	{
		// The choice list is hidden while the dialog is shown, and the cost shown is read fresh on
		// each call.
		m_ui.SetVisibleUi( false );
		m_ui.OpenWindowTextForPurchase( GetExitCost() );
		m_updateState = UpdatePurchaseConfirm;
	}

	/// <summary>
	/// 無料帰還確認状態へ遷移
	/// </summary>
	public void OpenGoHomeFree()
	{
		m_ui.SetVisibleUi( false );
		m_ui.OpenWindowTextForFree();
		m_updateState = UpdateFreeConfirm;
	}

	/// <summary>
	/// 帰還終了処理
	/// </summary>
	public void End()
	{
	}




	/// <summary>
	/// メニュークローズ判定
	/// </summary>
	/// <returns>判定結果</returns>
	public bool IsClose()
	{
		bool ret = false;

		ret = !m_bOpen;

		return ret;
	}

	/// <summary>
	/// 購入帰還確定判定
	/// </summary>
	/// <returns>判定結果</returns>
	public bool IsGoHomePurchaseExec()
	{
		return m_bGoHomePurchaseExec;
	}

	/// <summary>
	/// 無料帰還確定判定
	/// </summary>
	/// <returns>判定結果</returns>
	public bool IsGoHomeFreeExec()
	{
		return m_bGoHomeFreeExec;
	}

	/// <summary>
	/// 更新 （購入帰還判定ポップアップ）
	/// </summary>
	void UpdatePurchaseConfirm()
	{
		DialogWindowManager.eButton btn = DialogWindowUtil.ClickWindow();

		// INVALID means no dialog button was pressed this frame. CLOSE and NO both return to the
		// choice list.
		if( btn == DialogWindowManager.eButton.INVALID )
		{
			// 反応なし
			return;
		}

		// 選択肢リストに戻る
		if( btn == DialogWindowManager.eButton.CLOSE ||
			btn == DialogWindowManager.eButton.NO )
		{
			m_updateState = UpdateGoHomeSelect;

			m_ui.SetVisibleUi( true );
			m_ui.CloseWindowText();
		}
		// はい押した場合は精算
		else if( VirtualMoneyUtil.IsEnough( GetExitCost() ) )
		{
			// The executed flag is set at confirmation, but the money is taken on the next Update
			// in UpdateWaitPurchase, using the same cost that was checked here.
			m_updateState = UpdateWaitPurchase;
			m_bGoHomePurchaseExec = true;
		}
		// お金無い場合はお金不足ウィンドウ開く
		else
		{
			VirtualMoneyUtil.OpenNotEnoughWindow( true );
			m_updateState = UpdateNotEnoughVirtualMoneyConfirm;
		}
	}

	/// <summary>
	/// 更新 （お金不足確認ポップアップ）
	/// </summary>
	void UpdateNotEnoughVirtualMoneyConfirm()
	{
		DialogWindowManager.eButton btn = DialogWindowUtil.ClickWindow();

		if( btn == DialogWindowManager.eButton.INVALID )
		{
			// 反応なし
			return;
		}

		// はいいいえの画面へ戻る
		if( btn == DialogWindowManager.eButton.CLOSE ||
			btn == DialogWindowManager.eButton.NO )
		{
			// Declining the shop reopens the paid confirmation rather than the choice list.
			OpenGoHomePurchase();
		}
		else
		{
			SetupVirtualMoney();
		}
	}

	/// <summary>
	/// 更新 （無料帰還判定ポップアップ）
	/// </summary>
	void UpdateFreeConfirm()
	{
		DialogWindowManager.eButton btn = DialogWindowUtil.ClickWindow();

		if( btn == DialogWindowManager.eButton.INVALID )
		{
			// 反応なし
			return;
		}

		// 選択肢リストに戻る
		if( btn == DialogWindowManager.eButton.CLOSE ||
			btn == DialogWindowManager.eButton.NO )
		{
			m_updateState = UpdateGoHomeSelect;

			m_ui.SetVisibleUi( true );
			m_ui.CloseWindowText();
		}
		else
		{
			m_updateState = UpdateWaitFree;
			m_bGoHomeFreeExec = true;
		}
	}

	/// <summary>
	/// 購入帰還状態へ移行する
	/// </summary>
	void UpdateWaitPurchase()
	{
		// This state subtracts the cost once and moves straight to UpdateClose, so each
		// confirmation charges one time.
		VirtualMoneyUtil.Sub( GetExitCost() );
		m_updateState = UpdateClose;
	}

	/// <summary>
	/// 無料帰還状態へ移行する
	/// </summary>
	void UpdateWaitFree()
	{
		m_updateState = UpdateClose;
	}

	/// <summary>
	/// 更新 メニュークローズ
	/// </summary>
	void UpdateClose()
	{
		// Closing the list and clearing m_bOpen is the signal DungeonMenu waits for.
		m_ui.CloseMenuList();

		m_bOpen = false;
	}




	/// <summary>
	/// 帰還に必要なセージュ金を取得
	/// </summary>
	/// <returns>退出に必要なセージュ金</returns>
	int GetExitCost()
	{
		// The cost comes from the purchase cost table entry keyed "d_0001".
		return ga.SingletonMono<PurchaseCostDataManager>.instance.GetData( "d_0001" ).m_cost;
	}

	/// <summary>
	/// ボタン反応設定（生成ボタンに渡す用）
	/// </summary>
	void SetupInvalidReactionButton()
	{
	}

	/// <summary>
	/// ボタン反応設定（生成ボタンに渡す用）
	/// </summary>
	void SetupValidReactionButton()
	{
	}

	void SetupVirtualMoney()
	{
		DialogWindowUtil.CloseWindow();

		VirtualMoneyShopController instance = ga.SingletonMono<VirtualMoneyShopController>.instance;
		// The shop receives these empty methods as its button reaction callbacks.
		instance.SetupValidButton   = SetupValidReactionButton;
		instance.SetupInvalidButton = SetupInvalidReactionButton;

		instance.Open( "UiDungeon", VirtualMoneyShopController.eType.DUNGEON );
		
		m_updateState = UpdateVirtualMoney;
	}

	void UpdateVirtualMoney()
	{
		VirtualMoneyShopController instance = ga.SingletonMono<VirtualMoneyShopController>.instance;

		// Waits while the shop reports IsUpdate. Once it stops, the paid confirmation reopens, so
		// the balance is checked again.
		if( instance.IsUpdate )
		{
			return;
		}

		// 再確認に戻す
		OpenGoHomePurchase();
	}
}
