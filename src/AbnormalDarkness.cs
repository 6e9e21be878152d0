/*
 * Darkness ailment: it supplies the base class's id and UI, and mirrors its active state either as
 * a darkening mask on the 2D map or as fade in/out animations on the battle history panel,
 * depending on the mode flag. Update removes one turn per call while the ailment is active and
 * ends it at zero. Start and End each finish with UpdateMode so the visuals follow the new state.
 */
using UnityEngine;



public class AbnormalDarkness : AbnormalBase {
	//戦闘履歴イベント用クラス.
	private UiBattleHistory		m_uiBattleHistory;
	



	public AbnormalDarkness() {

	}

	/**
	 * セットアップ.
	 */
	public override void Setup( DungeonManager i_dungeonManager, AbnormalData i_data, GameObject i_uiRoot ) {
		base.Setup( i_dungeonManager, i_data, i_uiRoot );
		// The id is assigned before any UI work because every base method indexes the shared
		// arrays by it.
		m_abnormalStateId = AppDefine.ABNORMAL_STATE_ID_DARKNESS;

		//UI.
		if( m_ui == null ) {
			m_ui = new UiAbnormalDarkness();
		}
		m_ui.Setup( i_uiRoot );

		//戦闘クラス.
		if( m_uiBattleHistory == null ) {
			// The panel is found by object name only once and cached; later Setup calls just close
			// it again.
			m_uiBattleHistory = GameObject.Find( "DungeonMain" ).GetComponent<UiBattleHistory>();
			m_uiBattleHistory.Setup();
		}
		//戦闘中以外では非表示.
		m_uiBattleHistory.Close();
	}

	/**
	 * 状態異常の更新.
	 */
	public override void Update() {
		//自分が状態異常でないならなにもしない.
		if( !CheckAbnormalState() ) {
			return;
		}
		
		Debug.Log( "暗闇処理" );

		//ターン更新.
		UpdateTurn();

		//終了チェック.
		if( CheckEnd() ) {
			End();
		}
	}
	
	//開始.
	public override void Start( StateFilterFlicker.eType i_type ) {
		Debug.Log( "暗闇開始" );
		base.Start( i_type );

		//状態によって表示更新.
		UpdateMode();
	}

	/**
	 * 終了.
	 */
	public override void End() {
		//自分が状態異常でないならなにもしない.
		if( !CheckAbnormalState() ) {
			return;
		}

		Debug.Log( "暗闇終了" );
		base.End();

		//状態によって表示更新.
		UpdateMode();
	}


	/**
	 * モードに合わせて更新.
	 */
	public override void ChangeMode( bool i_bBattle ) {
		base.ChangeMode( i_bBattle );

		//バトルなら（切り替えが入ったときは、変化したモードでフラグが渡ってくる）.
		if( m_bBattle ) {
			//バトル履歴クラスの挙動は、これではなく、UpdateModeで直接判定する.
		}
		//マップなら.
		else {
			bool bDarkness = CheckAbnormalState();

			//マップを暗くする.
			m_dungeonManager.GetMap2dObject().SetMaskDarkness( bDarkness );
		}
	}

	/// <summary>
	/// Called after Start and End, when the state bit has just changed, so the map mask or the
	/// battle fade matches the new state.
	/// </summary>
	public override void UpdateMode() {
		bool bDarkness = CheckAbnormalState();

		//バトルなら.
		if( m_bBattle ) {
			if( bDarkness ) {
				m_uiBattleHistory.PlayAnimDarknessIn();
			}
			else {
				m_uiBattleHistory.PlayAnimDarknessOut();
			}
        }
        //マップなら.
        else {
			//マップを暗くする.
			m_dungeonManager.GetMap2dObject().SetMaskDarkness( bDarkness );
		}
	}
}
