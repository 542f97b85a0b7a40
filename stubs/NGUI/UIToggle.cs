// Part of the small working replacement for the NGUI asset (outside code that can't be had), written from its callers.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	private static readonly List<UIToggle> list = new List<UIToggle>();

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public GameObject eventReceiver;
	public string functionName = "OnToggle";

	[System.NonSerialized] private bool mIsActive;
	[System.NonSerialized] private bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { Set(value, false); }
	}

	private void OnEnable () { if (!list.Contains(this)) list.Add(this); }
	private void OnDisable () { list.Remove(this); }

	private void Start ()
	{
		mIsActive = startsActive;
		ShowCheck(mIsActive);
		mStarted = true;
	}

	private void OnClick ()
	{
		if (enabled) value = !value;
	}

	private void Set (bool state, bool fromGroup)
	{
		if (!mStarted) {
			// Before Start only the state is stored; a checked one still unchecks its group.
			if (state && group != 0) ClearGroup();
			startsActive = state;
			ShowCheck(state);
			return;
		}
		if (state == mIsActive) return;
		if (!state && group != 0 && !optionCanBeNone && !fromGroup) return;
		if (state && group != 0) ClearGroup();
		mIsActive = state;
		ShowCheck(state);
		UIToggle previous = current;
		current = this;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) {
			eventReceiver.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
		}
		current = previous;
	}

	private void ClearGroup ()
	{
		foreach (UIToggle t in list.ToArray()) {
			if (t != this && t != null && t.group == group) t.Set(false, true);
		}
	}

	/// <summary>
	/// Sets the check's alpha at once, while NGUI fades it in a short tween unless instantTween is
	/// set.
	/// </summary>
	private void ShowCheck (bool state)
	{
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
	}
}
