/*
 * Owns one instance of each of the four ailments, all sharing the user's AbnormalData and one
 * StateEffect UI root, and routes id-based requests to them. List order matters, because
 * PlayAbnormal moves the started ailment to index 0 and the filter sequence begins there. The
 * filter effect is a small state machine that _Update steps through m_updateFilter: AnimStart
 * plays slot 0, AnimWait polls until that filter stops, and Change picks the next flagged ailment.
 * The cycle repeats until StopFilter clears it, while SetupBattle and SetupMove switch every
 * ailment's mode and refresh the experience text.
 */
using UnityEngine;
using System.Collections.Generic;



public class AbnormalManager : BaseMonoBehaviour {
	//我々が持つ状態異常.
	private AbnormalPoison		m_poison;
	private AbnormalParalysis	m_paralysis;
	private AbnormalDarkness	m_darkness;
	private AbnormalSlow		m_slow;

	//状態異常のリスト.
	private List<AbnormalBase>	m_abnormalList;

	//異常状態のデータ.
	private AbnormalData		m_data;

	//状態用のUIルートオブジェクト.
	private GameObject			m_uiRoot;
	/// <summary>
	/// Index in m_abnormalList of the ailment whose filter is playing now.
	/// </summary>
	private int					m_order;

	//------------------------------.
	//フィルターの演出がOn />Offに変わる時の演出用.
	private delegate void UpdateFilterDelegate();
	/// <summary>
	/// The current step of the filter sequence; while it is null, _Update does nothing even if
	/// m_bPlaying is true.
	/// </summary>
	private UpdateFilterDelegate	m_updateFilter;
	private bool				m_bPlaying;				//演出中か?.



	//セットアップ.
	public void Setup( DungeonManager i_dungeonManager, GameObject i_uiRoot ) {
		//データ.
		m_data = GameManager.instance.UserData.AbnormalInfo;

		//UIルート.
		if( m_uiRoot == null ) {
			m_uiRoot = i_uiRoot.transform.FindChild( "panel/StateEffect" ).gameObject;
		}

		//毒クラス.
		if( m_poison == null ) {
			m_poison = new AbnormalPoison();
		}
		m_poison.Setup( i_dungeonManager, m_data, m_uiRoot );

		//麻痺クラス.
		if( m_paralysis == null ) {
			m_paralysis = new AbnormalParalysis();
		}
		m_paralysis.Setup( i_dungeonManager, m_data, m_uiRoot );

		//暗闇クラス.
		if( m_darkness == null ) {
			m_darkness = new AbnormalDarkness();
		}
		m_darkness.Setup( i_dungeonManager, m_data, m_uiRoot );

		//スロークラス.
		if( m_slow == null ) {
			m_slow = new AbnormalSlow();
		}
		m_slow.Setup( i_dungeonManager, m_data, m_uiRoot );

		//リストに追加.
		if( m_abnormalList == null ) {
			m_abnormalList = new List<AbnormalBase>();
			m_abnormalList.Add( m_poison );
			m_abnormalList.Add( m_paralysis );
			m_abnormalList.Add( m_darkness );
			m_abnormalList.Add( m_slow );
		}
	}



	/**
	 * 異常状態を更新.
	 */
	public void UpdateAbnormal() {
		//リストにまだ入ってないなら.
		if( m_abnormalList == null ) {
			return;
		}
		foreach( AbnormalBase ab in m_abnormalList ) {
			ab.Update();
		}
	}

	/**
	 * フィルター更新チェック.
	 */
	public bool IsPlayingStateFilter() {
		return m_bPlaying;
	}
	
	/**
	 * フィルター演出開始.
	 */
	public void PlayFilter() {
		//まずは、どの状態異常を演出に参加させるかチェック.
		foreach( AbnormalBase ab in m_abnormalList ) {
			//自分が状態異常なら.
			if( DungeonPlayerUtil.CheckAbnormal( ab.GetAbnormalStateId() ) ) {
				//演出に参加させる.
				ab.RequestUiFilter = true;
			}
		}
		m_bPlaying = true;
		m_updateFilter = UpdateFilterAnimStart;
	}
	
	/**
	 * フィルター演出終了.
	 */
	public void StopFilter() {
		m_bPlaying = false;
		m_updateFilter = null;

		foreach( AbnormalBase ab in m_abnormalList ) {
			ab.StopAnimStateFilter();
		}
	}
	
