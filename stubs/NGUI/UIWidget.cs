// Part of the small working replacement for the NGUI asset (outside code that can't be had), written from its callers.
using UnityEngine;

public class UIWidget : UIRect
{
	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	public Color color { get { return mColor; } set { mColor = value; } }
	public int width { get { return mWidth; } set { mWidth = value; } }
	public int height { get { return mHeight; } set { mHeight = value; } }
	public int depth { get { return mDepth; } set { mDepth = value; } }

	public float alpha
	{
		get { return mColor.a; }
		set {
			Color c = mColor;
			c.a = value;
			mColor = c;
		}
	}

	public UIPanel panel
	{
		get { return UIPanel.Find(cachedTransform); }
	}

	public float finalAlpha
	{
		get {
			UIPanel p = panel;
			return p != null ? alpha * p.finalAlpha : alpha;
		}
	}
}
