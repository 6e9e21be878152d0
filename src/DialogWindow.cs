/*
 * Manages a dialog whose buttons and labels are looked up by GameObject name. The first Initialize
 * builds both maps and hides the window. Open shows the window, then uses SetupData to show the
 * listed buttons, hide the rest, set each button's sound-effect code and visible label, and write
 * texts by name. Callers poll GetClickButtonName and clear the clicks with ResetState.
 */
using System.Collections.Generic;
using UnityEngine;

public class DialogWindow : BaseMonoBehaviour
{
	public GameObject[] m_buttonObj;
	public GameObject[] m_textObj;
	public GameObject[] m_effectObj;
	
	protected bool m_initialize;

	protected Dictionary< string, CommonButton > m_button = new Dictionary<string, CommonButton>();
	protected Dictionary< string, UILabel > m_text = new Dictionary<string, UILabel>();


	public class TextData
	{
		private string m_text;
		private string m_objName;

		public string Text { get { return m_text; } set { m_text = value; } }
		public string ObjName { get { return m_objName; } set { m_objName = value; } }
	};

	public class ButtonData
	{
		private string m_objName;
		private string m_textObjName;
		private string m_seCode = string.Empty;
		
		public string ObjName { get { return m_objName; } set { m_objName = value; } }
		public string TextObjName { get { return m_textObjName; } set { m_textObjName = value; } }
		public string SeCode { get { return m_seCode; } set { m_seCode = value; } }

	};

	public class SetupData
	{	
		private List<TextData> m_textDataList = new List<TextData>();
		private List<ButtonData> m_buttonDataList = new List<ButtonData>();

		public List<TextData> TextDataList { get { return m_textDataList; } }
		public List<ButtonData> ButtonDataList { get { return m_buttonDataList; } }

		public string WebViewUrl { get; set; }
	};
	
	protected override void _Start()
	{
		Initialize();	
	}

	protected virtual void Initialize()
	{
		// Start and Open both call this. The first call ends with Close, which is why Open runs it
		// before SetActive(true); otherwise the window would be hidden again right after opening.
		if( m_initialize )
		{
			return;
		}

		m_initialize = true;

		for( int i = 0; i < m_buttonObj.Length; i++ )
		{
			// Dictionary.Add throws ArgumentException if two objects share a name.
			m_button.Add( m_buttonObj[ i ].name, m_buttonObj[ i ].GetComponent<CommonButton>() );
		}

		for( int i = 0; i < m_textObj.Length; i++ )
		{
			m_text.Add( m_textObj[ i ].name, m_textObj[ i ].GetComponent<UILabel>() );
		}

		Close();
	}

	public virtual void Open( SetupData i_data )
	{
		Initialize();

		gameObject.SetActive ( true );
		
		SetupButton( i_data );

		foreach( TextData textData in i_data.TextDataList )
		{
			// The indexer throws KeyNotFoundException for an ObjName that is not among m_textObj.
			m_text[ textData.ObjName ].text = textData.Text;
		}
	}

	public virtual void Close()
	{
		gameObject.SetActive( false );
	}


	public virtual bool IsOpen()
	{
		return gameObject.activeSelf;
	}

	public void SetupButton( SetupData i_data )
	{
		foreach( CommonButton button in m_button.Values )
		{
			ButtonData findData = null;

			foreach( ButtonData data in i_data.ButtonDataList )
			{
				// Matching is by GameObject name, and the break below means the first matching
				// ButtonData wins.
				if( button.name.Equals( data.ObjName ) )
				{
					findData = data;
					m_button[ data.ObjName ].gameObject.SetActive( true );
					CommonButton commonButton = m_button[ data.ObjName ].gameObject.GetComponent<CommonButton>();
					commonButton.SetValidReaction( true );
					commonButton.SeCode = data.SeCode;

					foreach( Transform trans in m_button[ data.ObjName ].transform )
					{
						UILabel		label = trans.GetComponent<UILabel>();
						if( label == null )
						{
							continue;
						}
						// A null TextObjName leaves the child labels as they are; otherwise only
						// the label whose name matches stays active.
						if( data.TextObjName == null )
						{
							continue;
						}
						bool		b_true = trans.name.Equals( data.TextObjName );
						trans.gameObject.SetActive( b_true );
					}
					
					break;
				}
			}
			
			// Buttons not listed in the setup data are hidden.
			if( findData == null )
			{
				button.gameObject.SetActive( false );
			}
		}
	}

	public void ResetState()
	{
		foreach( CommonButton button in m_button.Values )
		{
			button.ResetState();
		}
	}

	public string GetClickButtonName()
	{
		// Returns the first clicked button in dictionary enumeration order, or an empty string
		// when none is clicked.
		foreach( string name in m_button.Keys )
		{
			if( m_button[ name ].IsClick )
			{
				return name;
			}
		}

		return string.Empty;
	}

	public CommonButton GetButtonFromName( string i_name )
	{
		return m_button[ i_name ];
	}

	public void SetText( TextData i_textData )
	{
		m_text[ i_textData.ObjName ].text = i_textData.Text;
	}

	public void StartEffect( int i_index )
	{
		// Each effect object must carry an EffectEmitterController2D, and the index must be within
		// m_effectObj.
		m_effectObj[ i_index ].GetComponent< EffectEmitterController2D >().Play();
	}

	public void StopEffect( int i_index, bool i_bClear = true )
	{
		m_effectObj[ i_index ].GetComponent< EffectEmitterController2D >().Stop( i_bClear );
	}

}
