// Part of the small working replacement for the NGUI asset (outside code that can't be had), written from its callers.
using UnityEngine;

// The scene places the grid's children itself.
public class UIGrid : MonoBehaviour
{
}

public class UIAtlas : MonoBehaviour
{
}

public class UIScrollView : MonoBehaviour
{
	[System.NonSerialized] private UIPanel mPanel;
	[System.NonSerialized] private Vector3 mStartPosition;
	[System.NonSerialized] private Vector2 mStartOffset;

	public UIPanel panel
	{
		get {
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	private void Awake ()
	{
		mStartPosition = transform.localPosition;
		if (panel != null) mStartOffset = panel.clipOffset;
	}

	/// <summary>
	/// Puts the object back at the local position and clip offset it had in Awake, while NGUI's
	/// ResetPosition moves the content to its top-left corner by its bounds.
	/// </summary>
	public void ResetPosition ()
	{
		transform.localPosition = mStartPosition;
		if (panel != null) panel.clipOffset = mStartOffset;
	}
}

public class UICenterOnChild : MonoBehaviour
{
	public void CenterOn (Transform target)
	{
		UIScrollView view = null;
		for (Transform t = transform; t != null && view == null; t = t.parent) view = t.GetComponent<UIScrollView>();
		UIPanel p = view != null ? view.panel : null;
		if (p == null || target == null) return;

		Vector3[] corners = p.worldCorners;
		Vector3 center = (corners[0] + corners[2]) * 0.5f;
		Transform pt = p.cachedTransform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(center);
		offset.z = 0f;

		pt.localPosition = pt.localPosition - offset;
		Vector2 clip = p.clipOffset;
		clip.x += offset.x;
		clip.y += offset.y;
		p.clipOffset = clip;
	}
}
