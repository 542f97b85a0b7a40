// Part of the small working replacement for the NGUI asset (outside code that can't be had), written from its callers.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] private float mAlpha = 1f;
	[SerializeField] private Vector2 mClipOffset;
	[SerializeField] private Vector2 mClipSize;

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public Vector2 clipSize { get { return mClipSize; } set { mClipSize = value; } }

	public float finalAlpha
	{
		get {
			UIPanel p = Find(cachedTransform.parent);
			return p != null ? mAlpha * p.finalAlpha : mAlpha;
		}
	}

	/// <summary>
	/// Always built from clipOffset and clipSize, so a zero size gives four equal points, while
	/// NGUI uses the camera's view for a panel that does not clip.
	/// </summary>
	public Vector3[] worldCorners
	{
		get {
			float x0 = mClipOffset.x - mClipSize.x * 0.5f, x1 = mClipOffset.x + mClipSize.x * 0.5f;
			float y0 = mClipOffset.y - mClipSize.y * 0.5f, y1 = mClipOffset.y + mClipSize.y * 0.5f;
			Transform t = cachedTransform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x0, y0, 0f)),
				t.TransformPoint(new Vector3(x0, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y1, 0f)),
				t.TransformPoint(new Vector3(x1, y0, 0f))
			};
		}
	}

	internal static UIPanel Find (Transform t)
	{
		for (; t != null; t = t.parent) {
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
		}
		return null;
	}
}
