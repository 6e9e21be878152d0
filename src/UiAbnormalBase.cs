/*
 * Shared view logic for one status effect's UI. Setup finds the Icon, Txtexp, Emitter, Filter and
 * optional Txt children under the given root and leaves everything hidden and stopped. The public
 * methods then toggle visibility, set texts from two fixed tables, run the emitter and run the
 * screen filter flash. Subclasses set m_ui to their own child of the UI root and pass it to Setup,
 * so the base works on that child.
 */
using UnityEngine;

public class UiAbnormalBase
{
	/// <summary>
	/// Rows are the status id minus one. Column 0 is outside battle and column 1 is in battle. The
	/// empty entries give no action text outside battle for those rows.
	/// </summary>
	private static string[,] TEXT_ACTION =
	{
		{ "毒のダメージ受けた！" , "毒のダメージ受けた！" } ,
		{ "体が痺れて動けない！" , "痺れてうまく攻撃できない！" } ,
		{ string.Empty , "履歴が見えない！" } ,
		{ string.Empty , "体が思うように動かない！" } ,
	};
	private static string[,] TEXT_EXP =
	{
		{ "毒：毎ターンダメージ" , "毒：毎ターンダメージ" } ,
		{ "麻痺：移動できない" , "麻痺：攻撃力半減" } ,
		{ "暗闇：マップ表示範囲制限" , "暗闇：履歴が見えない" } ,
		{ "スロウ：先制攻撃を受ける" , "スロウ：敵が連続攻撃" } ,
	};

	private static PositionData TEXT_ACTION_DEFALT_POSITION = new PositionData( 165 , 840 );


	// ベースUI
	protected GameObject m_ui;

	// 表示アイコン
	protected GameObject m_icon;

	// 個別テキスト
	protected GameObject m_textExp;

	// 行動阻害時の文字
	protected GameObject m_textAction;

	// 状態中のエフェクト
	protected EffectEmitterController2D m_emitter;

	// 画面フィルタ
	protected GameObject m_stateFilter;

	// 画面フィルタアニメ
	protected StateFilterFlicker m_stateFilterFlicker;



	public virtual void Setup( GameObject i_uiRoot )
	{
		if( i_uiRoot == null )
		{
			return;
		}

		m_icon			= i_uiRoot.transform.FindChild( "Icon" ).gameObject;
		m_textExp		= m_icon.transform.FindChild( "Txtexp" ).gameObject;
		m_emitter		= i_uiRoot.transform.FindChild( "Emitter" ).transform.GetComponent<EffectEmitterController2D>();
		m_stateFilter	= i_uiRoot.transform.FindChild( "Filter" ).gameObject;

		m_stateFilterFlicker = m_stateFilter.transform.GetComponent<StateFilterFlicker>();

		// Txt is optional: when it is absent, m_textAction stays null and the action text methods
		// do nothing.
		if( i_uiRoot.transform.FindChild( "Txt" ) != null )
		{
			m_textAction	= i_uiRoot.transform.FindChild( "Txt" ).gameObject;
		}

		// 発生中状態エフェクト停止
		m_emitter.Stop( true );

		// 画面フィルタ
		m_stateFilter.SetActive( false );

		// 本体UI
		i_uiRoot.SetActive( false );

		// The root itself was just hidden too, and SetVisibleUiRoot shows it again through m_ui,
		// which the subclass set to this same object.
		SetVisibleIcon( false );
		SetVisibleTextAction( false );
	}

	// ------------------------------
	// ベースUI
	// ------------------------------
	public void SetVisibleUiRoot( bool i_bVisible )
	{
		if( m_ui == null )
		{
			return;
		}
		m_ui.SetActive( i_bVisible );
	}

	// ------------------------------
	// アイコン
	// ------------------------------
	public void SetVisibleIcon( bool i_bVisible )
	{
		if( m_icon == null )
		{
			return;
		}
		m_icon.SetActive( i_bVisible );
	}
	/// <summary>
	/// 子供要素の表示
	/// </summary>
	public void SetVisibleIconChildren( bool i_visible )
	{
		if( m_icon == null )
		{
			return;
		}

		// Only the icon's direct children are toggled; the icon's own active state is left as it
		// is.
		foreach( Transform child in m_icon.transform )
		{
			GameObject childObj = child.gameObject;
			childObj.SetActive( i_visible );
		}
	}

	// ------------------------------
	// 行動阻害時の文字
	// ------------------------------

	// 行動阻害時の文字の表示
	public void SetVisibleTextAction( bool i_bVisible )
	{
		if( m_textAction == null )
		{
			return;
		}
		m_textAction.SetActive( i_bVisible );
	}

	public void SetPositionTextAction( int i_order = 0 )
	{
		if( m_textAction == null )
		{
			return;
		}

		// ずらす間隔
		float interval = 30f;

		// Each order step adds 30 to y from the default (165, 840) in local space, so order 2
		// gives y = 900.
		m_textAction.transform.localPosition = new Vector3( TEXT_ACTION_DEFALT_POSITION.X , TEXT_ACTION_DEFALT_POSITION.Y + interval * i_order , 0f );

	}

	// ------------------------------
	// 個別テキスト
	// ------------------------------

	// 効果説明文表示
	public void SetVisibleTextExp( bool i_bVisible )
	{
		m_textExp.SetActive( i_bVisible );
	}

	// 行動阻害時の文字設定
	private void SetTextAction( string i_string )
	{
		if( m_textAction == null )
		{
			return;
		}
		m_textAction.GetComponent<UILabel>().text = i_string;
	}

	// 効果説明文設定
	private void SetTextExp( string i_string )
	{
		m_textExp.GetComponent<UILabel>().text = i_string;
	}

	public void SetTextAction( int i_abnormalId , bool i_bBattle = false )
	{
		// The row is the status id minus one and the column is 1 in battle or 0 outside. For
		// example, id 2 in battle reads row 1, column 1. An id outside 1 to 4 throws.
		SetTextAction( TEXT_ACTION[i_abnormalId - 1, i_bBattle ? 1 : 0] );
	}
	public void SetTextExp( int i_abnormalId , bool i_bBattle = false )
	{
		SetTextExp( TEXT_EXP[i_abnormalId - 1 , i_bBattle ? 1 : 0] );
	}

	// ------------------------------
	// 状態中のエフェクト
	// ------------------------------
	public void PlayEmitter()
	{
		if( m_emitter == null )
		{
			return;
		}
		m_emitter.Play();
	}
	public void StopEmitter( bool i_bClear = false )
	{
		if( m_emitter == null )
		{
			return;
		}
		m_emitter.Stop( i_bClear );
	}

	// ------------------------------
	// 画面フィルタ
	// ------------------------------
	public void PlayAnimStateFilter( StateFilterFlicker.eType i_type )
	{
		if( m_stateFilter == null )
		{
			return;
		}
		// The filter object is switched on before the flash starts. It is switched off again only
		// by StopAnimStateFilter, not when the flash ends.
		m_stateFilter.SetActive( true );
		m_stateFilterFlicker.Play( i_type );
	}
	public void StopAnimStateFilter()
	{
		m_stateFilterFlicker.Stop();
		m_stateFilter.SetActive( false );
	}

	public bool IsPlayingFilter()
	{
		if( m_stateFilter == null )
		{
			return false;
		}
		// Reports the flicker's own flag, which turns false when the flash time runs out even
		// though the filter object stays active.
		return m_stateFilterFlicker.IsPlay();
	}
}
