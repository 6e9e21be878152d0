/*
 * Slides an enemy's local position from a start point to an end point over a fixed time.
 * StartLerpPosition records both points and a speed and enters the moving state. The owner must
 * then call _Update with each frame's time, which advances a timer and interpolates until the
 * fraction reaches 1.
 */
using UnityEngine;
using ga;

public class MoveObjectEnemy : BaseMonoBehaviour
{
	//----------
	private enum MoveState
	{
		NONE,
		POSITION,
	}

	private MoveState	m_state;
	private Vector3		m_startPosition;
	private Vector3		m_endPosition;
	private float		m_moveSpeed				= 1.0f;	// 移動スピード
	private float		MOVE_SPEED_DEFAULT		= 1.0f;	// 標準の速度
	private float		m_timerTotal;					// トータルタイマー
	public float		MOVE_SPEED_TAP			= 0.5f;	// タップから移動する速度

	//----------
	// 初期化
	protected override void _Start()
	{
		m_state				= MoveState.NONE;
		m_timerTotal		= 0;
	}

	protected override void _OnDestroy()
	{
	}
	
	public void _Update( float i_time )
	{
		switch( m_state )
		{
			case MoveState.POSITION:
			{
				m_timerTotal += i_time;
				
				// t is the fraction of the move done. At tap speed 1/0.5 = 2, t is 0.6 after 0.3 s
				// in total, and the whole move takes 0.5 s.
				float t = ( m_moveSpeed * m_timerTotal );

				// Clamping to 1 lands exactly on the end point, and returning to NONE lets a new
				// move start.
				if ( t >= 1 )
				{
					m_state = MoveState.NONE;
					t = 1;
				}
				// Vector3
				transform.localPosition = Vector3.Lerp( m_startPosition, m_endPosition, t );
				break;
			}
		}
	}
	//----------
	// FixedUpdate
	protected override void _FixedUpdate()
	{
	}
	//----------
	// LateUpdate
	protected override void _LateUpdate()
	{
			
	}

	//----------
	// 移動開始
	public void StartLerpPosition( Vector3 i_startPositon, Vector3 i_endPosition, bool i_isRepeat = false )
	{
		// A call made during a move is ignored, not queued.
		if ( m_state != MoveState.NONE ) return;
		
		m_timerTotal		= 0;
		
		m_startPosition		= i_startPositon;
		m_endPosition  		= i_endPosition;
		
		m_state = MoveState.POSITION;
		// Speed is the inverse of the duration. Repeat moves take InputManager's repeatNormalTime
		// seconds, and tap moves take MOVE_SPEED_TAP seconds.
		m_moveSpeed			= ( i_isRepeat == true ) ? MOVE_SPEED_DEFAULT / InputManager.instance.repeatNormalTime : MOVE_SPEED_DEFAULT / MOVE_SPEED_TAP;
	}
	//---------------------------------
	// Getter
	//---------------------------------
	// 行き先を追っている途中か
	public bool IsLerpPosition()
	{
		return ( m_state == MoveState.POSITION );
	}
	// 行動中か
	public bool IsMove()
	{
		return IsLerpPosition();
	}
	//---------------------------------
}
