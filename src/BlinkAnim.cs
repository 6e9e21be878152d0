/*
 * Cycles a widget's colour through the m_data entries. Each entry fades linearly into the next
 * over its m_interval seconds, wrapping around at the end. Play sets up the first pair, and Update
 * advances while the state is PLAYING.
 */
using UnityEngine;

public class BlinkAnim : MonoBehaviour
{
	public enum eState
	{
		STOP,
		PLAYING
	};

	[System.Serializable]
	public class Data
	{
		public float m_interval;
		public Color m_color;

		public Data()
		{
			this.m_color = Color.white;
		}
	}

	public Data[] m_data;
	
	private BlinkAnim.eState m_state;
	private float m_fadeTime;
	private float m_passedFadeTime;
	private UIWidget m_widget;
	private int m_dataIndex;
	/// <summary>
	/// A working pair: [0] is the entry fading out and [1] is its target.
	/// </summary>
	private Data[] m_workData = new Data[ 2 ];
	
	
	// 初期化
	void Start()
	{
		Initialize();
	}

	private void Initialize()
	{
		if( m_widget != null )
		{
			return;
		}

		m_state = eState.STOP;

		// Uses an existing UISprite, otherwise adds a plain UIWidget. The m_widget check above
		// makes repeated calls do nothing.
		UISprite spr = this.gameObject.GetComponent<UISprite>();

		if( spr != null )
		{
			m_widget = spr;
		}
		else
		{
			m_widget = gameObject.AddComponent<UIWidget>();
		}
	}


	// 更新関数
	void Update()
	{
		if( m_state == eState.STOP )
		{
			return;
		}		

		Color		col = Color.white;

		m_passedFadeTime += Time.deltaTime;
		
		// Once the interval has elapsed, the colour snaps to the target and the pair moves on by
		// one, wrapping. For example, with three entries, index 2 pairs with 0.
		if( m_passedFadeTime >= m_fadeTime )
		{
			col = m_workData[1].m_color;
			
			m_dataIndex++;
			
			if( m_dataIndex >= m_data.Length )
			{
				m_dataIndex = 0;
			}

			int idx = m_dataIndex+1;

			if( idx >= m_data.Length )
			{
				idx = 0;
			}

			m_workData[ 0 ] = m_data[ m_dataIndex ];
			m_workData[ 1 ] = m_data[ idx ];

			// 初めに戻す
			m_passedFadeTime = 0;
			m_fadeTime = m_workData[ 0 ].m_interval;
		}
		else
		{
			col.r = CalcColor( m_workData[ 0 ].m_color.r, m_workData[ 1 ].m_color.r );
			col.g = CalcColor( m_workData[ 0 ].m_color.g, m_workData[ 1 ].m_color.g );
			col.b = CalcColor( m_workData[ 0 ].m_color.b, m_workData[ 1 ].m_color.b );
			col.a = CalcColor( m_workData[ 0 ].m_color.a, m_workData[ 1 ].m_color.a );
		}

		m_widget.color = col;
	}

	public void Play()
	{
		Initialize();

		m_dataIndex = 0;
		m_passedFadeTime = 0;

		// Requires at least one entry; a single entry pairs with itself, so the colour stays
		// constant.
		m_workData[ 0 ] = m_data[ 0 ];

		if( m_data.Length > 1 )
		{
			m_workData[ 1 ] = m_data[ 1 ];
		}
		else
		{
			m_workData[ 1 ] = m_data[ 0 ]; 
		}

		m_fadeTime = m_workData[ 0 ].m_interval;
		m_widget.color = m_data[ 0 ].m_color;

		m_state = eState.PLAYING;
	}
	
	public bool IsPlaying()
	{
		return ( m_state == eState.PLAYING )? true : false;
	}
	
	public void Stop()
	{
		m_state = eState.STOP;
	}

	float CalcColor( float i_start, float i_target )
	{
		// Linear blend, clamped to 0..1. For example, start 0 and target 1 with 0.25 s passed of a
		// 1 s interval gives 0.25. An interval of 0 never reaches here, because the >= check in
		// Update fires first.
		return Mathf.Clamp01( i_start + ( i_target - i_start ) * ( m_passedFadeTime / m_fadeTime ) );
	}
}
