/*
 * Runs a continue prompt as a per-frame state machine. ContinueStart stores UpdateSetup in
 * m_updateState, and each Update call runs the current state, which opens a dialog, polls it and
 * then replaces itself with the next state. CLOSE or NO ends the flow, and YES with enough virtual
 * money moves to a step that subtracts the cost and then ends. ITEM_LIST hands over to the item
 * menu until it closes, and a shortfall shows a not-enough window that either reopens the prompt
 * or opens the shop and returns afterwards. Setup must run before ITEM_LIST is chosen, because it
 * creates the item menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//ダンジョン・コンティニュ管理
public class DungeonContinue {

	/// <summary>
	/// Each state is a parameterless method, and replacing m_updateState advances the flow by one
	/// step per Update call.
	/// </summary>
	private delegate void UpdateState();
	
	private bool		m_isContinue = false;
	/// <summary>
	/// Set only on a paid continue, and UpdateEnd leaves it alone, so callers can read the outcome
	/// after the flow closes until they call ContinueEnd.
	/// </summary>
	private bool		m_isContinueExec = false;
	
	private UpdateState	m_updateState = null;

	DungeonMenuItemForContinue	m_itemMenu = null;

	//関数//////////////////////////////////////////
	
	public void Setup( GameObject i_rootObj)
	{
		if( m_itemMenu == null){
			m_itemMenu = new DungeonMenuItemForContinue();
		}
		m_itemMenu.Setup( i_rootObj.transform.FindChild("panel/Continue").gameObject);
	}

	public void Update()
	{
		//常駐一撃
		if( m_updateState == null){return;}
		
		m_updateState();
	}
	
	
	//演出開始
	public void ContinueStart()
	{
		// The dialog is not opened here; the next Update call runs UpdateSetup.
		m_updateState = UpdateSetup;
		m_isContinue = true;
	}
	//演出終了
	public void ContinueEnd()
	{
		m_isContinueExec = false;
	}

	//中にいるか
	public bool IsContinue()
	{
		return m_isContinue;
	}
	
	//コンティニュー実行か
	public bool IsContinueExec()
	{
		return m_isContinueExec;
	}

	void OpenWindowContinue(){
		List< DialogWindow.TextData> textDataList = new List< DialogWindow.TextData >();
		DialogWindow.TextData textData;

		textData = new DialogWindow.TextData();
		textData.ObjName	= "ContinueTxt";
		//テキストデータマネージャーからテキスト取ってくる
		TextDataManager textDataManager	= ga.SingletonMono<TextDataManager> .instance;
		// The body is the base message, a blank line, then the cost message with its {0} filled in
		// by GetContinueCost.
		textData.Text		= textDataManager.GetTextData("d_0600").m_text + "\n\n";
		//メッセージパラメータがある場合
		textData.Text += String.Format( textDataManager.GetTextData("d_0601").m_text, GetContinueCost());

		textDataList.Add( textData);

		DialogWindowUtil.OpenWindow( DialogWindowManager.eType.M_CONTINUE, textDataList, 0, "se_002B", "se_003");
	}
	//セットアップ
	void UpdateSetup()
	{
		//警告表示
		OpenWindowContinue();
		
		// The not-enough, shop and item-list states call UpdateSetup again, so each return reopens
		// the prompt.
		m_updateState = UpdateContinueConfirm;
	}

	//コンティニュー確認中
	void UpdateContinueConfirm()
	{
		DialogWindowManager.eButton		clickButton = DialogWindowUtil.ClickWindow();
		// INVALID means no button was pressed this frame, so the state stays and polls again on
		// the next Update.
		if( clickButton == DialogWindowManager.eButton.INVALID){return;}


		if( clickButton == DialogWindowManager.eButton.CLOSE || 
		    clickButton ==  DialogWindowManager.eButton.NO){
			//中止
			m_updateState = UpdateEnd;
		}else if(clickButton== DialogWindowManager.eButton.YES ){

			Debug.Log("clickId:" + clickButton);
			//使用チェック
			if( VirtualMoneyUtil.IsEnough( GetContinueCost())){
				//購入待ち
				m_updateState = UpdateWaitPurchase;
				
				m_isContinueExec = true;
			}else{
				VirtualMoneyUtil.OpenNotEnoughWindow( true);
				m_updateState = UpdateNotEnoughVirtualMoneyConfirm;
			}
		}else if( clickButton == DialogWindowManager.eButton.ITEM_LIST)
		{
			//復活アイテム表示
			DialogWindowUtil.CloseWindow();
			m_itemMenu.Open();

			m_updateState = UpdateItemListConfirm;
		}
	}
	
	//仮想通貨が足りない 確認中
	void UpdateNotEnoughVirtualMoneyConfirm()
	{
		DialogWindowManager.eButton		clickButton = DialogWindowUtil.ClickWindow();
		if( clickButton == DialogWindowManager.eButton.INVALID){return;}
		
		// Any button other than CLOSE or NO opens the shop.
		if( clickButton ==  DialogWindowManager.eButton.CLOSE || 
		    clickButton == DialogWindowManager.eButton.NO){
			//中止
			//セットアップへ
			UpdateSetup();
		}else{
			//ショップを開く
			SetupVirtualMoney();
		}
		
	}
	
	//購入待ち
	void UpdateWaitPurchase()
	{
		//通貨を使用する
		VirtualMoneyUtil.Sub( GetContinueCost());

		SoundUtil.RequestSe("se_045",false);	//ボタン押下音

		//終わり
		m_updateState = UpdateEnd;
	}
	
	//終了
	void UpdateEnd()
	{
		DialogWindowUtil.CloseWindow();
		//警告呼び出しメソッド読んだ後に変える
		m_isContinue = false;
		m_updateState = null;
	}
	
	//継続コストの取得
	int GetContinueCost()
	{
		// Read on each call, and used for the displayed text, the balance check and the
		// subtraction.
		return ga.SingletonMono<PurchaseCostDataManager>.instance.GetData("d_0000").m_cost;
	}
	
	//ショップ購入後用無効リアクションボタンのセットアップ
	void SetupInvalidReactionButton()
	{
	}
	//ショップ購入後用有効リアクションボタンのセットアップ
	void SetupValidReactionButton()
	{
	}
	
	//仮想通貨のセットアップ
	void SetupVirtualMoney()
	{
		DialogWindowUtil.CloseWindow();
		
		//ショップ購入後用処理
		VirtualMoneyShopController	virtualMoneyShopControll	= ga.SingletonMono<VirtualMoneyShopController>.instance;
		virtualMoneyShopControll.SetupValidButton	= SetupValidReactionButton;
		virtualMoneyShopControll.SetupInvalidButton	= SetupInvalidReactionButton;
		virtualMoneyShopControll.Open( "UiDungeon", VirtualMoneyShopController.eType.DUNGEON);
		
		m_updateState = UpdateVirtualMoney;
	}
	
	//仮想通貨中
	void UpdateVirtualMoney()
	{
		VirtualMoneyShopController	virtualMoneyShopControll	= ga.SingletonMono<VirtualMoneyShopController>.instance;
		
		// While the shop reports IsUpdate, this state waits; afterwards the prompt reopens and the
		// balance is checked again on YES.
		if( virtualMoneyShopControll.IsUpdate)return;
		
		UpdateSetup();								
	}
	//アイテムメニュー表示中
	void UpdateItemListConfirm()
	{
		// The item menu is updated only from this state, and its close is checked right after the
		// update.
		m_itemMenu.Update();
		if( m_itemMenu.IsClose()){
			//もどる
			UpdateSetup();
		}
		
	}

}
