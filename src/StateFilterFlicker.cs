/*
 * Flashes a screen UIWidget by changing only its alpha and keeping the color read in _Start. Play
 * picks a duration and an update routine by type, and _Update calls that routine every frame. The
 * routine clears m_bPlay and makes the widget transparent once the time is used up. Stop switches
 * to a routine that does nothing. Play needs _Start to have run first, because it writes to
 * m_widget.
 */
using UnityEngine;

//! 状態異常フィルタ
public class StateFilterFlicker : BaseMonoBehaviour
{
	public enum eType
	{
		NORMAL ,
		ATTACK ,
	}

	private delegate void f();

	//! 画像コンポーネント
	private UIWidget m_widget;

	//! 色
	private Color m_color;

	private float m_time;

	private float m_timer;

	private bool m_bPlay;

	private f m_update;

	protected override void _Start()
	{
		m_widget = GetComponent<UIWidget>();
		if( (bool)m_widget )
		{
			m_color = m_widget.color;
		}

		m_bPlay = false;
	}

	public void Play( eType i_type )
	{
		m_bPlay = true;
		m_timer = 0.0f;
		// Starts fully transparent so the fade-in begins at zero.
		m_widget.color = new Color( m_color.r , m_color.g , m_color.b , 0.0f );

		if( i_type == eType.ATTACK )
		{
			m_time = DungeonDefine.STATE_EFFECT_ATTACK_TIME;
			m_update = new f( UpdateAttack );
		}
		else
		if( i_type == eType.NORMAL )
		{
			m_time = DungeonDefine.STATE_EFFECT_NORMAL_TIME;
			m_update = new f( UpdateNormal );
		}
	}

	public void Stop()
	{
		m_bPlay = false;
		m_update = new f( UpdateNone );
	}

	public bool IsPlay()
	{
		return m_bPlay;
	}

	private void UpdateNone()
	{

	}

	private void UpdateAttack()
	{
		// ATTACK splits its duration into four equal parts (in, out, in, out), giving two flashes.
		// With a 1.0 duration, at 0.375 seconds the alpha is Lerp(1,0,0.5) = 0.5.
		float time = m_time / 4.0f;

		m_timer += Time.deltaTime;
		if( m_timer > m_time )
		{
			m_bPlay = false;
			m_widget.color = new Color( m_color.r , m_color.g , m_color.b , 0.0f );
			return;
		}

		float value = 0.0f;
		if( m_timer < time * 1 )
		{
			value = Mathf.Lerp( 0.0f , 1.0f , m_timer / time );
		}
		else
		if( m_timer < time * 2 )
		{
			value = Mathf.Lerp( 1.0f , 0.0f , (m_timer - time * 1) / time );
		}
		else
		if( m_timer < time * 3 )
		{
			value = Mathf.Lerp( 0.0f , 1.0f , (m_timer - time * 2) / time );
		}
		else
		{
			value = Mathf.Lerp( 1.0f , 0.0f , (m_timer - time * 3) / time );
		}

		m_widget.color = new Color( m_color.r , m_color.g , m_color.b , value );
	}

	private void UpdateNormal()
	{
		// NORMAL gives one flash: it fades in over the first half and fades out over the second.
		float time = m_time / 2.0f;

		m_timer += Time.deltaTime;
		if( m_timer > m_time )
		{
			m_bPlay = false;
			m_widget.color = new Color( m_color.r , m_color.g , m_color.b , 0.0f );
			return;
		}

		float value = 0.0f;
		if( m_timer < time )
		{
			value = Mathf.Lerp( 0.0f , 1.0f , m_timer / time );
		}
		else
		{
			value = Mathf.Lerp( 1.0f , 0.0f , (m_timer - time) / time );
		}

		m_widget.color = new Color( m_color.r , m_color.g , m_color.b , value );
	}

	protected override void _OnDestroy()
	{
	}

	protected override void _Update()
	{
		if( m_update == null )
		{
			return;
		}
		m_update();
	}
}
