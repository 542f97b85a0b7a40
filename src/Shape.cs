/*
 * Holds a grid row and column for this object and forwards press and drag input. Input goes to
 * delegates set by the owner or, when locked, to dragAndPressTarget via SendMessage. It can tint
 * every vertex of its mesh with one color and switch its rigidbody between kinematic and
 * gravity-driven. When requestRotateReset enables Update, it animates the local rotation back to
 * -90 degrees about X. clear returns it to unlocked, disabled, kinematic and delegate-free.
 */
using UnityEngine;

public class Shape : MonoBehaviour
{
    public OnDragDelegate onDragDelegate;
    public OnPressDelegate onPressDelegate;
    public GameObject dragAndPressTarget;
    public Rigidbody rb;
    [HideInInspector]
    public bool locked = false;

    private Transform _t;
    private MeshCollider _c;
    private int _row;
    private int _column;
    private Vector3 lastPosition;
    private Quaternion rotateFrom;
    private float rotateStartTime;
    private Quaternion rotateTo = Quaternion.Euler(new Vector3(-90, 0.0f, 0.0f));

    public Transform t
    {
        get
        {
            if (_t == null)
            {
                _t = transform;
            }
            return _t;
        }
    }

    public int row
    {
        get
        {
            return _row;
        }
    }

    public int column
    {
        get
        {
            return _column;
        }
    }

    public Vector3 center
    {
        get
        {
            // Uses the renderer's world-space bounds, so the result can differ from the transform
            // position.
            return renderer.bounds.center;
        }
    }

    public Vector2 worldPosition
    {
        get
        {
            // Maps the XZ plane to a 2D vector, with x staying x and z becoming y; the setter
            // keeps the current height y.
            Vector3 pos = t.position;
            return new Vector2(pos.x, pos.z);
        }
        set
        {
            Vector3 pos = t.position;
            t.position = new Vector3(value.x, pos.y, value.y);
        }
    }

    public void init(int row, int column)
    {
        this._row = row;
        this._column = column;
    }

    public Color color
    {
        set
        {
            MeshFilter filter = GetComponent<MeshFilter>();
            // Writes one Color32 per vertex; reading filter.mesh gives this object its own mesh
            // instance, so other objects sharing the mesh are not tinted.
            Color32 v32 = value;
            Color32[] cols = new Color32[filter.mesh.vertexCount];

            for (int i = 0; i < cols.Length; i++)
            {
                cols[i] = v32;
            }

            filter.mesh.colors32 = cols;
        }
    }

    public MeshCollider col
    {
        get
        {
            if (_c == null)
            {
                _c = collider as MeshCollider;
            }
            return _c;
        }
    }

    void Awake()
    {
        _c = collider as MeshCollider;
        rb = rigidbody;
        // Update only drives the rotate-reset, so the component stays disabled until
        // requestRotateReset enables it.
        enabled = false;
    }


    void Update()
    {
        // Easing is applied before the division by 0.2. For example, 0.1s elapsed gives 0.19 / 0.2
        // = 0.95, and delta reaches 1 at about 0.106s, when Update clamps it and disables itself.
        float delta = Utils.interpolateDecelerate(Time.time - rotateStartTime) / (0.2f);
        if (delta >= 1.0f)
        {
            delta = 1.0f;
            enabled = false;
        }

        t.localRotation = Quaternion.Lerp(rotateFrom, rotateTo, delta);
    }

    void OnPress(bool press)
    {
        // When locked, input bypasses the owner's delegates and is passed on to dragAndPressTarget
        // instead.
        if (!locked)
        {
            if (onPressDelegate != null)
            {
                onPressDelegate(this, press);
            }
        }
        else
        {
            if (dragAndPressTarget != null)
            {
                dragAndPressTarget.SendMessage("OnPress", press);
            }
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (!locked)
        {
            if (onDragDelegate != null)
            {
                onDragDelegate(this);
            }
        }
        else
        {
            if (dragAndPressTarget != null)
            {
                dragAndPressTarget.SendMessage("OnDrag", delta);
            }
        }
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            Gizmos.color = Color.red;

            Gizmos.DrawSphere(renderer.bounds.center, 0.1f);
        }
    }

    public void clear()
    {
        locked = false;
        enabled = false;
        enablePhysics = false;
        onDragDelegate = null;
        onPressDelegate = null;
    }

    public bool enablePhysics
    {
        set
        {
            if (value)
            {
                // Enabling makes the body non-kinematic with gravity; disabling only sets it
                // kinematic and leaves useGravity unchanged.
                rigidbody.isKinematic = false;
                rigidbody.useGravity = true;
            }
            else
            {
                rigidbody.isKinematic = true;
            }
        }
    }

    public void requestRotateReset()
    {
        rotateStartTime = Time.time;
        // Starts from the current rotation, so calling this mid-animation restarts the animation
        // from wherever the shape is.
        rotateFrom = t.localRotation;
        enabled = true;
    }

    public delegate void OnDragDelegate(Shape shape);

    public delegate void OnPressDelegate(Shape shape, bool press);
}
