// Part of the small working replacement for the NGUI asset (outside code that can't be had), written from its callers.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate (GameObject go);

	public VoidDelegate onClick;

	private void OnClick ()
	{
		if (onClick != null) onClick(gameObject);
	}

	public static UIEventListener Get (GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}
