/*
 * Forwards NGUI's OnClick message to onClickDelegate subscribers; emulateClick sends that same
 * message.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
	public delegate void OnClickDelegate();
	public event OnClickDelegate onClickDelegate;

	public UILabel label;

	private void OnClick()
	{
		if (onClickDelegate != null) {
			onClickDelegate();
		}
	}

	public void emulateClick()
	{
		gameObject.SendMessage("OnClick");
	}
}
