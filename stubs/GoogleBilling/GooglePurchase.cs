// Stand-in for the Google Play in-app billing plugin's (Prime31) data classes GooglePurchase, GoogleSkuInfo and
// Prime31.Utils.logObject: plain holders filled by the GoogleIAB stand-in.
using System.Collections;

public class GooglePurchase
{
	public string productId;

	public override string ToString() { return "GooglePurchase productId: " + productId; }
}

public class GoogleSkuInfo
{
	public string productId, title, description, price, type;

	public override string ToString() { return string.Format("GoogleSkuInfo {0} ({1}) \"{2}\" {3}: {4}", productId, type, title, price, description); }
}

namespace Prime31
{
	public static class Utils
	{
		public static void logObject(object obj)
		{
			if (obj is IEnumerable && !(obj is string)) { foreach (object o in (IEnumerable)obj) UnityEngine.Debug.Log(o); }
			else UnityEngine.Debug.Log(obj);
		}
	}
}
