using System.Collections;
using UnityEngine;

//-----------------------------------------------
/*!
  * @brief Base of the game server API clients: one GET through WWW, result kept in state
  */
//-----------------------------------------------
public abstract class BaseAPIVege : MonoBehaviour
{
	public enum State
	{
		NONE,
		CONNECTING,
		SUCCESS,
		TIMEOUT,
		FAILED,
	}

	private static readonly float TIME_OUT = 20.0f;		// seconds

	private State m_state = State.NONE;
	private int m_requestNo = 0;		// a newer request makes an older one drop its result

	public State state {
		get { return m_state; }
	}

	public bool isDone {
		get { return m_state == State.SUCCESS || m_state == State.TIMEOUT || m_state == State.FAILED; }
	}

	public bool isError {
		get { return m_state == State.TIMEOUT || m_state == State.FAILED; }
	}

	public void reset()
	{
		m_requestNo++;
		m_state = State.NONE;
	}

	// The state is set to CONNECTING at once, before the caller starts the coroutine.
	public IEnumerator request()
	{
		reset();
		m_state = State.CONNECTING;
		return Connect( m_requestNo );
	}

	private IEnumerator Connect( int i_requestNo )
	{
		string url = AppUtil.GetBaseUrl( GetEndPoint() );
		WWW www = new WWW( url );
		float startTime = Time.realtimeSinceStartup;
		while( !www.isDone ) {
			if( Time.realtimeSinceStartup - startTime >= TIME_OUT ) {
				break;
			}
			yield return null;
		}

		if( i_requestNo == m_requestNo ) {
			if( !www.isDone ) {
				Debug.LogWarning( "API TimeOut:" + url );
				m_state = State.TIMEOUT;
			} else if( !string.IsNullOrEmpty( www.error ) || !Parse( www.text ) ) {
				Debug.LogWarning( "API Failed:" + url + " " + www.error );
				m_state = State.FAILED;
			} else {
				m_state = State.SUCCESS;
			}
		}
		www.Dispose();
	}

	// Endpoint under AppUtil.GetBaseUrl
	protected abstract string GetEndPoint();

	// Reads the reply; false when it is not understood
	protected abstract bool Parse( string i_text );
}
