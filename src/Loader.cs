using UnityEngine;

public class Loader : MonoBehaviour {

	public string level;
	public ProgressBar progressBar;

	private AsyncOperation operation;
	private UIPanel panel;

	/// <summary>
	/// The main scene; the game loads additively on top of it.
	/// </summary>
	private void Awake() {
		// this is the main scene, the game scene is loaded later over this becouse is much more smaller when building devices
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		panel = GetComponent<UIPanel>();
		panel.alpha = 1;
	}
	
	private void Start() {
		operation = Application.LoadLevelAdditiveAsync(level);
		progressBar.operation = operation;
	}

	private void Update() {
		// use the update to test if the level was loaded, when finish destroy this script to free memory
		if(operation.isDone) {
			progressBar.gameObject.SetActive(false);
			// Stops further checks so the fade starts only once.
			enabled = false;
			DeltaAnimator.createAndStart(this.gameObject, delegate(float delta, bool finished) {
				panel.alpha = 1 - delta;
				if(finished) {
					// Destroyed after fading out so the loader overlay is not kept.
					Destroy(this.gameObject);
				}		
			}, 0.5f);
		}
	}

}
