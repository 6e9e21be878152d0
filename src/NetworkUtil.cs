using UnityEngine;

namespace ga
{
	public static class NetworkUtil
	{
		// true while the device has any network (mobile data or LAN).
		public static bool isConnected
		{
			get { return Application.internetReachability != NetworkReachability.NotReachable; }
		}
	}
}
