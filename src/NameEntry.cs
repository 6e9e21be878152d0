/*
 * Runs the player-name dialog as a three-state machine that UpdateMain drives. StartEntry loads
 * the stored name, opens the input window and starts in menu select. Opening the keyboard moves to
 * input entry, and pressing C after a first input or an edit asks for confirmation. Only YES in
 * the confirm dialog writes the name back to UserData, while NO or CLOSE reopens the input window.
 * IsEnd tells the caller the flow has finished.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ネーム登録
/// </summary>
public class NameEntry : InputEntryBase
{
	// 状態
	private const int STATE_MENU_SELECT		= 0;
	private const int STATE_INPUT_ENTRY		= 1;
	private const int STATE_NAME_CONFIRM	= 2;

	// エントリ実行
	public override void StartEntry(bool i_bManual = false, bool i_bUseTouchChecker = false) {

		UserData userData = GameManager.instance.UserData;

		// m_inputOuput starts as the stored name. It is the text the confirm message shows and the
		// value that YES saves.
		m_inputOuput	= userData.Name;

		// メニュー選択状態
		m_state = STATE_MENU_SELECT;

		// 処理終了
		IsEnd = false;
		// 編集したかどうか
		m_bEdit = false;

		// マニュアルで確認ウィンドウ入れるか
		m_bManualConfirmWindow = i_bManual;

	// 制限
		m_outputMaxLength = AppDefine.PLAYER_NAME_LENGTH;

	// 表示
		// テキストデータ取得
		TextDataManager textDataMgr = TextDataManager.instance;
	
		// 選択ウィンドウ
		m_titTxt 	= AppStringDefine.TEXT_NAME_ENTRY_TITLE;

		// ダイアログメッセージ初回か、編集か
		if( m_bFirstInput ){
			m_detailTxt = AppStringDefine.TEXT_NAME_ENTRY_EXP_FIRST;
		}else{
			m_detailTxt = AppStringDefine.TEXT_NAME_ENTRY_EXP;
		}
		// keyboard用子ウィンドウにも設定
		DialogWindowManager.instance.SetEntryInputString( m_inputOuput );

		// 表示
		OpenInputEntryWindow();

		m_bUseTouchChecker = i_bUseTouchChecker;

		// 常時タッチを有効にするかどうかの設定
		if( m_bUseTouchChecker )
		{
			UiTouchChecker.instance.ResetState();
		}
	}

	public bool IsFirstInput{
		set{ m_bFirstInput = value; }
	}

	public bool IsEdit{
		set{ m_bEdit = value; }
	}

	// 初回登録の場合か
	private bool m_bFirstInput = true;

	// 編集したかどうか
	private bool m_bEdit = false;

	// マニュアルで確認ウィンドウ入れるか
	private bool m_bManualConfirmWindow = false;

	// =====================================================================
	// update処理
	public override void UpdateMain(){
		switch( m_state ){
		case STATE_MENU_SELECT:
			UpdateMenuSelect();
			break;
		case STATE_INPUT_ENTRY:
			UpdateInputEntry();
			break;
		case STATE_NAME_CONFIRM:
			UpdateNameConfirm();
			break;
		}
	}

	// scene上で入力
	private void UpdateMenuSelect(){
		DialogWindowManager dialogWindowManager = DialogWindowManager.instance;

		// 反応の無いタッチは戻る
		if( m_bUseTouchChecker && UiTouchChecker.instance.IsInValidClick() )
		{
			// ウィンドウ終了
			CloseDialogWindow();
			
			// 終了
			IsEnd = true;
			return;
		}

		// 選択しているボタン
		DialogWindowManager.eButton buttonType = dialogWindowManager.GetClickButton();

		// 入力でOK
		if( buttonType == DialogWindowManager.eButton.C ){

			//	編集した場合？
			if( m_bFirstInput || m_bEdit ){
				// 名前確認

				List<DialogWindow.TextData> textData = new List<DialogWindow.TextData>();
				DialogWindow.TextData t0 = null;
				
				t0 = new DialogWindow.TextData();
				t0.ObjName 	= "Txt";
				t0.Text 	= string.Format( AppStringDefine.TEXT_NAME_ENTRY_CONFIRM, m_inputOuput );	
				textData.Add(t0);
				
				dialogWindowManager.Open( DialogWindowManager.eType.S_YES_NO, textData, "se_002B", "se_003", null );
				
				// 確認
				m_state = STATE_NAME_CONFIRM;
			}else{
				// 抜ける
				IsEnd = true;
				dialogWindowManager.Close();
			}
		}else if( buttonType == DialogWindowManager.eButton.OPEN_KEYBOARD ){
			m_bEdit = true;
			// Marking the entry as edited means a later C always leads to confirmation, even if
			// the text is left as it was. The current name is handed to the keyboard, and button
			// reactions are turned off as the state moves to input entry.
			KeyboardManager keyboard = KeyboardManager.instance;
			
			// 入力引数任せるのでDEFAULTにしておく
			keyboard.InputType = KeyboardManager.eInputType.DEFAULT;
			// inputStringを取る前に呼ぶこと。入力する文字列入力
			keyboard.InputString( m_inputOuput  );
			// クリック状態をリセット
			dialogWindowManager.ResetStateButton(  );
			
			// 入力後反応しないようにボタンにする
			dialogWindowManager.SetValidReactionButton( false );
			
			// 入力中に
			m_state = STATE_INPUT_ENTRY;
		}
	}

	// 作成時に内容を確認
	private void UpdateNameConfirm(){
		DialogWindowManager dialogWindowManager = DialogWindowManager.instance;

		// 選択しているボタン
		DialogWindowManager.eButton buttonType = dialogWindowManager.GetClickButton();

		// 入力でOK
		if( buttonType == DialogWindowManager.eButton.YES ){

			// In the manual case the window stays open with its buttons turned off, leaving the
			// caller to close it. Otherwise the window closes here.
			if( m_bManualConfirmWindow )
			{
				// マニュアルで入れる時は親権者ウィンドウ開いたままにしておく
				dialogWindowManager.SetValidReactionButton( false );
			}else{
				// 抜ける
				CloseDialogWindow();
			}

			// セーブデータ更新
			UserData userData = GameManager.instance.UserData;
			userData.Name = m_inputOuput;
			
			// 抜ける
			IsEnd = true;

		}else if( buttonType == DialogWindowManager.eButton.NO || buttonType == DialogWindowManager.eButton.CLOSE ){
			
			// 再入力
			OpenInputEntryWindow();
			
			// m_bEdit is not cleared, so after returning to menu select the next C still goes to
			// confirmation.
			m_state = STATE_MENU_SELECT;
			
		}
	}

	// 子ウィンドウクローズ
	public void CloseDialogWindow(  ){

		// ウィンドウ終了
		DialogWindowManager.instance.Close();
	}

}