	/**
	 * ＵＩルートのセットアップ.
	 */
	public void SetupUIRoot() {
		foreach( AbnormalBase ab in m_abnormalList ) {
			ab.SetupUIRoot();
		}
	}

	/**
	 * 逐次更新.
	 */
	protected override void _Update() {
		if( IsPlayingStateFilter() == false ) {
			return;
		}
		
		if( m_updateFilter != null ) {
			m_updateFilter();
		}
	}
	
	//状態異常フィルター演出更新.
	private void UpdateFilterAnimStart() {
		//先頭から演出.
		m_order = 0;
		
		//状態異常かどうか.
		if( m_abnormalList[ m_order ].RequestUiFilter ) {
			//フィルター開始.
			m_abnormalList[ m_order ].PlayAnimStateFilter( StateFilterFlicker.eType.NORMAL );
		}
		
		//再生中待ちへ.
		m_updateFilter = UpdateFilterAnimWait;
	}
	
	private void UpdateFilterAnimWait() {
		//フィルター演出中.
		if( m_abnormalList[ m_order ].IsPlayingStateFilter() ) {
			return;
		}

		//停止.
		m_abnormalList[ m_order ].StopAnimStateFilter();
		
		//次の状態異常を待つ.
		m_updateFilter = UpdateFilterChange;
	}
	
	private void UpdateFilterChange() {
		//リスト以上の数はでない.
		int nextOrder = m_order+1;
		if( nextOrder >= AppDefine.ABNORMAL_STATE_ID_NUM ) {
			nextOrder = 0;
		}

		for( int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; ++i ) {
			//一周したら.
			if( nextOrder == m_order ) {
				//終了.
				break;
			}

			//状態異常でないなら.
			if( !m_abnormalList[ nextOrder ].RequestUiFilter ) {
				//スルー.
				nextOrder += 1;
				if( nextOrder >= AppDefine.ABNORMAL_STATE_ID_NUM ) {
					nextOrder = 0;
				}
			}
			//状態異常なら.
			else {
				m_order = nextOrder;
				break;
			}
		}

		//フィルター演出は常に全て再生する.
		m_abnormalList[ m_order ].PlayAnimStateFilter( StateFilterFlicker.eType.NORMAL );

		//再生中待ちへ.
		m_updateFilter = UpdateFilterAnimWait;
	}


	/**
	 * 状態異常開始.
	 */
	public void PlayAbnormal( int i_abnormalStateId, StateFilterFlicker.eType i_type = StateFilterFlicker.eType.ATTACK ) {
		//状態異常IDのチェック.
		if( i_abnormalStateId == 0 || i_abnormalStateId > AppDefine.ABNORMAL_STATE_ID_NUM ) {
			return;
		}
	
		//まずは先頭にする.
		ChangeOrderTop( i_abnormalStateId );

		//開始.
		m_abnormalList[ 0 ].Start( i_type );
	}

	//特定の状態異常にデータをセットする.
	public void SetData( int i_abnormalStateId, int i_continueTurnNum ) {
		//状態異常IDのチェック.
		if( i_abnormalStateId == 0 || i_abnormalStateId > AppDefine.ABNORMAL_STATE_ID_NUM ) {
			return;
		}
		// Lookups go by id, not by list index, because PlayAbnormal reorders the list.
		GetAbnormalState( i_abnormalStateId ).SetData( i_continueTurnNum );
	}

	//特定状態異常を入れ替える
	private void ChangeOrderTop( int i_abnormalStateId ) {
		//リストから取得.
		AbnormalBase obj = GetAbnormalState( i_abnormalStateId );

		//異常値チェック.
		if( obj == null ) {
			return;
		}

		//削除して、先頭に入れ直す.
		m_abnormalList.Remove( obj );
		m_abnormalList.Insert( 0, obj );
	}

	//状態異常IDから、クラスを返す.
	private AbnormalBase GetAbnormalState( int i_abnormalStateId ) {
		// Returns null when no ailment has this id.
		return m_abnormalList.Find( p => p.GetAbnormalStateId() == i_abnormalStateId );
	}

