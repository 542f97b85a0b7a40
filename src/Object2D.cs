/*
 * Describes a rectangle attached to a transform by its size, pivot and anchor, where the anchor is
 * the local offset from the rectangle's bottom-left corner to the transform origin. For every
 * pivot but Center, the anchor is rebuilt as size scaled by the factor from UI.getPivotFactor
 * whenever size or pivot changes, and on Start; a Center pivot keeps an anchor set through the
 * anchor property. Changes reach subclasses through the empty notifyAnchorChange and
 * notifySizeChange hooks. World-space properties combine these local values with the transform
 * position and lossy scale.
 */
using UnityEngine;

public class Object2D : MonoBehaviour
{

    [SerializeField]
    Vector2 _size;

    [SerializeField]
    protected Pivot _pivot;

    [SerializeField]
    Vector2 _anchor;

    /// <summary>
    /// Lets the anchor getter compute the pivot factor on first read, which can happen before
    /// Start, for example from a subclass Awake.
    /// </summary>
    bool pivotFactorInitialized;
    Vector2 pivotFactor;
    Pivot currentPivot;

    protected Transform _t;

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

    public Pivot pivot
    {
        get { return _pivot; }
        set
        {
            if (value != _pivot)
            {
                _pivot = value;
                pivotFactor = UI.getPivotFactor(_pivot);
                maybeUpdateAnchor();
            }
        }
    }

    public Vector2 anchor
    {
        get
        {
            if (!pivotFactorInitialized)
            {
                pivotFactorInitialized = true;
                pivotFactor = UI.getPivotFactor(_pivot);
                maybeUpdateAnchor();
            }
            return _anchor;
        }
        set
        {
            // Only a Center pivot accepts an assigned anchor; for other pivots the value is
            // ignored because the anchor follows size and pivot.
            switch (_pivot)
            {
                case Pivot.Center:
                    if (_anchor != value)
                    {
                        _anchor = value;
                        notifyAnchorChange();
                    }
                    break;
            }
        }
    }

    public Vector2 size
    {
        get { return _size; }
        set
        {
            // A size change re-derives the anchor too, as a pivot change does.
            if (value != _size)
            {
                _size = value;
                maybeUpdateAnchor();
                notifySizeChange();
            }
        }
    }

    public float aspect
    {
        // Width over height; a zero height gives an infinite or NaN float result.
        get { return _size.x / _size.y; }
    }

    public Vector2 worldCenter
    {
        // Position minus the scaled anchor lands on the bottom-left corner, then half the scaled
        // size reaches the middle; e.g. position (0,0), anchor (0,2), size (4,2) at scale 1 gives
        // (2,-1).
        get { return worldPosition - worldAnchor + worldSize / 2; }
    }

    public Vector2 worldPosition
    {
        get { return t.position; }
    }

    public float worldRotate
    {
        get { return t.rotation.eulerAngles.z; }
    }

    public Vector2 worldScale
    {
        get { return t.lossyScale; }
    }

    public Vector2 worldSize
    {
        get
        {
            return new Vector2(_size.x * t.lossyScale.x, _size.y * t.lossyScale.y);
        }
    }

    public Vector2 worldAnchor
    {
        get
        {
            Vector3 scale = t.lossyScale;
            return new Vector2(_anchor.x * scale.x, _anchor.y * scale.y);
        }
    }

    public float z
    {
        get
        {
            return t.localPosition.z;
        }
        set
        {
            Vector3 p = t.localPosition;
            t.localPosition = new Vector3(p.x, p.y, value);
        }
    }

    public Bounds bounds
    {
        get
        {
            return new Bounds(worldCenter, worldSize);
        }
    }

    protected virtual void Awake()
    {
        // Cache the transform
        _t = transform;
    }

    protected virtual void Start()
    {
        pivotFactor = UI.getPivotFactor(_pivot);
        maybeUpdateAnchor();
    }

    protected virtual void notifyAnchorChange()
    {
    }

    protected virtual void notifySizeChange()
    {
    }

    /// <summary>
    /// Restores the old local position after reparenting, so the object keeps its offset in the new
    /// parent's space rather than its world position.
    /// </summary>
    public void setParent(Transform parent)
    {
        Vector3 localPosition = t.localPosition;
        t.parent = parent;
        t.localPosition = localPosition;
    }

    public void translate(Vector2 vec)
    {
        t.Translate(vec);
    }

    public Vector2 getSize()
    {
        return size;
    }

    public void setSize(Vector2 size)
    {
        this.size = size;
    }

    public Vector2 getPosition()
    {
        return t.localPosition;
    }

    public void setPosition(Vector2 position)
    {
        t.localPosition = new Vector3(position.x, position.y, t.localPosition.z);
    }

    public virtual Color32 getColor()
    {
        return Color.white;
    }

    public virtual void setColor(Color32 color)
    {
    }

    public virtual void setPixelAtlasFrame(Rect rect)
    {
    }

    public virtual Rect getPixelAtlasFrame()
    {
        return new Rect(0, 0, 0, 0);
    }

    /// <summary>
    /// E.g. size (4,2) with the Bottom factor (0.5,0) gives anchor (2,0), putting the origin at the
    /// middle of the bottom edge.
    /// </summary>
    void maybeUpdateAnchor()
    {
        if (pivot != Pivot.Center)
        {
            _anchor = _size;
            _anchor.Scale(pivotFactor);
            notifyAnchorChange();
        }
    }

}
