/*
 * Wraps a UIPanel so Menu can fade it in and out and move it in or out of view. show and hide map
 * a 0–1 progress value to alpha. Each on* method forwards a lifecycle message through SendMessage
 * to components on the same GameObject, and a missing receiver is allowed.
 */
using UnityEngine;

public class Panel : MonoBehaviour {
	[SerializeField]
	private UIPanel uiPanel;
	[SerializeField]
	private Transform animationTransform;
	[SerializeField]
	private Vector3 hidePosition = Vector3.zero;

	private Vector3 showPosition;
	private float y;

	public UIPanel panel {
		get {
			return uiPanel;
		}
	}
	
	public bool visible {
		set {
			// There is no getter. Hiding pushes the panel back 1000 on z instead of deactivating
			// it, and showing always resets it to the origin.
			transform.localPosition = value ? Vector3.zero : new Vector3(0f, 0f, 1000f);
		}
	}

	private void Awake() {
		// Without an explicit transform, the UIPanel's own transform is used.
		if(animationTransform == null) {
			animationTransform = uiPanel.cachedTransform;
		}

		showPosition = animationTransform.localPosition;

		// Zero serves as "unset": the hide position becomes the mirror of the show height, e.g.
		// show y 200 gives (0, -200, 0).
		if(hidePosition == Vector3.zero) {
			hidePosition = new Vector3(0f, -showPosition.y, 0f);
		}
	}

	/// <summary>
	/// Alpha stays 0 until delta passes 0.4, then ramps linearly to 1 at delta 1. For
	/// example, delta 0.7 gives 0.3 × 1.667 ≈ 0.5.
	/// </summary>
	public void show(float delta) {
		if(delta > .4f) {
			delta -= .4f;
			// 1/.6 = 1.667
			uiPanel.alpha = 1.667f * delta;
		} else {
			uiPanel.alpha = 0f;
		}
	}

	public void hide(float delta) {
		// The mirror of show: alpha reaches 0 at delta 0.6, e.g. delta 0.3 gives 1 - 0.5 = 0.5.
		uiPanel.alpha = Mathf.Clamp01(1f - delta * 1.667f);
	}

	public void onBeforeShow() {
		// Forces alpha to 0 before receivers run, so they prepare an invisible panel.
		show(0f);
		
		SendMessage("OnBeforeShow", SendMessageOptions.DontRequireReceiver);
	}
	
	public void onShown() {
		SendMessage("OnShown", SendMessageOptions.DontRequireReceiver);
	}
	
	public void onBeforeHide() {
		SendMessage("OnBeforeHide", SendMessageOptions.DontRequireReceiver);
	}
	
	public void onHidden() {
		SendMessage("OnHidden", SendMessageOptions.DontRequireReceiver);
	}
}
