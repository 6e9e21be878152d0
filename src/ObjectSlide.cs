/*
 * Slides the object along its local y axis between two resting states, up and down. PlayAnim
 * starts a move only when the requested state differs from the current one, measuring from the
 * current position. _Update then advances the move linearly over m_moveTime until it stops at the
 * full distance. Reset returns the object to the position captured in _Start and to the up state.
 */
using UnityEngine;

public class ObjectSlide : BaseMonoBehaviour {

	public float m_moveTime = 0.1f;
	public int m_moveDistance = 200;

	private bool m_isPlaying;
	public bool m_isDownSlide;
	private float m_direction;
	private float m_totalTime;
	private Vector3 m_resetPosition;
	private Vector3 m_basePosition;
	
	// Use this for initialization
	protected override void _Start () {
		m_isPlaying = false;
		m_totalTime = 0;
		m_resetPosition = this.gameObject.transform.localPosition;
	}
	
	// Update is called once per frame
	protected override void _Update () {
		if( !m_isPlaying ){
			return;
		}
		
		m_totalTime += Time.deltaTime;
		float value = m_totalTime / m_moveTime;
		if( value >= 1 ){
			value = 1;
			m_isPlaying = false;
		}
		
		// With m_moveTime 0.1 and m_moveDistance 200, a down slide is 100 units below the base
		// after 0.05 seconds and stops at 200 below it; x and z stay at the base.
		this.gameObject.transform.localPosition = new Vector3( m_basePosition.x, m_basePosition.y + m_direction * m_moveDistance * value, m_basePosition.z );
	}

	public void PlayAnim( bool i_isDownSlide ){
		if( i_isDownSlide == m_isDownSlide ){
			return;
		}
		m_isPlaying = true;
		m_totalTime = 0;
		m_isDownSlide = !m_isDownSlide;
		m_direction = m_isDownSlide ? -1.0f : 1.0f;
		// The base is the position at the time of the call, so reversing mid-slide moves the full
		// distance from wherever the object is.
		m_basePosition = this.gameObject.transform.localPosition;
	}

	public void StopAnim()
	{
		m_isPlaying = false;
	}

	public bool IsPlaying(){
		return m_isPlaying;
	}

	public void Reset(){
		Debug.Log("reset");
		this.gameObject.transform.localPosition = m_resetPosition;
		m_isDownSlide = false;
		m_isPlaying = false;
		m_totalTime = 0;
	}
}
