/*
 * Wraps an NGUI button. Click sets a flag, plays a child animation and requests a sound effect;
 * callers read IsClick/IsPress and clear them with ResetState. SetValidReaction and SetEnabled
 * toggle the UIButton and restore the BoxCollider size cached in InitButton; SetValidReaction can
 * also shrink the collider to zero so it receives no hits. InitButton caches the components
 * lazily, and each public method that uses them calls it first.
 */
using UnityEngine;


/// <summary>
/// 共通のボタンクラス
/// </summary>
public class CommonButton : MonoBehaviour
{
	private bool m_bClick;
	private bool m_bPress;
	private UIButton m_button;
	private UILabel m_label;
	private bool m_bIgnore;
	public bool m_seChAutoAssign;	// AppDefine.SOUND_BUTTON_SE_CH以外のチャンネルでSEを自動で再生させる際、チャンネルを自動で割り振るかどうか
	private UIButtonScale m_buttonScale;

	private OnEventDelegate m_onPressEvent;
	private OnEventDelegateNoArg m_onDragOutEvent;
	private OnEventDelegateDrag m_onDragOverEvent;

	private bool m_bEnabled = true;
	public string m_clickAnimName = string.Empty;
	public string m_seCode = string.Empty;
	private bool m_enableSe = true;		// SEを再生するかどうか

	/// <summary>
	/// Captured once, on the first InitButton; a collider that is zero-sized at that moment is
	/// later "restored" to zero.
	/// </summary>
	private Vector3 m_collSize = Vector3.zero;	// ボックスコライダーのサイズ保持用

	void Start()
	{
		InitButton();
	}

	void Update()
	{
		
	}

	public bool IsClick	{ get { return m_bClick; } }
	public bool IsPress { get { return m_bPress; } }

	public void Click()
	{
		m_bClick = true;

		// アニメーションを再生
		if( m_clickAnimName.Length > 0 )
		{
			this.transform.GetChild(0).animation[ m_clickAnimName ].time = 0;	// 注）アニメーション開始時間へ移動してから再生
			this.transform.GetChild(0).animation.Play( m_clickAnimName );
		}

		// SEを再生
		if( m_enableSe )
		{
			// An empty code plays the default click sound; otherwise the code plays either on the
			// fixed button channel or on an automatically chosen channel.
			if( m_seCode.Equals( string.Empty ) )
			{
				SoundUtil.RequestClickButton();
			}
			else
			{
				if( m_seChAutoAssign == false )
				{
					SoundUtil.RequestSe( AppDefine.SOUND_BUTTON_SE_CH, m_seCode, false );
				}
				else
				{
					SoundUtil.RequestSe( m_seCode, false );
				}
			}
		}
	}
	public void Press()
	{
		m_bPress = true;
	}
	public void Release()
	{
		m_bPress = false;
	}

	public void ResetState()
	{
		m_bClick = false;
		m_bPress = false;
	}

	public void SetValidReaction( bool i_bValid )
	{
		InitButton();

		// After SetEnabled(false), calls here are ignored, so a disabled button cannot be made to
		// react again this way.
		if( m_bEnabled == false )
		{
			return;
		}

		m_button.enabled = i_bValid;

		if( i_bValid == true )
		{
			// コリジョンサイズをもとに戻す
			m_button.gameObject.GetComponent<BoxCollider>().size = m_collSize;
		}
		else
		{
			// ボックスコライダーのサイズを無効化するためサイズを0にする
			m_button.gameObject.GetComponent<BoxCollider>().size = Vector3.zero;
		}

		if( m_buttonScale != null )
		{
			m_buttonScale.enabled = i_bValid;
		}
	}
	
	public bool IsValidReaction()
	{
		InitButton();
		
		if( m_button.enabled == false )
		{
			// The button counts as not reacting only when the UIButton is disabled and the
			// collider's width or height is zero; depth is ignored.
			if( m_button.gameObject.GetComponent<BoxCollider>().size.x == 0
			|| m_button.gameObject.GetComponent<BoxCollider>().size.y == 0 )
			{
				return false;
			}
		}
		return true;
	}


	/// <summary>
	/// ボタンの状態変更.
	/// </summary>
	/// <param name="i_b_enabled">ボタンが有効になっているかどうか.</param>
	public void SetEnabled( bool i_b_enabled )
	{
		InitButton();

		m_button.isEnabled = i_b_enabled;
		m_bEnabled = i_b_enabled;

		// Enabling restores the cached collider size; disabling leaves the collider as it is and
		// relies on UIButton.isEnabled.
		if( i_b_enabled == true )
		{
			m_button.gameObject.GetComponent<BoxCollider>().size = m_collSize;
		}
	}

	public bool IsIgnore	{ get { return m_bIgnore; } set { m_bIgnore = value; } }
	
	public void SetText( string i_text )
	{
		InitButton();
		
		m_label.text = i_text;
	}
	

	public void FinishScale()
	{
		// TWEENが有効になってた場合使うのでとりあえず

	}

	public void FinishColor()
	{
		// TWEENが有効になってた場合使うのでとりあえず

	}

	public bool IsPlayingTween()
	{
		// TWEENが有効になってた場合使うのでとりあえず
		InitButton();

		return false;
	}

	private void InitButton()
	{
		if( m_button == null )
		{
			m_button = GetComponent<UIButton>();
			// Requires a UIButton and a BoxCollider on the same object as this component.
			m_collSize = m_button.gameObject.GetComponent<BoxCollider>().size;
		}
		if( m_label == null )
		{
			m_label = GetComponentInChildren<UILabel>();
		}
		if( m_buttonScale == null )
		{
			m_buttonScale = GetComponent<UIButtonScale>();
		}
	}

	public OnEventDelegate OnPressEvent
	{
		set{ m_onPressEvent = value; }
	}

	public OnEventDelegateNoArg OnDragOutEvent
	{
		set{ m_onDragOutEvent = value; }
	}

	public OnEventDelegateDrag OnDragOverEvent
	{
		set{ m_onDragOverEvent = value; }
	}

	public string SeCode
	{
		get { return m_seCode; }
		set { m_seCode = value; }
	}

	public bool EnableSe
	{
		get{ return m_enableSe; }
		set{ m_enableSe = value; }
	}

	
	/// <summary>
	/// NGUI sends OnPress, OnDragOut and OnDragOver to the object; each is passed on only when a
	/// delegate has been set. m_bPress is changed only through Press and Release.
	/// </summary>
	void OnPress( bool isDown )
	{
		if( m_onPressEvent != null )
		{
			m_onPressEvent( isDown );
		}
	}

	void OnDragOut( GameObject draggedObject )
	{
		if( m_onDragOutEvent != null )
		{
			m_onDragOutEvent();
		}
	}

	void OnDragOver( GameObject draggedObject )
	{
		if( m_onDragOverEvent != null )
		{
			m_onDragOverEvent( draggedObject );
		}
	}

	public delegate void OnEventDelegate( bool i_isDown );
	public delegate void OnEventDelegateDrag( GameObject i_draggedObject );
	public delegate void OnEventDelegateNoArg();

}
