// Part of the small working replacement for the NGUI asset (outside code that can't be had), written from its callers.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
	}

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	public int eventReceiverMask = -1;
}
