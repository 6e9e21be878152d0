/*
 * Animates this object's local position or local rotation, one at a time, driven by an outside
 * call to _Update. StartLerpPosition and StartSlerpRotation set start and end values and a speed,
 * and both are ignored while any move is running. _Update advances a timer and interpolates until
 * the fraction reaches 1. A position move through a door also starts a screen fade-out on its
 * first frame and a fade-in on the frame it completes.
 */
using UnityEngine;
using ga;

public class MoveObjectPlayer : BaseMonoBehaviour
{
	//----------
	// ステート
	private enum MoveState
	{
		NONE,		// なし
		POSITION,	// 位置
		ROTATE,		// 回転
	}

	//---------------
	private MoveState	m_state;				// 状態
	private Vector3		m_startPosition;		// 位置(開始)
	private Vector3		m_endPosition;			// 位置(終了)
	private Quaternion	m_startRotation;		// 回転(開始)
	private Quaternion	m_endRotation;			// 回転(終了)
	private float		m_moveSpeed				= 1.0f;	// 移動スピード
	private float		m_timerTotal;					// トータルタイマー
	private bool		m_isRepeat;						// リピート
	private bool		m_isPassDoor;					// 扉を抜ける
	/// <summary>
	/// Set once the fade-out has started, so the fade-out is issued only once per door move.
	/// </summary>
	private bool		m_isFade;						// フェード
	private float		MOVE_SPEED_DEFAULT		= 1.0f;	// 標準の速度
	public float		MOVE_SPEED_TAP			= 0.5f;	// タップから移動する速度
	public float		m_moveHeight			= 0.05f;// 移動/回転の高さ
	public float		m_moveShakeCount		= 1.0f;

	//----------
	// 初期化
	protected override void _Start()
	{
		m_state				= MoveState.NONE;
		m_timerTotal		= 0;
		m_isRepeat			= false;
		m_isPassDoor		= false;
		m_isFade			= false;
	}
	//----------
	// OnDestroy
	protected override void _OnDestroy() { }
	//----------
	// オール更新
	public void _Update( float i_deltaTime )
	{
		switch( m_state )
		{
			case MoveState.POSITION:
			{
				m_timerTotal += i_deltaTime;
				
				float t1 = ( m_moveSpeed * m_timerTotal );

				if ( t1 >= 1 )
				{
					m_state = MoveState.NONE;
					t1 = 1;
					
					if( m_isPassDoor == true )
					{
						// The fade-in time is a tenth of the speed value. For example, speed 2
						// passes 0.2.
						FadePanel.instance.StartFadeIn( m_moveSpeed / 10 );
					}
				}
				// Vector3
				transform.localPosition = Vector3.Lerp( m_startPosition, m_endPosition, t1 );
				// 扉抜ける
				if ( m_isPassDoor == true )
				{
					// The fade-out fires on the first _Update of a door move, because m_isFade is
					// cleared each time a move starts.
					if( m_isFade == false )
					{
						FadePanel.instance.StartFadeOut( m_moveSpeed / 10 );
						m_isFade = true;
					}
				}
				break;
			}
			// Quaternion
			case MoveState.ROTATE:
			{
				// Rotation advances by Time.deltaTime rather than the i_deltaTime passed in, so it
				// follows the engine's frame time.
				m_timerTotal += Time.deltaTime;
				float t2 = m_moveSpeed * m_timerTotal;
				if( 1.0f <= t2 )
				{
					m_state = MoveState.NONE;
					t2 = 1;
				}
				// The clamped fraction means the last frame passes t2 = 1.
				transform.localRotation = MathUtil.slerpRotateTarget( m_startRotation, m_endRotation, t2 );
				break;
			}
		}
	}
	//----------
	// FixedUpdate
	protected override void _FixedUpdate() { }
	//----------
	// LateUpdate
	protected override void _LateUpdate() { }
	//----------
	// カメラ移動開始 ( Vector.Lerp )
	public void StartLerpPosition( Vector3 i_startPositon, Vector3 i_endPosition, bool i_isRepeat = false, bool i_isPassDoor = false )
	{
		if ( m_state != MoveState.NONE ) return;
		
		m_timerTotal		= 0;
		m_startPosition		= i_startPositon;
		m_endPosition  		= i_endPosition;
		m_state				= MoveState.POSITION;

		m_isRepeat			= i_isRepeat;
		// Door passing follows i_isPassDoor, which turns the fade branches in _Update on or off.
		m_isPassDoor		= i_isPassDoor;
		m_isFade			= false;
		// Speed is the inverse of the duration: repeatNormalTime seconds for repeats, otherwise
		// MOVE_SPEED_TAP. At the default of 0.5 s that gives a speed of 2.
		m_moveSpeed 		= ( m_isRepeat == true ) ? MOVE_SPEED_DEFAULT / InputManager.instance.repeatNormalTime : MOVE_SPEED_DEFAULT / MOVE_SPEED_TAP;
	}
	//----------
	// カメラ移動開始
	public void StartSlerpRotation( Quaternion i_startRotation, Quaternion i_endRotation, bool i_isRepeat = false )
	{
		// Rotation shares the one state with position moves, so it cannot start while a position
		// move runs.
		if ( m_state != MoveState.NONE ) return;

		m_timerTotal		= 0;		
		m_startRotation		= i_startRotation;
		m_endRotation  		= i_endRotation;
		
		m_state				= MoveState.ROTATE;
		m_isRepeat			= i_isRepeat;
		// The door flag is left alone here, because only the POSITION branch reads it.
		m_isFade			= false;
		m_moveSpeed 		= ( m_isRepeat == true ) ? MOVE_SPEED_DEFAULT / InputManager.instance.repeatNormalTime : MOVE_SPEED_DEFAULT / MOVE_SPEED_TAP;
	}
	//---------------------------------
	// Getter
	//---------------------------------
	// 行き先を追っている途中か
	public bool IsLerpPosition()
	{
		return ( m_state == MoveState.POSITION );
	}
	// 行き先を追っている途中か
	public bool IsSlerpRotation()
	{
		return ( m_state == MoveState.ROTATE );
	}
	// 行動中か
	public bool IsMove()
	{
		// True while either kind of move is running.
		return ( IsLerpPosition() || IsSlerpRotation() );
	}
	//---------------------------------
}
