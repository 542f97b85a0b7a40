using UnityEngine;

/// <summary>
/// The idea behind viewport is to have UI elements such as labels be constant size,
/// while still scaling with the main camera. For example when you make your orthographic
/// camera bigger, the UI doesn't become bigger, but moves closer to the new bounds instead.
///
/// To use, simply attach this to a child of the camera, then add UI widgets as children
/// of this component. Done.
/// </summary>

[AddComponentMenu("NGUI/UI/Viewport Camera")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
    /// <summary>
    /// Camera that UI should be sized against. Usually the main camera.
    /// </summary>

    public Camera sourceCamera;

    /// <summary>
    /// Top-left viewport anchor.
    /// </summary>

    public Transform topLeft;

    /// <summary>
    /// Bottom-right viewport anchor.
    /// </summary>

    public Transform bottomRight;

    /// <summary>
    /// Size of the UI when the camera is at size 1.
    /// </summary>

    public float fullSize = 1f;

    Camera mCam;

    void Start ()
    {
        mCam = camera;
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    void LateUpdate ()
    {
        // Without both anchors the camera keeps its last rect and size.
        if (topLeft != null && bottomRight != null)
        {
            // Calculate the scaling based on the size of the source camera
            Vector3 a = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 b = sourceCamera.WorldToScreenPoint(bottomRight.position);

            // Calculate the new camera rect and size
            Rect rect = new Rect(a.x / Screen.width, b.y / Screen.height, (b.x - a.x) / Screen.width, (a.y - b.y) / Screen.height);
            // Scaling the orthographic size by the rect height keeps widgets the same pixel size:
            // with fullSize 1 and a rect height of 0.75, the size becomes 0.75.
            float size = fullSize * rect.height;

            // Values are only written when they differ, so a still camera causes no per-frame
            // property writes.
            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
