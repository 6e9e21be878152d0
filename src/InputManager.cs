using UnityEngine;

namespace ga
{
	/// <summary>
	/// Touch state of the current frame, filled by InputManager from the first mouse button (a
	/// finger on the device). Screen coordinates.
	/// </summary>
	public class InputData
	{
		public bool		isUp;				// released this frame
		public bool		isRepeat;			// held for InputManager.REPEAT_START_TIME or longer
		public int		tapCount;			// 1 on the release of a short touch that did not flick
		public bool		isFlickDistance;	// moved at least the flick distance since the press
		public Vector3	position;
		public Vector3	touchStartPosition;

		internal bool	m_isTouch;			// a press is being followed
		internal float	m_touchStartTime;

		/// <summary>
		/// Drops this frame's results and the touch in progress; a held finger counts again only
		/// after it is lifted and pressed anew.
		/// </summary>
		public void clear()
		{
			isUp			= false;
			isRepeat		= false;
			tapCount		= 0;
			isFlickDistance	= false;
			m_isTouch		= false;
		}
	}

	public class InputManager : SingletonMono<InputManager>
	{
		private const float REPEAT_START_TIME	= 0.4f;		// seconds held before isRepeat
		private const float FLICK_DISTANCE		= 30f;		// pixels

		// Seconds one repeated move takes (a tapped move takes MoveObjectPlayer.MOVE_SPEED_TAP).
		public float repeatNormalTime = 0.25f;

		private InputData m_inputData = new InputData();

		public InputData inputData
		{
			get { return m_inputData; }
		}

		private void Update()
		{
			InputData data = m_inputData;
			data.isUp = false;
			data.tapCount = 0;
			data.position = Input.mousePosition;

			if( Input.GetMouseButtonDown( 0 ) ) {
				data.m_isTouch = true;
				data.m_touchStartTime = Time.time;
				data.touchStartPosition = data.position;
			}
			if( !data.m_isTouch ) {
				data.isRepeat = false;
				data.isFlickDistance = false;
				return;
			}

			data.isFlickDistance = ( data.position - data.touchStartPosition ).magnitude >= FLICK_DISTANCE;
			if( Input.GetMouseButton( 0 ) ) {
				data.isRepeat = ( Time.time - data.m_touchStartTime ) >= REPEAT_START_TIME;
				return;
			}

			// Released.
			data.isUp = true;
			if( !data.isRepeat && !data.isFlickDistance ) {
				data.tapCount = 1;
			}
			data.isRepeat = false;
			data.m_isTouch = false;
		}
	}
}
