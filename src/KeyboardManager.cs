/*
 * Wraps Unity's TouchScreenKeyboard. InputType, MultiLine and Password apply to the next
 * InputString call, which opens the keyboard and keeps its handle. OutputString returns the text,
 * digits only for the number pad, then drops the handle and resets every setting, so each opening
 * must set its options again.
 */
using UnityEngine;

public class KeyboardManager : ga.SingletonMono<KeyboardManager>
{
	public enum eInputType {
		DEFAULT,
		ONLY_NUMBER_SIGN,
		TEN_KEY,
	}

	/// <summary>
	/// Null while no keyboard is open; IsInput reads this.
	/// </summary>
	private TouchScreenKeyboard m_Input;

	private TouchScreenKeyboardType m_InputType = TouchScreenKeyboardType.ASCIICapable;
	
	private bool m_MultiLine = false;

	private bool m_Password = false;

	public KeyboardManager.eInputType InputType {
		get {
			// Keyboard types other than the two listed read back as DEFAULT.
			switch(m_InputType) {
				case TouchScreenKeyboardType.NumbersAndPunctuation: return eInputType.ONLY_NUMBER_SIGN;
				case TouchScreenKeyboardType.NumberPad: return eInputType.TEN_KEY;
				default: return eInputType.DEFAULT;
			}
		} 
		set {
			switch(value) {
				case eInputType.ONLY_NUMBER_SIGN: m_InputType = TouchScreenKeyboardType.NumbersAndPunctuation; break;
				case eInputType.TEN_KEY: m_InputType = TouchScreenKeyboardType.NumberPad; break;
				default: m_InputType = TouchScreenKeyboardType.ASCIICapable; break;
			}
		}
	}
	
	public bool MultiLine {
		get { return m_MultiLine; }
		set { m_MultiLine = value; }
	}
	 
	public bool Password {
		get { return m_Password; }
		set { m_Password = value; } 
	}

	public bool IsInput {
		get { return m_Input != null; }
	}

	public bool IsDoneInput {
		// A cancelled keyboard never counts as done.
		get { return m_Input != null && m_Input.done && ! m_Input.wasCanceled; }
	}
	
	public bool IsActive {
		get { return m_Input != null && m_Input.active; }
	}

	public void InputString(string i_DefaultText = "")
	{
		// Autocorrection is always off; the other options come from the current settings.
		m_Input = TouchScreenKeyboard.Open( i_DefaultText, m_InputType, false, m_MultiLine, m_Password );
	}

	//数値入力時は数値のみしか返ってこない。5.0.1f1だとだめみたい
	public string OutputString( bool i_bForce = false ) 
	{
		// Without force, returns null until the user finishes without cancelling. Force reads the
		// text anyway and needs an open handle.
		if( IsDoneInput == false || ( IsDoneInput == false && IsActive == false ) ) {
			if( i_bForce == false ) {
				return null;
			}
		}
		
		string retValue = m_Input.text;
		
		if( m_InputType == TouchScreenKeyboardType.NumberPad ) {
			// Removes every non-digit, so "12-3" becomes "123".
			System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex( @"[^0-9]" ) ;
			retValue = r.Replace( retValue, string.Empty );
		}
		
		m_Input = null;
		
		m_InputType = TouchScreenKeyboardType.ASCIICapable;
		m_MultiLine = false;
		m_Password = false;

		return retValue;
	}
	
	public void SubString( int i_LimitStr = 0 )
	{
		if( m_Input == null ) {
			return;
		}

		// A limit of zero or less means no trimming.
		if( i_LimitStr <= 0 ) {
			return;
		}

		if( m_Input.text.Length > i_LimitStr ) {
			m_Input.text = m_Input.text.Substring( 0, i_LimitStr );
		}
	}
}
