using System.Collections;
using UnityEngine;

//-----------------------------------------------
/*!
  * @brief GET through WWW with a timeout; the reply goes to the handler the caller set
  */
//-----------------------------------------------
public class HttpClientMono : MonoBehaviour
{
	public delegate IEnumerator Handler( WWW i_www );

	public float timeout = 20.0f;		// seconds
	public Handler onSuccess = null;
	public Handler onFailed = null;
	public Handler onTimeout = null;

	private bool m_isDone = false;
	private int m_requestNo = 0;		// a newer request makes an older one drop its result

	public bool isDone {
		get { return m_isDone; }
	}

	// isDone turns false at once, before the caller starts the coroutine.
	public IEnumerator requestGET( string i_url )
	{
		m_isDone = false;
		m_requestNo++;
		return RequestGET( i_url, m_requestNo );
	}

	private IEnumerator RequestGET( string i_url, int i_requestNo )
	{
		WWW www = new WWW( i_url );
		float startTime = Time.realtimeSinceStartup;
		while( !www.isDone ) {
			if( Time.realtimeSinceStartup - startTime >= timeout ) {
				break;
			}
			yield return null;
		}
		if( i_requestNo != m_requestNo ) {
			www.Dispose();
			yield break;
		}

		Handler handler;
		if( !www.isDone ) {
			handler = onTimeout;
		} else if( !string.IsNullOrEmpty( www.error ) ) {
			Debug.LogWarning( "HttpClientMono error:" + www.error );
			handler = onFailed;
		} else {
			handler = onSuccess;
		}
		if( handler != null ) {
			yield return handler( www );
		}
		www.Dispose();
		if( i_requestNo == m_requestNo ) {
			m_isDone = true;
		}
	}
}
