/*
 * Keeps one persistent 2D camera that reports screen size changes and toggles a blocking collider.
 * The first instance becomes the singleton and survives scene loads; later ones destroy
 * themselves. Each Update compares the screen size with the last one seen and, on a change, raises
 * onScreenRescale and onCameraWorldSizeChange.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Camera2D : MonoBehaviour
{
#region Singleton
	private static Camera2D _instance;
#endregion

#region Events

	public delegate void OnScreenRescale(Vector3 scale);
	public delegate void OnCameraWorldSizeChange(Vector2 size);

	public event OnScreenRescale onScreenRescale;
	public event OnCameraWorldSizeChange onCameraWorldSizeChange;
#endregion

#region Unity editor

	public int defaultWidth = 800;
	public int defaultHeight = 480;

#endregion

#region Private variables 
	int screenWidth;
	int screenHeight;

	Camera _cam;
#endregion

#region Public static variables

	public static Camera2D instance {
		get { return _instance; }
	}

	public Camera cam {
		get {
			if (_cam == null) {
				_cam = GetComponent<Camera>();
			}

			return _cam;
		}
	}

	/// <summary>
	/// Input counts as active while the wall collider is disabled; enabling the collider makes
	/// input inactive.
	/// </summary>
	public static bool inputActive {
		get { return !instance.wallCollider.enabled; }
		set { instance.wallCollider.enabled = !value; }
	}

	BoxCollider _wallCollider;
	public BoxCollider wallCollider {
		get { 
			if (_wallCollider == null) {
				_wallCollider = collider as BoxCollider;
			}
			return _wallCollider;
		}
	}

	public float width {
		get {
			return height * cam.aspect;
		}
	}

	public float height {
		get {
			return cam.orthographicSize * 2;
		}	
	}
#endregion

#region Unity

	void Awake()
	{
		if (_instance == null) {
			_instance = this;
		} else {
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);

		inputActive = true;
	}

	void Update()
	{
		int width = Screen.width;
		int	height = Screen.height;

		if (screenWidth != width || screenHeight != height) {
			screenWidth = width;
			screenHeight = height;

			// Only x is scaled, by screen width over defaultWidth, e.g. 1600 pixels over 800 gives
			// (2, 1, 1).
			float scaleX = screenWidth / (float)defaultWidth;

			if (onScreenRescale != null) {
				onScreenRescale(new Vector3(scaleX, 1, 1));
			}

			if (onCameraWorldSizeChange != null) {
				// World size of the orthographic view: height is twice orthographicSize, and width
				// follows the aspect.
				float h = cam.orthographicSize * 2;
				float w = h * cam.aspect;

				onCameraWorldSizeChange(new Vector2(w, h));
			}
		}
	}
#endregion
}
