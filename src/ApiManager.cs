/*
 * Loads the ApiObject resource on first use into a shared field and returns its KeyAPI or
 * SystemTimeAPI component; whichever getter runs first performs the load.
 */
using UnityEngine;

public class ApiManager : ga.SingletonMono<ApiManager> {
	private GameObject m_apiObj;
	public KeyAPI GetApiKey {
		get {
			if ( m_apiObj == null ) {
				m_apiObj = ga.SingletonMono<ResourceManager>.instance.Load("ApiObject") as GameObject;
			}
			return m_apiObj.GetComponent<KeyAPI>();
		}
	}
	public SystemTimeAPI GetApiSystemTime {
		get {
			if ( m_apiObj == null ) {
				m_apiObj = ga.SingletonMono<ResourceManager>.instance.Load("ApiObject") as GameObject;
			}
			return m_apiObj.GetComponent<SystemTimeAPI>();
		}
	}
}
