/*
 * Reports progress from 0 to 1 to a callback over duration seconds after startDelay, optionally
 * reshaped by an interpolation. start enables the component, and Update sends intermediate values
 * with finished false. The last call always passes 1 and true, after which the component destroys
 * itself. current points to the animator only during its callback.
 */
using UnityEngine;

public class DeltaAnimator : MonoBehaviour
{
	public enum Interpolation
	{
		None,
		Accelerate,
		Decelerate,
		AccelerateDecelerate,
		Bounce
	}

	public delegate void OnUpdate(float delta, bool finished);

	private OnUpdate onUpdate;

	/// <summary>
	/// If not null, called once before the update callback.
	/// </summary>
	public System.Action onNearestUpdate;

	/// <summary>
	/// Delay in seconds.
	/// </summary>
	public float startDelay;

	/// <summary>
	/// Animation duration.
	/// </summary>
	float _duration;

	/// <summary>
	/// Animation index.
	/// </summary>
	public int id;

	public Interpolation interpolation = Interpolation.None;

	private float startTime;

#region public

	public bool isRunning {
		get { return enabled; }
	}

	public static DeltaAnimator current { get; private set; }

	public float duration {
		get {
			return _duration;
		}

		set {
			// Changes made while running are ignored.
			if (!isRunning) {
				_duration = value;
			}
		}
	}
#endregion

#region unity
	void Awake()
	{
		enabled = false;
	}

	void Update()
	{
		// -1 marks a fresh start: the delay is added on the first Update, so startDelay may be set
		// after start.
		if (startTime == -1) {
			startTime = Time.time + startDelay;
		}

		if (onNearestUpdate != null) {
			onNearestUpdate();
			onNearestUpdate = null;
		}

		if (Time.time < startTime) {
			return;
		}

		float cur = Time.time - startTime;

		float delta = cur / duration;

		if (delta >= 1) {
			finished();
		} else {
			switch (interpolation) {
			case Interpolation.Accelerate:
				delta = interpolateAccelerate(delta);
				break;
			case Interpolation.Decelerate:
				delta = interpolateDecelerate(delta);
				break;
			case Interpolation.AccelerateDecelerate:
				delta = interpolateAccelerateDecelerate(delta);
				break;
			case Interpolation.Bounce:
				delta = interpolateBounce(delta);
				break;
			}

			current = this;
			onUpdate(delta, false);
			current = null;
		}
	}
#endregion

#region public

	public static DeltaAnimator create(GameObject go)
	{
		return go.AddComponent<DeltaAnimator>();
	}

	public static DeltaAnimator createAndStart(GameObject go, OnUpdate onUpdate, float duration)
	{
		return createAndStart(go, onUpdate, duration, Interpolation.None);
	}

	public static DeltaAnimator createAndStart(GameObject go, OnUpdate onUpdate, float duration, Interpolation interpolation)
	{
		DeltaAnimator anim = create(go); 
		anim.duration = duration;
		anim.interpolation = interpolation;
		anim.start(onUpdate);

		return anim;
	}

	public void start(OnUpdate onUpdate)
	{
		if (!isRunning) {
			this.onUpdate = onUpdate;

			// A zero or negative duration finishes at once, calling onUpdate(1, true) inside
			// start.
			if (duration <= 0) {
				finished();
			} else {
				startTime = -1;
				enabled = true;
			}
		}
	}

	public void end()
	{
		if (isRunning) {
			// Moving the start back by the full duration makes the next Update finish.
			startTime = Time.time - _duration;
		}
	}

	private void finished()
	{
		enabled = false;

		current = this;
		onUpdate(1, true);
		current = null;

		Destroy(this);
	}
#endregion

#region Interpolation functions

	public static float interpolateAccelerate(float input)
	{
		return input * input;
	}

	public static float interpolateDecelerate(float input)
	{
		// For example, 0.5 gives 0.75, while Accelerate gives 0.25.
		return 1.0f - (1.0f - input) * (1.0f - input);
	}

	private static float bounce(float t)
	{
		return t * t * 8.0f;
	}

	public static float interpolateBounce(float input)
	{
		// Scaled so that input 1 lands on the last parabola: 1.1226 minus 1.0435 is 0.0791, and 8
		// times its square plus 0.95 is about 1.
		input *= 1.1226f;
		if (input < 0.3535f) return bounce(input);
		else if (input < 0.7408f) return bounce(input - 0.54719f) + 0.7f;
		else if (input < 0.9644) return bounce(input - 0.8526f) + 0.9f;
		else return bounce(input - 1.0435f) + 0.95f;
	}

	public static float interpolateAccelerateDecelerate(float input)
	{
		// A half cosine curve: 0 maps to 0, 0.5 to 0.5 and 1 to 1.
		return Mathf.Cos((input + 1) * Mathf.PI) / 2.0f + 0.5f;
	}
#endregion
}
