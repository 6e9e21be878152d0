/*
 * Lets this object be dragged with the mouse or touch. On press, it projects the touch start
 * position through the assigned camera to get a screen-space depth. On each drag frame, it moves
 * the object to the world point under the current input position at that depth. Both handlers
 * return early when cam is unset.
 */
using UnityEngine;
using ga;

public class DragAndDrop : BaseMonoBehaviour
{
	private Vector3 m_touchScreenPoint;

	public Camera cam;
	
	/// <summary>
	/// 開始.
	/// </summary>
	protected override void _Start()
	{
	}

	/// <summary>
	/// 終了.
	/// </summary>
	protected override void _OnDestroy()
	{
	}

	/// <summary>
	/// 更新.
	/// </summary>
	protected override void _Update()
	{
	}

	/// <summary>
	/// 固定時間更新.
	/// </summary>
	protected override void _FixedUpdate()
	{
	}

	/// <summary>
	/// 後更新.
	/// </summary>
	protected override void _LateUpdate()
	{
	}
	
	private
		void OnMouseDown()
	{
		Debug.Log ("OnMouseDown");

		if(cam == null)
		{
			return;
		}
		// Only the z of this projected point is used later, as the distance from the camera at
		// which the object is dragged.
		m_touchScreenPoint = cam.WorldToScreenPoint(InputManager.instance.inputData.touchStartPosition);
	}
	
	private
		void OnMouseDrag()
	{
		Debug.Log ("OnMouseDrag");
		if(cam == null)
		{
			return;
		}

		Debug.Log("x:"+InputManager.instance.inputData.position.x);
		Debug.Log("y:"+InputManager.instance.inputData.position.y);
		Debug.Log("z:"+InputManager.instance.inputData.position.z);

		//スクリーン座標をワールド座標に変換
		Vector3	aScreenPos = InputManager.instance.inputData.position;

		// Reusing the depth from the press keeps the object at a fixed distance, so it slides in a
		// plane facing the camera. ScreenToWorldPoint reads z as that distance.
		aScreenPos.z = m_touchScreenPoint.z;
		Vector3	aWorldPos = cam.ScreenToWorldPoint(aScreenPos);

		transform.position = aWorldPos;

		Debug.Log("-----cube start-----");
		Debug.Log("x:"+transform.position.x);
		Debug.Log("y:"+transform.position.y);
		Debug.Log("z:"+transform.position.z);
		Debug.Log("-----cube end-----");
	}
}
