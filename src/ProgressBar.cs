/*
 * Shows the progress of an AsyncOperation as a percentage label and a sprite fill, polled every
 * frame. Once there is no operation it deactivates its own GameObject.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ProgressBar : MonoBehaviour {
	public UISprite forground;
	public UISprite background;
	public UILabel label;

	public AsyncOperation operation;
	
	void Update () {
		if(operation != null) {
			setValue(operation.progress);
			
			// The final value is drawn this frame, and the next Update deactivates the bar.
			if(operation.isDone) {
				operation = null;
			}
		} else {
			gameObject.SetActive(false);
		}
	}
	
	private void setValue(float value) {
		// e.g. progress 0.456 shows "46%" and fill 0.456.
		label.text = Mathf.RoundToInt(value*100).ToString()+"%";		
		forground.fillAmount = value;
	}
}
