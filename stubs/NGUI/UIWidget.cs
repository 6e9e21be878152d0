// Stand-in for the NGUI UI library (UIWidget, UILabel, UISprite, UIAtlas), written for this project's build from the callers.
// Widgets hold what the code sets and draw nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth;

	public Color color { get { return mColor; } set { mColor = value; } }
	public float alpha { get { return mColor.a; } set { mColor.a = Mathf.Clamp01(value); } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(0, value); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(0, value); } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	// Rectangle in the widget's local space; the pivot point sits at the origin.
	internal void GetLocalRect(out Vector2 min, out Vector2 max)
	{
		int p = (int)mPivot;
		min = new Vector2(-(p % 3) * 0.5f * mWidth, -(1f - (p / 3) * 0.5f) * mHeight);
		max = new Vector2(min.x + mWidth, min.y + mHeight);
	}
}

public class UILabel : UIWidget
{
	[SerializeField] protected string mText = string.Empty;
	[SerializeField] protected int mFontSize = 20;

	// The label resizes to its text: one font size per character, colour tags such as [ff0000] and [-] not counted.
	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? string.Empty;
			string[] lines = System.Text.RegularExpressions.Regex.Replace(mText, @"\[([0-9a-fA-F]{6}|-)\]", "").Split('\n');
			int longest = 0;
			foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
			width = longest * mFontSize;
			height = lines.Length * mFontSize;
		}
	}
}

public class UISprite : UIWidget
{
	[SerializeField] protected UIAtlas mAtlas;
	[SerializeField] protected string mSpriteName;
	[SerializeField] protected float mFillAmount = 1f;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

public class UIAtlas : MonoBehaviour
{
	// When set, sprites using this atlas draw from the replacement instead.
	public UIAtlas replacement;
}
