// Stand-in for the NGUI UI library (UIPanel, UIRoot), written for this project's build from the callers.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;
	// Stand-in setting: size of the clip region, centred on clipOffset. Zero means not clipped (the screen is the view).
	public Vector2 clipSize;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth;
	[SerializeField] Vector2 mClipOffset;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set
		{
			if (mClipOffset.x == value.x && mClipOffset.y == value.y) return;
			mClipOffset = value;
			if (onClipMove != null) onClipMove(this);
		}
	}

	public Vector2 GetViewSize()
	{
		return (clipSize.x > 0f && clipSize.y > 0f) ? clipSize : new Vector2(Screen.width, Screen.height);
	}

	// Corners of the view in world space: bottom-left, top-left, top-right, bottom-right.
	public Vector3[] worldCorners
	{
		get
		{
			Vector2 half = GetViewSize() * 0.5f;
			float x0 = mClipOffset.x - half.x, x1 = mClipOffset.x + half.x;
			float y0 = mClipOffset.y - half.y, y1 = mClipOffset.y + half.y;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0)), t.TransformPoint(new Vector3(x0, y1)),
				t.TransformPoint(new Vector3(x1, y1)), t.TransformPoint(new Vector3(x1, y0)) };
		}
	}
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
}
