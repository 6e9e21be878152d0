// Stand-in for the NGUI UI library (UIScrollView, UIProgressBar, UISlider, UIScrollBar), written for this project's build
// from the callers. The scroll view moves its transform against its panel's clip offset; it draws nothing and has no drag input.
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;

	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider { }

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public UIProgressBar verticalScrollBar;

	UIPanel mPanel;

	UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }
	bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }
	bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	// Moves the content; the clip offset moves the other way, so the view stays where it is on screen.
	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 offset = panel.clipOffset;
		panel.clipOffset = new Vector2(offset.x - relative.x, offset.y - relative.y);
		UpdateScrollbars();
	}

	// Shows the top-left of the content.
	public void ResetPosition()
	{
		SetDragAmount(0f, 0f);
	}

	// Moves to where the scroll bar value says.
	public void UpdatePosition()
	{
		if (verticalScrollBar == null) return;
		float x, y;
		if (GetDragAmount(out x, out y)) SetDragAmount(x, verticalScrollBar.value);
	}

	public void UpdateScrollbars()
	{
		float x, y;
		if (verticalScrollBar != null && GetDragAmount(out x, out y)) verticalScrollBar.value = y;
	}

	// Brings the view back inside the content on the given axes; content smaller than the view is shown from its top-left.
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		Vector2 min, max;
		if (!GetBounds(out min, out max)) return false;
		Vector2 size = panel.GetViewSize(), offset = panel.clipOffset;
		Vector3 rel = Vector3.zero;
		if (horizontal && canMoveHorizontally)
		{
			float left = offset.x - size.x * 0.5f;
			float target = (max.x - min.x <= size.x || left < min.x) ? min.x : Mathf.Min(left, max.x - size.x);
			rel.x = left - target;
		}
		if (vertical && canMoveVertically)
		{
			float top = offset.y + size.y * 0.5f;
			float target = (max.y - min.y <= size.y || top > max.y) ? max.y : Mathf.Max(top, min.y + size.y);
			rel.y = top - target;
		}
		if (rel.x == 0f && rel.y == 0f) return false;
		MoveRelative(rel);
		return true;
	}

	// 0..1 on each movable axis: 0 shows the left/top end of the content, 1 the right/bottom end.
	void SetDragAmount(float x, float y)
	{
		Vector2 min, max;
		if (!GetBounds(out min, out max)) return;
		Vector2 size = panel.GetViewSize(), offset = panel.clipOffset;
		Vector3 rel = Vector3.zero;
		if (canMoveHorizontally) rel.x = offset.x - size.x * 0.5f - Mathf.Lerp(min.x, Mathf.Max(min.x, max.x - size.x), x);
		if (canMoveVertically) rel.y = offset.y + size.y * 0.5f - Mathf.Lerp(max.y, Mathf.Min(max.y, min.y + size.y), y);
		MoveRelative(rel);
	}

	bool GetDragAmount(out float x, out float y)
	{
		x = y = 0f;
		Vector2 min, max;
		if (!GetBounds(out min, out max)) return false;
		Vector2 size = panel.GetViewSize(), offset = panel.clipOffset;
		float rangeX = max.x - min.x - size.x, rangeY = max.y - min.y - size.y;
		if (rangeX > 0f) x = Mathf.Clamp01((offset.x - size.x * 0.5f - min.x) / rangeX);
		if (rangeY > 0f) y = Mathf.Clamp01((max.y - (offset.y + size.y * 0.5f)) / rangeY);
		return true;
	}

	// Bounds of the active widgets below this object, in this object's space.
	bool GetBounds(out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		AddBounds(transform, ref min, ref max);
		return min.x <= max.x;
	}

	void AddBounds(Transform parent, ref Vector2 min, ref Vector2 max)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			UIWidget w = child.GetComponent<UIWidget>();
			if (w != null)
			{
				Vector2 a, b;
				w.GetLocalRect(out a, out b);
				foreach (Vector3 corner in new Vector3[] { new Vector3(a.x, a.y), new Vector3(b.x, b.y), new Vector3(a.x, b.y), new Vector3(b.x, a.y) })
				{
					Vector3 p = transform.InverseTransformPoint(child.TransformPoint(corner));
					min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
					max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
				}
			}
			AddBounds(child, ref min, ref max);
		}
	}
}
