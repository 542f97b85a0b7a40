/*
 * Places the camera at height y inside this pivot and tilts the pivot by deviation, whose x turns
 * it around the X axis and whose y around the Z axis. With the gyroscope on, deviation follows the
 * device attitude each frame. Turning the gyroscope off with a non-zero tilt starts the AnimBack
 * state, which brings the tilt back to zero. playStartAnimation and playCompletedAnimation drive y
 * and the tilt through DeltaAnimator instances on the same object, and Update applies the pose
 * every frame while the component is enabled.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
	private enum State
	{
		None,
		AnimIntro,
		AnimBack,
		AnimCompleded
	}

#region Unity editor

	[SerializeField]
	private float y = 40;

	[SerializeField]
	private Vector2 deviation = Vector2.zero;

	[SerializeField]
	private UILabel debugLabel;

	[SerializeField]
	private Transform cameraTransform;

	[SerializeField]
	private Transform targetTransform;

	private Transform thisTransform;

#endregion

#region Intro animation
	readonly private float animBackDuration = 0.3f;

	/// <summary>
	/// Camera move animation properties.
	/// </summary>

	private float animCompletedStartY;

	// Animation start parameters.
	private float animStartDeviation;
	private float animBackStartY;
	private float animStartTime;

	// Camera's parameters on the animation starting point.
	readonly private float animIntroStartDeviation = -30;
		
	readonly private float animIntroStartY = 55;

		// Camera's parameters on the animation ending point.
	readonly private float animIntroBaseY = 40;

	readonly private float animCompletedEndY = 30;
	readonly private float animCompletedEndDeviation = -20;
#endregion

#region State
	private bool _useGyroscope;

	/// <summary>
	/// Switching on enables the component and cancels a running return; switching off captures the
	/// current tilt and time as the start of the return animation.
	/// </summary>
	public bool useGyroscope {
		get { return _useGyroscope; }
		set {
			if (_useGyroscope != value) {

				_useGyroscope = value;
				gyro.enabled = value;

				if (value) {
					enabled = true;

					if (state == State.AnimBack) {
						state = State.None;
					}
				} else {
					if (deviation.x != 0.0f || deviation.y != 0.0f) {
						state = State.AnimBack;

						{
							animStartDeviation = deviation.x;
							animBackStartY = deviation.y;

							animStartTime = Time.time;
						}
					}
				}
			}
		}
	}

	private Gyroscope gyro;

	private State state = State.None;

	private Quaternion orientationFix;

	private System.Action callback;
#endregion

#region Unity

	void Awake()
	{
		gyro = Input.gyro;
		thisTransform = transform;
	}

	void Update()
	{
		if (!_useGyroscope) {
			if (state != State.None) {
				bool animationFinished = false;

				// General progress over 3 seconds, which sets animationFinished.
				float delta = (Time.time - animStartTime) / 3;

				if (delta >= 1) {
					animationFinished = true;
					delta = 1;
				}
				
				switch (state) {
					case State.AnimBack:
					{
						// The return uses its own 0.3 second progress and moves the tilt linearly
						// to zero, e.g. from 20 degrees it is at 10 halfway through.
						delta = (Time.time - animStartTime) / animBackDuration;

						if (delta >= 1) {
							state = State.None;

							deviation.x = 0;
							deviation.y = 0;
						} else {
							deviation.x = animStartDeviation - animStartDeviation * delta;
							deviation.y = animBackStartY - animBackStartY * delta;
						}
					}
					break;
					default:
						enabled = false;
					break;
				}

				if (animationFinished) {
					state = State.None;

					if (callback != null) {
						callback();
						callback = null;
					}
				}
			}
		} else {
			Quaternion q = gyro.attitude;

			// Rotates the attitude about Z to match the screen orientation, by -90, 90 or 180
			// degrees.
			orientationFix = Quaternion.identity;

			ScreenOrientation sc = Screen.orientation;
			if (sc == ScreenOrientation.LandscapeLeft) {
				orientationFix = Quaternion.Euler(0, 0, -90);
			}
			else if (sc == ScreenOrientation.LandscapeRight) {
				orientationFix = Quaternion.Euler(0, 0, 90);
			}
			else if (sc == ScreenOrientation.PortraitUpsideDown) {
				orientationFix = Quaternion.Euler(0, 0, 180);
			}

			q = q * orientationFix;

			Vector3 euler = q.eulerAngles;

			// Euler angles arrive in 0 to 360 and are moved to -180 to 180, then negated and
			// clamped to ±30, e.g. 350 becomes -10 and then 10.
			if (euler.x > 180) {
				euler.x = -360 + euler.x;
			}

			if (euler.y > 180) {
				euler.y = -360 + euler.y;
			}

			deviation.x = Mathf.Clamp(-euler.x, -30, 30);
			deviation.y = Mathf.Clamp(-euler.y, -30, 30);

			debugLabel.text = "V=" + euler;
		}

		applyDeviation();
	}

#endregion

#region public

	public void playStartAnimation(System.Action callback)
	{
		animCompletedStartY = y;

		DeltaAnimator.createAndStart(gameObject, (delta, finished) => {
			delta = Utils.interpolateDecelerate(delta);
			
			// Over 3 seconds with deceleration, the height goes from 55 to 40 and the tilt from
			// -30 to 0.
			y = Mathf.Lerp(animIntroStartY, animIntroBaseY, delta);
			deviation.x = Mathf.Lerp(animIntroStartDeviation, 0, delta);

			if (finished && callback != null) {
				callback();
			}
		}, 3);
	}
	
	public void playCompletedAnimation(System.Action callback)
	{
		animCompletedStartY = y;
		// The current height and tilt are captured first, so the animation starts from the present
		// pose.
		animStartDeviation = deviation.x;

		// Over one second the camera moves to height 30 with a -20 tilt, starting from the current
		// height and tilt.
		DeltaAnimator.createAndStart(gameObject, (delta, finished) => {
			delta = Utils.interpolateDecelerate(delta);
			
			y = Mathf.Lerp(animCompletedStartY, animCompletedEndY, delta);
			deviation.x = Mathf.Lerp(animStartDeviation, animCompletedEndDeviation, delta);

			// Applies the pose on each animation step.
			applyDeviation();

			if (finished && callback != null) {
				callback();
			}
		}, 1);
	}
#endregion

#region private

	private void applyDeviation()
	{
		cameraTransform.localPosition = new Vector3(0, y, 0);
		thisTransform.localRotation = Quaternion.Euler(deviation.x, 0, deviation.y);
	}
#endregion
}
