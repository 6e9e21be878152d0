using UnityEngine;

/// <summary>
/// Empty component.
/// </summary>
public class WebViewWindow : MonoBehaviour 
{
	#region MonoBehaviour methods.
	void Start () 
	{
	}

	// Update is called once per frame
	void Update () {
	}
	#endregion
}