	/**
	 * 状態異常終了.
	 */
	public void EndAbnormal( int i_abnormalStateId ) {
		//状態異常IDチェック.
		if( i_abnormalStateId == 0 || i_abnormalStateId > AppDefine.ABNORMAL_STATE_ID_ALL ) {
			return;
		}
		
		//全て解除なら.
		if( i_abnormalStateId == AppDefine.ABNORMAL_STATE_ID_ALL ) {
			for( int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; ++i ){
				m_abnormalList[ i ].End();
			}
		}
		//個別解除なら.
		else {
			GetAbnormalState( i_abnormalStateId ).End();
		}
	}
	

	/**
	 * 戦闘準備.
	 */
	public void SetupBattle() {
		//リストにまだ入ってないなら.
		if( m_abnormalList == null ) {
			return;
		}
		//全ての状態異常をバトルモードにする.
		foreach( AbnormalBase ab in m_abnormalList ) {
			ab.ChangeMode( true );
		}

		//状態異常中なら経験値テキストを表示（マップ→戦闘なので、マップと同じ処理）.
		if( DungeonPlayerUtil.CheckAbnormal() ) {
			SetVisibleTextExpAll( true );			//expTextをすべて表示する処理が入っている.
		}
	}
	
	/**
	 * マップ移動準備.
	 */
	public void SetupMove() {
		//リストにまだ入ってないなら.
		if( m_abnormalList == null ) {
			return;
		}
		//全ての状態異常をマップモードにする.
		foreach( AbnormalBase ab in m_abnormalList ) {
			ab.ChangeMode( false );
		}

		//状態異常中なら経験値テキストを表示（戦闘→マップなので、マップと同じ処理）.
		if( DungeonPlayerUtil.CheckAbnormal() ) {
			SetVisibleTextExpAll( true );			//expTextをすべて表示する処理が入っている.
		}
	}




	//指定状態異常かどうか.
	public bool CheckAbnormalState( int i_abnormalStateId ) {
		return( GetAbnormalState( i_abnormalStateId ).CheckAbnormalState() );
	}
	
	//エフェクトエミッタ開始.
	public void PlayEmitter( int i_abnormalStateId ) {
		GetAbnormalState( i_abnormalStateId ).PlayEmitter();
	}

	//エフェクトエミッタストップ.
	public void StopEmitter( int i_abnormalStateId, bool i_bClear = false ) {
		GetAbnormalState( i_abnormalStateId ).StopEmitter( i_bClear );
	}

	/**
	 * 個別行動テキスト表示.
	 */
	public void SetVisibleTextAction( int i_abnormalStateId, bool i_bVisible, int i_order = 0 ) {
		GetAbnormalState( i_abnormalStateId ).SetVisibleTextAction( i_bVisible, i_order );
	}
	/**
	 * 全行動テキスト表示.
	 */
	public void SetVisibleTextActionAll( bool i_bVisible ) {
		// n counts only the entries that are shown, so visible texts get consecutive slots: with
		// ailments 2 and 4 active, they take slots 0 and 1. When hiding, every ailment is
		// processed and n keeps advancing.
		int n = 0;
		int i = 0;
		for( int j = 0; j < AppDefine.ABNORMAL_STATE_ID_NUM; ++j ) {
			i = j + 1;

			//表示する時だけ状態異常なら表示.
			if( i_bVisible && DungeonPlayerUtil.CheckAbnormal( i ) == false ) {
				continue;
			}

			SetVisibleTextAction( i, i_bVisible, n );
			n++;
		}
	}


	/**
	 * 個別経験値テキスト表示.
	 */
	public void SetVisibleTextExp( int i_abnormalStateId, bool i_bVisible ) {
		//表示する時だけ状態異常なら表示.
		if( i_bVisible && DungeonPlayerUtil.CheckAbnormal( i_abnormalStateId ) == false ) {
			return;
		}
		GetAbnormalState( i_abnormalStateId ).SetVisibleTextExp( i_bVisible );
	}
	/**
	 * 全経験値テキスト表示.
	 */
	public void SetVisibleTextExpAll( bool i_bVisible ) {
		// Ids are one-based, hence i+1.
		for( int i = 0; i < AppDefine.ABNORMAL_STATE_ID_NUM; ++i ){
			SetVisibleTextExp( i+1, i_bVisible );
		}
	}
}
