/*
 * Fits this camera's viewport to the screen rectangle between two world-space markers, as seen by
 * a source camera. It also sets the orthographic size from that rectangle's height, and runs each
 * LateUpdate, in edit mode as well.
 */
using UnityEngine;

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// The rect is in 0–1 viewport units; its y comes from br.y because screen y grows
			// upward. On a 1000 by 500 screen, tl at (100, 400) and br at (300, 100) give rect
			// (0.1, 0.2, 0.2, 0.6) and size fullSize times 0.6.
			var rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
			var size = fullSize * rect.height;

			// Both values are assigned only when they change.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
