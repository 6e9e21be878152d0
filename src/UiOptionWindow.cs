/*
 * Builds and refreshes the option window under a given root path. Setup collects six buttons in
 * eButton order, so m_button[i] belongs to eButton i. It also gives the four toggle buttons a
 * ButtonData holding their TextOn and TextOff children. Open shows the root and calls
 * SetOptionData, which sets each toggle's sprites from its flag and wires its press and drag
 * events to its ButtonData.
 */
using System.Collections.Generic;
using UnityEngine;
using ga;

/// <summary>
/// オプションウィンドウ
/// </summary>
public class UiOptionWindow
{
	/// <summary>
	/// These values index both m_button and m_buttonData, and SystemMain.UpdateOption compares them
	/// with click ids, so they must follow the FindChild order in Setup.
	/// </summary>
	public enum eButton
	{
		CLOSE = 0,
		OK ,
		FLICK_REVERSE ,
		BGM ,
		SE ,
		STORY_READ ,
		NUM
	};

	/// <summary>
	/// Indexes TextObj: ON selects TextOn and OFF selects TextOff. NUM equals the array's length of
	/// two.
	/// </summary>
	public enum eButtonState
	{
		ON ,
		OFF ,
		NUM
	};

	public class ButtonData
	{
		private GameObject		m_buttonObj;
		private GameObject[]	m_textObj = new GameObject[2];
		private bool			m_bEnable	= true;

		public GameObject ButtonObj
		{
			set{ m_buttonObj = value; }
		}

		public GameObject[] TextObj
		{
			get{ return m_textObj; }
			set{ m_textObj = value; }
		}

		public void SetEnable( bool i_bEnable )
		{
			m_bEnable   = i_bEnable;
			m_textObj[0].SetActive( m_bEnable );
			m_textObj[1].SetActive( !m_bEnable );
		}

		/// <summary>
		/// Pressing shows the text for the opposite state as a preview. Releasing leaves the texts
		/// for the next SetEnable to set.
		/// </summary>
		public void OnPressEvent( bool i_bDown )
		{
			if ( i_bDown ){
				TextObj[0].SetActive( !m_bEnable );
				TextObj[1].SetActive( m_bEnable );
			}else{
			}
		}

		/// <summary>
		/// Dragging off restores the texts for the current state; dragging back over this same
		/// button shows the preview again.
		/// </summary>
		public void OnDragOutEvent()
		{
			TextObj[0].SetActive( m_bEnable );
			TextObj[1].SetActive( !m_bEnable );
		}

		public void OnDragOverEvent( GameObject i_dragedObject )
		{
			if ( !m_buttonObj.Equals( i_dragedObject ) ){
				return;
			}

			TextObj[0].SetActive( !m_bEnable );
			TextObj[1].SetActive( m_bEnable );
		}
	}

	//==========================================
	// メンバ変数
	//==========================================
	private GameObject				m_root;
	private List<GameObject>		m_button	= new List<GameObject>();	// ボタンまとめ
	/// <summary>
	/// The entries for CLOSE and OK stay null, so SetOptionData(int, bool) accepts only the four
	/// toggle indices.
	/// </summary>
	private ButtonData[]			m_buttonData= new ButtonData[ (int)eButton.NUM ];

	/// <summary>
	/// Setup this instance.
	/// </summary>
	public void Setup( string i_name = "UiHome/System/PanelWindow/WinMiddle")
	{
		m_root   		= GameObject.Find( i_name );

		var rootTrs = m_root.transform;
		m_button.Add( rootTrs.FindChild( "ButtonX" ).gameObject );
		m_button.Add( rootTrs.FindChild( "ButtonC" ).gameObject );
		m_button.Add( rootTrs.FindChild( "Flick/ButtonFlick" ).gameObject );
		m_button.Add( rootTrs.FindChild( "Sound/ButtonBgm" ).gameObject );
		m_button.Add( rootTrs.FindChild( "Sound/ButtonSe" ).gameObject );
		m_button.Add( rootTrs.FindChild( "Story/ButtonRead" ).gameObject );

		for ( int i=0 ; i<(int)eButton.NUM ; i++ ){
			if ( i == (int)eButton.CLOSE 
			  || i == (int)eButton.OK )
			{
				continue;
			}

			m_buttonData[i] = new ButtonData();
			m_buttonData[i].TextObj[ (int)eButtonState.ON ]  = m_button[i].transform.FindChild( "TextOn" ).gameObject;
			m_buttonData[i].TextObj[ (int)eButtonState.OFF ] = m_button[i].transform.FindChild( "TextOff" ).gameObject;
			m_buttonData[i].ButtonObj                        = m_button[i];
		}
	}

	public void Open( OptionData i_option )
	{
		m_root.SetActive( true );
		SetOptionData( i_option );
	}
	
	public void Close()
	{
		m_root.SetActive( false );
	}

	/// <summary>
	/// オプションのステータスを設定
	/// </summary>
	/// <param name="i_option">I option.</param>
	public void SetOptionData( OptionData i_option )
	{
		SetOptionData( (int)eButton.FLICK_REVERSE , i_option.EnablePerspectiveCamera );
		SetOptionData( (int)eButton.BGM , i_option.EnableBGM );
		SetOptionData( (int)eButton.SE , i_option.EnableSE );
		SetOptionData( (int)eButton.STORY_READ , i_option.EnableStoryRead );
	}

	/// <summary>
	/// オプションのステータスを設定
	/// </summary>
	/// <param name="i_index">I index.</param>
	/// <param name="i_enable">If set to <c>true</c> i_enable.</param>
	public void SetOptionData( int i_index , bool i_enable )
	{
		var	button = m_button[ i_index ].GetComponent< UIButton >();
			// The pressed sprite is the opposite of the normal one, matching the text preview in
			// ButtonData.OnPressEvent. An enabled toggle shows btn_switch_on, and btn_switch_off
			// while held.
			button.normalSprite  	= i_enable ? "btn_switch_on" : "btn_switch_off";
			button.hoverSprite 		= i_enable ? "btn_switch_on" : "btn_switch_off";
			button.pressedSprite 	= i_enable ? "btn_switch_off" : "btn_switch_on";

		var	buttonData = m_buttonData[ i_index ];
			buttonData.SetEnable( i_enable );
		// These are plain assignments, so each call replaces the previous handlers rather than
		// adding to them.
		button.GetComponent<CommonButton>().OnPressEvent    = buttonData.OnPressEvent;
		button.GetComponent<CommonButton>().OnDragOutEvent  = buttonData.OnDragOutEvent;
		button.GetComponent<CommonButton>().OnDragOverEvent = buttonData.OnDragOverEvent;
	}

	public List<GameObject> ButtonList
	{
		get{ return m_button; }
	}
}
