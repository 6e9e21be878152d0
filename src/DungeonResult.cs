/*
 * Drives the result screen as a small state machine held in m_updateState. ResultStart records the
 * result state, stops the BGM and plays the state's sound. Each Update call then advances the
 * screen: the window opens, a one-second wait runs, and the screen waits for a click. After the
 * click, IsResult turns false and the end state does nothing. Setup must run before the first
 * Update after ResultStart, because the first state uses the UI object.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ga;


/// <summary>
/// ダンジョンリザルトクラス.
/// </summary>
public class DungeonResult
{
	//----------------------------------------------
	// 定数 static.
	private static readonly float WAIT_TIME = 1.0f;			// 操作受け付けまでのウエイト時間.

	//----------------------------------------------
	// 内部変数.
	private UpdateState					m_updateState;

	/// <summary>
	/// True from ResultStart until a click is accepted.
	/// </summary>
	private bool						m_isResult;
	private bool						m_isClear;
	private UiDungeonResult				m_ui;
	/// <summary>
	/// Seconds spent in the wait state; reset to 0 when the window opens.
	/// </summary>
	private float						m_waitTime;

	//----------------------------------------------
	// メンバ関数

	delegate void UpdateState();

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public DungeonResult()
	{
	}

	/// <summary>
	/// ダンジョンのリザルトデータをロードから生成
	/// </summary>
	public void Load()
	{
		DungeonDataInfo			dInfo		= SingletonMono<GameManager>.instance.DungeonDataInfo;
		DungeonResultData		data		= dInfo.ResultData;
		// Copies only the state from the saved result data, casting the stored value to the enum.
		data.m_state	= (DungeonResultData.eResultState)SingletonMono<SaveDataManager>.instance.SaveDungeonData.m_resultData.m_state;
	}

	/// <summary>
	/// セットアップ.
	/// </summary>
	public void Setup( GameObject i_rootObj )
	{
		if( m_ui == null )
		{
			m_ui = new UiDungeonResult();
		}
		m_ui.Setup( i_rootObj );
	}

	/// <summary>
	/// 更新.
	/// </summary>
	public void Update()
	{
		if( m_updateState == null ) return;

		m_updateState();
	}

	/// <summary>
	/// リザルトを開始.
	/// </summary>
	public void ResultStart( DungeonResultData.eResultState i_resultState )
	{
		m_updateState				= new UpdateState( UpdateSetup );
		m_isResult					= true;
		m_isClear					= i_resultState == DungeonResultData.eResultState.CLEAR ? true : false;
		SingletonMono<GameManager>.instance.DungeonDataInfo.ResultData.State = i_resultState;

		SoundUtil.StopBgm();
		// FORCE_EXIT and SAFETY_EXIT share one effect, and SAFETY_EXIT adds a second. CLEAR plays
		// a jingle. Every other state plays nothing after the BGM stops.
		if( i_resultState == DungeonResultData.eResultState.FORCE_EXIT )
		{
			SoundUtil.RequestSe("se_046",false);
		}
		else
		if( i_resultState == DungeonResultData.eResultState.SAFETY_EXIT )
		{
			SoundUtil.RequestSe("se_046",false);
			SoundUtil.RequestSe("se_045",false);
		}
		else
		if( m_isClear )
		{
			SoundUtil.RequestJingle("jingle_003");
		}
	}

	/// <summary>
	/// リザルトを終了.
	/// </summary>
	public void ResultEnd()
	{
	}

	/// <summary>
	/// リザルトかどうか.
	/// </summary>
	/// <returns>リザルト中なら[true].でなければ[false]</returns>
	public bool IsResult()
	{
		return m_isResult;
	}

	void UpdateSetup()
	{
		m_ui.OpenResultWindow( m_isClear );
		m_waitTime		= 0.0f;
		m_updateState	= new UpdateState( UpdateConfirmWait );
	}

	/// <summary>
	/// 確認ウエイトの更新.
	/// </summary>
	void UpdateConfirmWait()
	{
		m_waitTime += Time.deltaTime;
		if( m_waitTime >= WAIT_TIME )
		{
			// The touch state is reset at the moment input starts being accepted; the click check
			// runs from the next Update.
			SingletonMono<UiTouchChecker>.instance.ResetState();
			m_updateState	= new UpdateState( UpdateConfirm );
		}
	}

	void UpdateConfirm()
	{
		if( SingletonMono<UiTouchChecker>.instance.IsInValidClick() )
		{
			m_isResult		= false;
			m_updateState	= new UpdateState( UpdateEnd );

			m_ui.ResetButton();
			m_ui.SetValidButtonReaction( false, false );
		}
	}

	void UpdateEnd()
	{
	}
}
