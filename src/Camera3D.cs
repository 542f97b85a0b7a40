/*
 * Sets the main camera's field of view from its aspect at startup and raises onResize whenever the
 * screen's pixel size changes.
 */
using UnityEngine;

/// <summary>
/// 3D camera.
/// Check if pixel size of camera's viewport is changed.
/// </summary>
public class Camera3D : MonoBehaviour
{
#region Singleton

	private static Camera3D _instance;

#endregion

#region Private variables

	Camera _cam;
	int pixelHeight;
	int pixelWidth;

#endregion

#region Public static variables

	public delegate void OnResize(int width, int height);
	public event OnResize onResize;

	public Camera cam {
		get { return _cam; }
	}

	public static Camera3D instance {
		get {
			if (_instance == null) {
				_instance = Camera.main.GetComponent<Camera3D>();
			}

			return _instance;
		}
	}
#endregion

#region Unity

	void Awake()
	{
		_cam = Camera.main;

		// Fov adjustment for wide screens.
		float minAspect = 1.33333333f;
		float maxAspect = 1.77777778f;
		float delta = maxAspect - minAspect;
		float aspect = _cam.aspect;
		aspect = Mathf.Clamp(aspect, minAspect, maxAspect);
		// The aspect is clamped between 4:3 and 16:9 and mapped linearly from 14 down to 11
		// degrees, e.g. aspect 1.6 gives progress 0.6 and a field of view of 12.2.
		float progress = (aspect - minAspect) / delta;
		_cam.fieldOfView = 14 - 3 * progress;
	}

	void Update()
	{
		if (Screen.width != pixelWidth || Screen.height != pixelHeight) {
			pixelWidth = Screen.width;
			pixelHeight = Screen.height;

			if (onResize != null) {
				onResize(pixelWidth, pixelHeight);
			}
		}
	}
#endregion
}
