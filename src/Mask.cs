/*
 * Fades a full-screen panel in or out over 0.25 seconds, animated in Update only while a fade is
 * running. When a fade ends the callback is taken, and after 0.1 seconds the object is deactivated
 * if it was hiding, then the callback runs, so visible stays true until then.
 */
using UnityEngine;
using System.Collections;

public class Mask : MonoBehaviour {

	private enum State { Ready, Showing, Hidding };

	public ProgressBar progressBar;

	[SerializeField]
	private UIPanel panel;

	private VoidDelegate onDone;
	private float startAlpha;
	private float stopAlpha;
	private float animaStartTime;
	private State state;

	private float duration = 0.25f;

	// ------------------
	// Getters/Setters
	// ------------------

	public bool visible {
		get {
			return gameObject.activeSelf;
		}
	}

	// ------------------
	// MonoBehaviour methods
	// ------------------
	
	private void Update() {
		if(state == State.Ready) {
			enabled = false;
			return;
		}
		// -1 marks a fade not yet started, so timing begins on the first frame after animate
		// rather than when it was called.
		if(animaStartTime == -1) {
			animaStartTime = Time.time;
		}
		float p = (Time.time - animaStartTime) / duration;
		if(p >= 1) {
			p = 1;
			enabled = false;
			// Taken out before the wait so a new show or hide during it keeps its own callback.
			VoidDelegate d = onDone;
			onDone = null;
			StartCoroutine(maybeCallDelegate(d, state == State.Hidding));
			state = State.Ready;
		}
		panel.alpha = Mathf.Lerp (startAlpha, stopAlpha, p);
	}

	// ------------------
	// Public methods
	// ------------------
	
	public void show(VoidDelegate done) {
		gameObject.SetActive(true);
		state = State.Showing;
		animate(done, 0, 1);
	}

	public void showImmediate() {
		gameObject.SetActive(true);
		state = State.Ready;
		panel.alpha = 1;
	}
	
	public void hide(VoidDelegate done) {
		state = State.Hidding;
		animate(done, 1, 0);
	}
	
	private void animate(VoidDelegate done, float startValue, float stopValue) {
		this.onDone = done;
		this.startAlpha = startValue;
		this.stopAlpha = stopValue;
		this.animaStartTime = -1;
		enabled = true;
	}

	private IEnumerator maybeCallDelegate(VoidDelegate d, bool hidden) {
		yield return new WaitForSeconds(0.1f);
		if(hidden) {
			this.gameObject.SetActive(false);
		}
		if(d != null) {
			d();
		}
	}

}
