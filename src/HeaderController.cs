/*
 * Pulses each letter sprite in turn, growing it to 1.3 times its size and back over half a second,
 * each letter starting 0.4 seconds after the previous; the effect first runs 2 seconds after
 * enable and repeats every 6 seconds until disabled.
 */
using UnityEngine;

public class HeaderController : MonoBehaviour {

	public UISprite[] chars;

	private float max = 0.3f;

	private void OnEnable() {
		Invoke("startEffect", 2f);
	}

	private void OnDisable() {
		CancelInvoke();
	}

	[ContextMenu("Run")]
	public void startEffect() {
		for(int i = 0; i < chars.Length; ++i) {
			DeltaAnimator a = DeltaAnimator.createAndStart(chars[i].cachedGameObject, update, 0.5f);
			a.id = i;
			// slightly delay
			a.startDelay = i * 0.4f;
		}
		Invoke("startEffect", 6);
	}

	private void update(float delta, bool finisht) {
		UISprite s = chars[DeltaAnimator.current.id];
		// transform
		float v;
		if(delta < 0.5f) {
			v= 1 + (max * Utils.interpolateAccelerate(delta * 2));
		} else if(delta > 0.5f) {
			v = 1 + (max * (1 - Utils.interpolateDecelerate((delta - 0.5f) * 2)));
		} else {
			v = 1 + max;
		}
		s.cachedTransform.localScale = new Vector3(v, v, 1);
	}
	
}
