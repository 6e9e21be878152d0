// Stand-in for the NGUI UI library (UICamera, NGUITools), written for this project's build from the callers.
// There is no hit testing: a host or test names the object a touch lands on with UICamera.Click.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public GameObject current;
	}

	// Receives the events of touches that land on no object.
	public static GameObject fallThrough;
	public static MouseOrTouch currentTouch;
	// Mouse buttons are -1..-3, touches 0 and up.
	public static int currentTouchID = -100;

	// Stand-in input: a touch with this id pressed and released on go (null: on nothing) sends OnPress(true), OnPress(false) and OnClick.
	public static void Click(GameObject go, int touchID)
	{
		GameObject target = go != null ? go : fallThrough;
		currentTouchID = touchID;
		currentTouch = new MouseOrTouch();
		currentTouch.current = go;
		try
		{
			Notify(target, "OnPress", true);
			Notify(target, "OnPress", false);
			Notify(target, "OnClick", null);
		}
		finally
		{
			currentTouch = null;
			currentTouchID = -100;
		}
	}

	// Sends the message to the components of an active object.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

public static class NGUITools
{
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T c = t.GetComponent<T>();
			if (c != null) return c;
		}
		return null;
	}
}
