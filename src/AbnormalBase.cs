/*
 * Holds the behaviour shared by every status ailment. A subclass sets m_abnormalStateId and m_ui
 * in its Setup, and every method here then uses that id minus one as its index into the shared
 * AbnormalData turn array and its bit position in the State mask. SetData switches the bit on and
 * stores a clamped turn count. Start shows the UI and filter only while that count is positive.
 * UpdateTurn counts down with a floor of zero so that CheckEnd can spot expiry, and End clears the
 * bit and hides everything.
 */
using UnityEngine;



public class AbnormalBase {
	protected DungeonManager	m_dungeonManager;
	
	/// <summary>
	/// AbnormalManager passes one and the same data object to all four ailments, so writes made
	/// here are seen by the others.
	/// </summary>
	protected AbnormalData		m_data;
	/// <summary>
	/// This Setup leaves it null and subclasses create it; _Start, _End and the text helpers call
	/// it without a null check, so a subclass Setup must run before them.
	/// </summary>
	protected UiAbnormalBase	m_ui;

	/// <summary>
	/// The id is one-based; OnState and OffState ignore 0 and any id above ABNORMAL_STATE_ID_NUM.
	/// </summary>
	protected int		m_abnormalStateId;
	protected bool		m_bBattle;				//バトルモードフラグ.

	//ステータスフィルター更新フラグ.
	protected bool		m_bRequestUiFilter;
	/// <summary>
	/// Marks whether this ailment joins the manager's cycling filter effect; _Start and PlayFilter
	/// set it, and _End clears it.
	/// </summary>
	public bool RequestUiFilter {
		get{ return m_bRequestUiFilter; }
		set{ m_bRequestUiFilter = value; }
	}




	/**
	 * セットアップ.
	 */
	public virtual void Setup( DungeonManager i_dungeonManager, AbnormalData i_data, GameObject i_uiRoot ) {
		// i_uiRoot is not used here; subclasses hand it to their own UI object.
		m_dungeonManager	= i_dungeonManager;
		m_data				= i_data;
	}

	/**
	 * 異常状態ＩＤ取得.
	 */
	public int GetAbnormalStateId() {
		return m_abnormalStateId;
	}

	/**
	 * 状態異常の更新.
	 */
	public virtual void Update() {
	}

	//１フロア：ターン数設定.
	public virtual void SetData( int i_continueTurnNum ) {
		// Zero or negative counts leave both the state bit and the stored turns untouched.
		if( i_continueTurnNum <= 0 ) {
			return;
		}
		OnState();

		//現在のターン数を取得.
		int idx = m_abnormalStateId - 1;
		int turn = m_data.ContinueTurnArray[ idx ];

		//加算値からターン数を設定.
		turn = AddContinueTurn( 0, i_continueTurnNum );
		m_data.ContinueTurnArray[ idx ] = turn;
	}
	
	//開始.
	public virtual void Start( StateFilterFlicker.eType i_type ) {
		_Start( i_type );
	}

	//終了.
	public virtual void End() {
		_End();
	}

	/**
	 * 開始する状態異常処理.
	 */
	private void _Start( StateFilterFlicker.eType i_type ) {

		Debug.Log( "@@@ AbnormalBase::_Start()" );

		//現在のターン数を取得.
		int idx = m_abnormalStateId - 1;
		// Start does nothing while the stored count is zero, so SetData has to run before Start
		// for the effect to show.
		int turn = m_data.ContinueTurnArray[ idx ];

		//エラーチェック.
		if( turn <= 0 ) {
			return;
		}

		//ステータスフィルター更新リクエスト.
		RequestUiFilter = true;

		//-------------------------.
		//UI表示ＯＮ.
		m_ui.SetVisibleUiRoot( true );

		//フィルター演出.
		PlayAnimStateFilter( i_type );
		
		//特定タイプならエフェクトも再生.
		if( i_type == StateFilterFlicker.eType.ATTACK ) {
			m_ui.PlayEmitter();

			//テスト用効果ＳＥ.
			string[] strArray = new string[]{ "se_027", "se_028", "se_029", "se_030" };
			SoundUtil.RequestSe( strArray[ idx ], false );		//主人公が状態異常になった時.
		}
	}

	/**
	 * ＵＩルートの初期設定.
	 */
	public void SetupUIRoot() {
		//状態異常なら.
		if( CheckAbnormalState() ) {
			// Only ailments whose flag is set are made visible; the others keep their current UI
			// visibility.
			m_ui.SetVisibleUiRoot( true );
		}
	}

	/**
	 * 終了する状態異常処理.
	 */
	private void _End() {
		//状態からOFF.
		OffState();

		//フィルター更新リクエストOFF.
		RequestUiFilter = false;

		//エフェクトエミッターストップ.
		m_ui.StopEmitter( false );

		//フィルター演出ストップ.
		m_ui.StopAnimStateFilter();

		//アイコンを非表示、UIルートを非表示.
		m_ui.SetVisibleIcon( false );
		m_ui.SetVisibleUiRoot( false );
	}



