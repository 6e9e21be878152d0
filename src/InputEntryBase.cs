/*
 * Base for text entry dialogs. OpenInputEntryWindow shows a dialog with a title and detail text,
 * and the touch keyboard is driven through KeyboardManager. m_state 1 marks the keyboard as in
 * use. UpdateInputEntry, called repeatedly by subclasses, trims the text to m_outputMaxLength
 * while typing. Once input ends it strips bracket tags, keeps a non-empty result, shows it in the
 * dialog, re-enables the buttons and sets m_state to 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// 文字入力ウィンドウのベースクラス
/// </summary>
public class InputEntryBase
{	
	protected int m_state;
	protected int m_outputMaxLength;

	protected string m_inputOuput = string.Empty;
	/// <summary>
	/// Text saved by KeepKeyboard so RestoreKeyboard can reopen the keyboard with it.
	/// </summary>
	protected string m_resotreOutput = string.Empty;

	protected bool m_bUseTouchChecker;

	protected DialogWindowManager.eType m_windowType = DialogWindowManager.eType.M_NAME_ENTRY;

	protected string m_titTxt = string.Empty;
	protected string m_detailTxt = string.Empty;

	public string InputOutput { 
		get { return m_inputOuput; }
	}

	private const RegexOptions OPTIONS = RegexOptions.IgnoreCase;

	private bool m_bEnd; //trueの場合、終了する
	
	public bool IsEnd { 
		get { return m_bEnd; }
		set { m_bEnd = value; }
	}

	/// <summary>
	/// Reopens the keyboard with the saved text. The input type is set first because reading the
	/// text with force in KeepKeyboard resets all keyboard settings.
	/// </summary>
	public void RestoreKeyboard()
	{
		if( m_state == 1 ) {
			var key = ga.SingletonMono<KeyboardManager>.instance;
			key.InputType = KeyboardManager.eInputType.DEFAULT;
			key.InputString( m_resotreOutput );
		}
	}
	
	public void KeepKeyboard()
	{
		// Forced reading takes the text even if typing is unfinished, and it also drops the
		// keyboard handle.
		if( m_state == 1 ) {
			var key = ga.SingletonMono<KeyboardManager>.instance;
			m_resotreOutput = key.OutputString( true );
		}
	}

	public virtual void StartEntry( bool i_bManual = false, bool i_bUseTouchChecker = false )
	{

	}
	
	public virtual void UpdateMain()
	{
		
	}
	
	protected void UpdateInputEntry()
	{
		var key = ga.SingletonMono<KeyboardManager>.instance;
        if( key.IsInput == true && key.IsDoneInput == false && key.IsActive == true )
        {
        	// Trims the live text on each call, so typed text never stays longer than
        	// m_outputMaxLength.
        	key.SubString( m_outputMaxLength );
        }
        else{
        	//結果を取得
			string result = key.OutputString();
			
			// OutputString returns null when the input was cancelled or not finished, so a
			// cancelled or empty entry keeps the earlier m_inputOuput.
			if( result != null && result.Length > 0 ) {
				result = RemoveBBCode( result ); //変なとこですまーん
				Debug.Log( "RemoveBBCode:" + result );
			}
			
			if( result != null && result.Length > 0 ) {
				m_inputOuput = result;
			}

			ga.SingletonMono<DialogWindowManager>.instance.SetEntryInputString( m_inputOuput );
			ga.SingletonMono<DialogWindowManager>.instance.SetValidReactionButton( true );
			ga.SingletonMono<UiTouchChecker>.instance.ResetState();

			m_state = 0;
        }
	}
	
	protected void OpenInputEntryWindow()
	{
		List<DialogWindow.TextData> list = new List<DialogWindow.TextData>();

		DialogWindow.TextData work = null;
		work = new DialogWindow.TextData();
		work.ObjName = "EntryTitTxt";
		work.Text = m_titTxt;
		list.Add( work );
		
		work = new DialogWindow.TextData();
		work.ObjName = "EntryDetailTxt";
		work.Text = m_detailTxt;
		list.Add( work );
		
		ga.SingletonMono<DialogWindowManager>.instance.Open( m_windowType, list, "se_002B", "se_003", null );
		ga.SingletonMono<DialogWindowManager>.instance.ResetStateButton();

	}

	/// <summary>
	/// Case-insensitive removal of bracket tags: b, i, u, s, sub and sup with their closing forms,
	/// url tags with any attribute up to the first closing bracket, six-hex-digit tags and [-]. For
	/// example "[a1b2c3]Bob[-]" becomes "Bob"; text between tags stays.
	/// </summary>
	public string RemoveBBCode( string i_string )
	{
		i_string = Regex.Replace( i_string, @"\[b\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[i\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[u\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[s\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[sub\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[sup\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[url=.*?\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[[0-9a-f]{6}\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[\/b\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[\/i\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[\/u\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[\/s\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[\/sub\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[\/sup\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[\/url\]", string.Empty, OPTIONS );
		i_string = Regex.Replace( i_string, @"\[\-\]", string.Empty, OPTIONS );

		return i_string;
	}
}
