using UnityEngine;

/// <summary>
/// Dialog for level change normal: easy, medium, hard...
/// </summary>
public class LevelChangeDialog : MonoBehaviour {
	
	private static GameObject _dialog;
	
	public GameObject buttonOk;

	private System.Action callback;
	
	private UIPanel panel;
	private Vector3 maxScale = Vector3.one;
	private Vector3 minScale = new Vector3(0.4f, 0.4f, 1);
	
	/// <summary>
	/// The prefab loads from Resources once and is cached in a static field.
	/// </summary>
	private static GameObject prefab {
		get {
			if(_dialog == null) {
				_dialog = Resources.Load("LevelChangeDialog") as GameObject;
			}
			return _dialog;
		}
	}
	
	/// <summary>
	/// Creates and dialog level change dialog.
	/// </summary>
	/// <returns>
	/// The level change dialog.
	/// </returns>
	public static LevelChangeDialog difficultyChnaged(Difficulty oldDiff, Difficulty newDiff, System.Action callback) {
		LevelChangeDialog dlg = LevelChangeDialog.create();
		dlg.callback = callback;
		dlg.show();
		return dlg;
	}

	// -----------------------
	// MonoBehaviour methods
	// -----------------------

	private void Awake() {
		UIEventListener.Get(buttonOk).onClick = onOk;
		panel = GetComponent<UIPanel>();
		panel.alpha = 0;
	}	

	// -----------------------
	// public methods
	// -----------------------
	
	public void show() {
		// Brought to z -4 so the dialog draws in front of the scene.
		panel.cachedTransform.localPosition = new Vector3(0, 0, -4);
		DeltaAnimator.createAndStart(gameObject, onShow, 0.3f, DeltaAnimator.Interpolation.Decelerate);
	}
	
	public void hide() {
		DeltaAnimator.createAndStart(gameObject, onHide, 0.3f, DeltaAnimator.Interpolation.Accelerate);
	}

	// -----------------------
	// private methods
	// -----------------------
	
	private static LevelChangeDialog create() {
		// Spawned far back at z -1000 until show positions it, and hidden with alpha 0 from Awake.
		LevelChangeDialog d = (Instantiate(prefab, new Vector3(0, 0, -1000), Quaternion.identity) as GameObject).GetComponent<LevelChangeDialog>(); 
		d.name = "_LevelChangeDialog";
		return d;
	}
	
	private void onShow(float delta, bool finished) {
		panel.alpha = delta;
		panel.cachedTransform.localScale = Vector3.Lerp(minScale, maxScale, delta);
	}
	
	private void onHide(float delta, bool finished) {
		panel.alpha = 1 - delta;
		panel.cachedTransform.localScale = Vector3.Lerp(maxScale, minScale, delta);
		if(finished) {
			// Destroyed once the fade-out finishes, so each dialog can be shown only once.
			Destroy(this.gameObject);
		}
	}

	private void onOk(GameObject go) {
		// The callback runs before the fade-out starts, and a second tap during it is ignored.
		UIEventListener.Get(buttonOk).onClick = null;
		if(callback != null) {
			callback.Invoke();
		}
		this.hide();
	}
	
}
