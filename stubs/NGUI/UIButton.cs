// Stand-in for the NGUI UI library (UIButton, UIButtonScale, EventDelegate), written for this project's build from the callers.
using System.Collections.Generic;
using UnityEngine;

// Serialized as NGUI does (a target behaviour and its method), so Instantiate copies it onto the copy's target.
[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	[SerializeField] Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	public void Execute() { if (mCallback != null) mCallback(); }

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		EventDelegate d = new EventDelegate(callback);
		list.Add(d);
		return d;
	}

	// Runs a copy of the list, so a callback may change the list.
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

// Clicks arrive as the "OnClick" message (see UICamera). The state picks which sprite name the UISprite on this object shows.
public class UIButton : MonoBehaviour
{
	enum State { Normal, Pressed, Disabled }

	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite;

	[SerializeField] string mNormalSprite;
	[SerializeField] string mPressedSprite;
	[SerializeField] string mDisabledSprite;
	State mState = State.Normal;

	public string normalSprite { get { return mNormalSprite; } set { mNormalSprite = value; if (mState == State.Normal) ShowSprite(); } }
	public string pressedSprite { get { return mPressedSprite; } set { mPressedSprite = value; if (mState == State.Pressed) ShowSprite(); } }
	public string disabledSprite { get { return mDisabledSprite; } set { mDisabledSprite = value; if (mState == State.Disabled) ShowSprite(); } }

	// Off when the component or its collider is off; setting it turns the collider (or, without one, the component) on or off.
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			BoxCollider c = GetComponent<BoxCollider>();
			return c == null || c.enabled;
		}
		set
		{
			if (isEnabled == value) return;
			BoxCollider c = GetComponent<BoxCollider>();
			if (c != null) c.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	void Awake()
	{
		UISprite sprite = GetComponent<UISprite>();
		if (mNormalSprite == null && sprite != null) mNormalSprite = sprite.spriteName;
	}

	void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal);
	}

	void OnClick()
	{
		if (!isEnabled) return;
		UIButton prev = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = prev;
	}

	void SetState(State state)
	{
		mState = state;
		ShowSprite();
	}

	void ShowSprite()
	{
		string name = mState == State.Pressed ? mPressedSprite : mState == State.Disabled ? mDisabledSprite : mNormalSprite;
		UISprite sprite = GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(name)) sprite.spriteName = name;
	}
}

// Scales the object while it is pressed.
public class UIButtonScale : MonoBehaviour
{
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);

	Vector3 mScale;
	bool mHasScale;

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (!mHasScale) { mScale = transform.localScale; mHasScale = true; }
		transform.localScale = isPressed ? new Vector3(mScale.x * pressed.x, mScale.y * pressed.y, mScale.z * pressed.z) : mScale;
	}
}
