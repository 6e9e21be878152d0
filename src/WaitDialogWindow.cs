/*
 * Singleton that drives one shared wait dialog in three variants (loading, connecting, download),
 * each a title and an explanation text. Initialize finds the DialogWindow child on first use,
 * closes it and builds the text pairs; Open shows the chosen pair and flags m_bEffectRequest, so
 * Update starts effect 0 on a later frame. Each Stop method stops that effect and closes the
 * window, whichever variant is showing.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaitDialogWindow : ga.SingletonMono<WaitDialogWindow>
{
	private enum eType
	{
		LOADING,
		CONNECTING,
		DOWNLOAD,

		/// <summary>
		/// NUM is the variant count; it sizes m_waitTextData and bounds the Initialize loop, so a
		/// new variant before it needs its own case there.
		/// </summary>
		NUM
	}

	private class WaitTextData
	{
		#region Property
		private DialogWindow.TextData m_title;
		public DialogWindow.TextData Title
		{
			get{ return m_title; }
			set{ m_title = value; }
		}

		private DialogWindow.TextData m_exp;
		public DialogWindow.TextData Exp
		{
			get{ return m_exp; }
			set{ m_exp = value; }
		}
		#endregion
	}

	private DialogWindow m_window;
	private bool m_bEffectRequest;
	/// <summary>
	/// The slots stay null until Initialize fills them.
	/// </summary>
	private WaitTextData[] m_waitTextData = new WaitTextData[(int)eType.NUM];

	void Start()
	{
		Initialize();
	}

	void Update()
	{
		// The effect starts once, on the first Update after Open, and the flag then clears.
		if( m_bEffectRequest )
		{
			m_window.StartEffect( 0 );
			m_bEffectRequest = false;
		}
	}

	//----------ロード中表示----------
	public void StartLoading()
	{
		Open( eType.LOADING );
	}

	public void StopLoading()
	{
		// Calling Initialize first means Stop works even if no Start came before it.
		Initialize();

		m_window.StopEffect( 0, true );
		m_window.Close();
	}

	//----------接続中表示----------
	public void StartConnecting()
	{
		Open( eType.CONNECTING );
	}

	public void StopConnecting()
	{
		Initialize();

		m_window.StopEffect( 0, true );
		m_window.Close();
	}

	//----------tipsダウンロード中表示----------
	public void StartDownload()
	{
		Open( eType.DOWNLOAD );
	}

	public void StartDownloadWithUpdateText(int i_currentDownloadNum,int i_downloadNumMax)
	{
		// Example: 3 of 10 gives the download explanation, then "( 3/10 )" on its own line.
		string text = string.Format("{0}\n( {1}/{2} )",AppStringDefine.TEXT_DOWNLOAD_EXP,i_currentDownloadNum,i_downloadNumMax);

		Initialize();

		// This overwrites the DOWNLOAD slot for good, so a later StartDownload shows the last
		// progress text; Initialize does not rebuild slots once the window is found.
		m_waitTextData[(int)eType.DOWNLOAD].Title = CreateTextData( "Txt", AppStringDefine.TEXT_DOWNLOAD_TITLE );
		m_waitTextData[(int)eType.DOWNLOAD].Exp	  = CreateTextData( "ExpTxt", text );

		// Skips Initialize, which already ran above and would not overwrite these texts anyway.
		Open( eType.DOWNLOAD,false );
	}

	public void StopDownload()
	{
		Initialize();

		m_window.StopEffect( 0, true );
		m_window.Close();
	}

	//----------初期化----------
	private void Initialize()
	{
		// The null check makes the setup one-time: after the first call, Initialize does nothing.
		if( m_window == null )
		{
			// WindowLoading
			Transform transform = gameObject.transform.FindChild( "UiCommon/PanelLoading/WindowLoading" );
			m_window = transform.GetComponent<DialogWindow>();
			// Closing at once keeps the dialog hidden until a Start call opens it.
			m_window.Close();

			for( int i=0; i<(int)eType.NUM; i++ )
			{
				m_waitTextData[i] = new WaitTextData();

				switch( (eType)i )
				{
					case eType.LOADING:
						m_waitTextData[i].Title = CreateTextData( "Txt", AppStringDefine.TEXT_LOADING_TITLE );
						m_waitTextData[i].Exp  = CreateTextData( "ExpTxt", AppStringDefine.TEXT_LOADING_EXP );
						break;

					case eType.CONNECTING:
						m_waitTextData[i].Title = CreateTextData( "Txt", AppStringDefine.TEXT_CONNECTING_TITLE );
						m_waitTextData[i].Exp  = CreateTextData( "ExpTxt", AppStringDefine.TEXT_CONNECTING_EXP );
						break;

					case eType.DOWNLOAD:
						m_waitTextData[i].Title = CreateTextData( "Txt", AppStringDefine.TEXT_DOWNLOAD_TITLE );
						m_waitTextData[i].Exp  = CreateTextData( "ExpTxt", AppStringDefine.TEXT_DOWNLOAD_EXP );
						break;
				}
			}
		}
	}

	//----------ウィンドウ表示----------
	private void Open( eType i_type,bool i_bInit = true )
	{
		if( i_bInit )
		{
			Initialize();
		}

		DialogWindow.SetupData setupData = new DialogWindow.SetupData();
		List<DialogWindow.TextData> textDataList = setupData.TextDataList;
		// The title goes in before the explanation, paired with the "Txt" and "ExpTxt" object
		// names from Initialize.
		textDataList.Add( m_waitTextData[(int)i_type].Title );
		textDataList.Add( m_waitTextData[(int)i_type].Exp );

		m_window.Open( setupData );
		m_bEffectRequest = true;
	}

	private DialogWindow.TextData CreateTextData( string i_objName, string i_string )
	{
		// Each call makes a new TextData, so no two slots share an instance.
		DialogWindow.TextData	text = new DialogWindow.TextData();
		text.ObjName = i_objName;
		text.Text = i_string;

		return text;
	}
}
