using UnityEngine;

namespace ga
{
	/// <summary>
	/// The one live component of T. instance returns the one in the scene, or makes it on a new
	/// GameObject. A manager on its own root object is kept across scene changes, so it keeps the
	/// data loaded in Title; one inside a scene's UI tree goes with its scene.
	/// initializeSingleton runs once per instance.
	/// </summary>
	public class SingletonMono<T> : MonoBehaviour where T : SingletonMono<T>
	{
		private static T s_instance;
		private bool m_bInitialized = false;

		public static T instance
		{
			get
			{
				if( s_instance == null ) {
					T found = FindObjectOfType<T>();
					if( found == null ) {
						found = new GameObject( typeof(T).Name ).AddComponent<T>();
					}
					found.SetupInstance();
				}
				return s_instance;
			}
		}

		protected virtual void initializeSingleton()
		{
		}

		private void Awake()
		{
			// A second copy gives way to the live one.
			if( s_instance != null && s_instance != this ) {
				Destroy( this );
				return;
			}
			SetupInstance();
		}

		private void SetupInstance()
		{
			s_instance = (T)this;
			if( transform.parent == null ) {
				DontDestroyOnLoad( gameObject );
			}
			if( !m_bInitialized ) {
				m_bInitialized = true;
				initializeSingleton();
			}
		}
	}
}
