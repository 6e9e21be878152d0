/*
 * Drives the serial-code entry dialog as a small state machine on top of InputEntryBase. Either
 * start method loads the title and detail texts, gives the dialog its starting input string, opens
 * the input window and may reset the touch checker; the owner then calls UpdateMain each frame. In
 * MENU_SELECT it polls the DialogWindowManager for a clicked button and either ends, ends as a
 * close, or hands the text to the keyboard and moves to ENTRY, where UpdateInputEntry takes over.
 * The owner reads IsEnd and IsClose for the outcome and calls CloseDialogWindow to dismiss the
 * dialog.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SerialCodeEntry : InputEntryBase
{
	// m_state values; InputEntryBase reads 1 as "keyboard open".
	private static class STATE
	{
		public const int MENU_SELECT	= 0;
		public const int ENTRY			= 1;
		public const int END			= 2;
	}

	/// <summary>
	/// Set only by the CLOSE button or an IsInValidClick report; the C button ends the entry with
	/// this still false, so IsClose tells those two kinds of exit apart.
	/// </summary>
	private bool m_bClose = false;

	//-------------------------------------------------------------------------
	// アクセス
	//-------------------------------------------------------------------------
	public bool IsClose{get{return(m_bClose);}}
	
	//-------------------------------------------------------------------------
	/*
	 *	コンストラクタ
	 */
	//-------------------------------------------------------------------------
	public SerialCodeEntry()
	{
	}

	//-------------------------------------------------------------------------
	/*
	 *	入力フォーム開始
	 *	引数：	i_output:初期で入力する文字列
	 */
	//-------------------------------------------------------------------------
	public void StartEntrySerialCode( string i_inputOuput = "" )
	{
		// 初期化
		m_inputOuput = i_inputOuput;
		m_state = STATE.MENU_SELECT;
		IsEnd = false;
		m_bClose = false;
		// Both start methods cap input at AppDefine.SERIAL_CODE_LENGTH and use the
		// M_SERIAL_CODE_ENTRY window type; they differ only in the starting text and in how
		// m_bUseTouchChecker is chosen.
		m_outputMaxLength = AppDefine.SERIAL_CODE_LENGTH;
		m_windowType = DialogWindowManager.eType.M_SERIAL_CODE_ENTRY;
			
		var textDataMgr = ga.SingletonMono<TextDataManager>.instance;
		m_titTxt = textDataMgr.GetTextData( "h_0030" ).m_text;
		m_detailTxt = textDataMgr.GetTextData( "h_0031" ).m_text;
		
		var dlgMgr = ga.SingletonMono<DialogWindowManager>.instance;
		dlgMgr.SetEntryInputString( m_inputOuput );
		OpenInputEntryWindow();

		// This entry point always enables the touch checker and resets its state, whereas
		// StartEntry takes the flag from its caller.
		m_bUseTouchChecker = true;
		if( m_bUseTouchChecker ){
			ga.SingletonMono<UiTouchChecker>.instance.ResetState();
		}
	}

	//-------------------------------------------------------------------------
	/*
	 *	入力フォーム開始
	 */
	//-------------------------------------------------------------------------
	override public void StartEntry( bool i_bManual = false, bool i_bUseTouchChker = false )
	{
		// 初期化
		m_inputOuput = string.Empty;
		m_state = STATE.MENU_SELECT;
		IsEnd = false;
		m_bClose = false;
		m_outputMaxLength = AppDefine.SERIAL_CODE_LENGTH;
		m_windowType = DialogWindowManager.eType.M_SERIAL_CODE_ENTRY;
			
		var textDataMgr = ga.SingletonMono<TextDataManager>.instance;
		m_titTxt = textDataMgr.GetTextData( "h_0030" ).m_text;
		m_detailTxt = textDataMgr.GetTextData( "h_0031" ).m_text;
		
		var dlgMgr = ga.SingletonMono<DialogWindowManager>.instance;
		dlgMgr.SetEntryInputString( m_inputOuput );
		OpenInputEntryWindow();

		// Unlike StartEntrySerialCode, the field always starts empty here and the touch checker is
		// used only when the caller asks for it.
		m_bUseTouchChecker = i_bUseTouchChker;
		if( m_bUseTouchChecker ){
			ga.SingletonMono<UiTouchChecker>.instance.ResetState();
		}
	}

	/// <summary>
	/// Only MENU_SELECT and ENTRY do work; in END the call returns at once, leaving IsEnd for the
	/// owner to poll.
	/// </summary>
	override public void UpdateMain()
	{
		switch( m_state ){
		case STATE.MENU_SELECT:
			UpdateMenuSelect();
			break;
		case STATE.ENTRY:
			UpdateInputEntry();
			break;
		}
	}

	private void UpdateMenuSelect()
	{
		// The touch-checker test comes first, so when it reports IsInValidClick the dialog's
		// clicked button is not read that frame, and the result is the same as pressing CLOSE.
		if( m_bUseTouchChecker && ga.SingletonMono<UiTouchChecker>.instance.IsInValidClick() ){
			ga.SingletonMono<DialogWindowManager>.instance.SetValidReactionButton( false );
			IsEnd = true;
			m_bClose = true;
			m_state = STATE.END;
		}else{
			var dlgMgr = ga.SingletonMono<DialogWindowManager>.instance;
			var clickButtonId = dlgMgr.GetClickButton();
			// C ends the entry without setting m_bClose.
			if( clickButtonId == DialogWindowManager.eButton.C ){
				ga.SingletonMono<DialogWindowManager>.instance.SetValidReactionButton( false );
					
				IsEnd = true;
				m_state = STATE.END;
			}else if( clickButtonId == DialogWindowManager.eButton.OPEN_KEYBOARD ){
				// The keyboard receives the current text, the dialog's button state is reset and
				// its reaction disabled, and control passes to ENTRY.
				var keyboardMgr = ga.SingletonMono<KeyboardManager>.instance;
				keyboardMgr.InputType = KeyboardManager.eInputType.DEFAULT;
				keyboardMgr.InputString( m_inputOuput );
				ga.SingletonMono<DialogWindowManager>.instance.ResetStateButton();	
				ga.SingletonMono<DialogWindowManager>.instance.SetValidReactionButton( false );
				m_state = STATE.ENTRY;
			}else if( clickButtonId == DialogWindowManager.eButton.CLOSE ){
				ga.SingletonMono<DialogWindowManager>.instance.SetValidReactionButton( false );
				IsEnd = true;
				m_bClose = true;
				m_state = STATE.END;
			}
		}
	}

	//-------------------------------------------------------------------------
	// ダイアログを閉じる
	//-------------------------------------------------------------------------
	public void CloseDialogWindow()
	{
		ga.SingletonMono<DialogWindowManager>.instance.Close();
	}
}