	/**
	 * エフェクトエミッタ開始.
	 */
	public void PlayEmitter() {
		// These wrappers tolerate a missing UI, so the manager can call them by id at any time.
		if( m_ui == null ) {
			return;
		}
		m_ui.PlayEmitter();
	}
	
	/**
	 * エフェクトエミッタ停止.
	 */
	public void StopEmitter( bool i_bClear = false ) {
		if( m_ui == null ) {
			return;
		}
		m_ui.StopEmitter( i_bClear );
	}



	//状態ごとのフィルター演出を再生.
	public void PlayAnimStateFilter( StateFilterFlicker.eType i_type ) {
		if( m_ui == null ) {
			return;
		}
		m_ui.PlayAnimStateFilter( i_type );
	}
	
	//状態ごとのフィルター演出を停止.
	public void StopAnimStateFilter() {
		if( m_ui == null ) {
			return;
		}
		m_ui.StopAnimStateFilter();
	}

	//再生中か?.
	public bool IsPlayingStateFilter() {
		if( m_ui == null ) {
			return false;
		}
		return m_ui.IsPlayingFilter();
	}



	/**
	 * モード変更.
	 */
	public virtual void ChangeMode( bool i_bBattle ) {
		// This only records the mode; subclasses react to it, and the text helpers read m_bBattle
		// later.
		m_bBattle = i_bBattle;
	}

	/**
	 * モードに合わせて更新.
	 */
	public virtual void UpdateMode() {

	}


	/**
	 * 終了かどうか.
	 */
	protected bool CheckEnd() {
		int idx = m_abnormalStateId - 1;
		// True only at exactly zero; SubContinueTurn never lets the count drop below zero, so zero
		// is the expired value.
		return ( m_data.ContinueTurnArray[ idx ] == 0 );
	}

	/**
	 * 状態異常をＯＮする.
	 */
	protected void OnState() {
		if ( m_abnormalStateId == 0 || m_abnormalStateId > AppDefine.ABNORMAL_STATE_ID_NUM ) {
			return;
		}
		// Id 1 maps to bit 0 and id 3 to bit 2 (mask 4), so each ailment owns one bit of State.
		int state = 1 << (m_abnormalStateId-1);
		m_data.State = DungeonUtil.OnFlag( m_data.State, state );
	}

	/**
	 * 状態異常をＯＦＦにする.
	 */
	protected void OffState() {
		if ( m_abnormalStateId == 0 || m_abnormalStateId > AppDefine.ABNORMAL_STATE_ID_NUM ) {
			return;
		}
		int state = 1 << (m_abnormalStateId-1);
		m_data.State = DungeonUtil.OffFlag( m_data.State, state );
	}

	/**
	 * 状態異常のフラグチェック.
	 */
	public bool CheckAbnormalState() {
		return DungeonPlayerUtil.CheckAbnormal( m_abnormalStateId );
	}



	/**
	 * 行動テキスト表示設定.
	 */
	public void SetVisibleTextAction( bool i_bVisible, int i_order = 0 ) {
		// Text content and position are set only when showing; hiding just toggles visibility.
		// i_order is the slot index assigned by SetVisibleTextActionAll.
		if( i_bVisible ) {
			m_ui.SetTextAction( m_abnormalStateId, m_bBattle );
			m_ui.SetPositionTextAction( i_order );
		}
		m_ui.SetVisibleTextAction( i_bVisible );
	}


	/**
	 * 経験値テキスト表示設定.
	 */
	public void SetVisibleTextExp( bool i_bVisible ) {
		if( i_bVisible ) {
			m_ui.SetTextExp( m_abnormalStateId, m_bBattle );
		}
		// The icon follows i_bVisible, while its children follow the battle flag whether or not
		// the icon is shown.
		m_ui.SetVisibleIcon( i_bVisible );
		m_ui.SetVisibleIconChildren( m_bBattle );
	}



//-------------------------------------------------------------------------------------------------.
	/**
	 * ターンチェック＆更新.
	 */
	protected void UpdateTurn() {
		//現在のターン数を取得.
		int idx = m_abnormalStateId - 1;
		int turn = m_data.ContinueTurnArray[ idx ];

		//現在到達してるターン数に加算値をマイナス.
		turn = SubContinueTurn( turn );
		m_data.ContinueTurnArray[ idx ] = turn;
	}

	protected int SubContinueTurn( int i_continueTurn, int i_subTurnNum = 1 ) {
		i_continueTurn -= i_subTurnNum;
		if( i_continueTurn < 0 ) {
			i_continueTurn = 0;
		}
		return i_continueTurn;
	}
	
	protected int AddContinueTurn( int i_continueTurn, int i_addTurnNum = 1 ) {
		i_continueTurn += i_addTurnNum;
		// With ABNORMAL_LIMIT_TURN at L, adding to reach L or more yields exactly L.
		if( i_continueTurn >= AppDefine.ABNORMAL_LIMIT_TURN ) {
			i_continueTurn = AppDefine.ABNORMAL_LIMIT_TURN;
		}
		return i_continueTurn;
	}
}
