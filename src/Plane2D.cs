/*
 * Draws an Object2D rectangle as a four-vertex mesh, running in the editor as well as in play
 * mode. Awake builds the mesh and adds a MeshRenderer and MeshFilter when they are absent; anchor
 * and size changes only mark updateVertices, and maybeUpdate rewrites the vertices through
 * UI.updateMeshVertices and clears the mark. Color and alpha go straight into the vertex colors,
 * and the renderer is enabled only while the plane is visible and its alpha is above zero.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Plane2D : Object2D
{

    /// <summary>
    /// Dirty flag set by the Object2D hooks and by Start; the mesh does not change until
    /// maybeUpdate runs.
    /// </summary>
    protected bool updateVertices;

    protected Mesh _mesh;
    protected Renderer _r;
    public Color32 _color = Color.white;
    bool _visible = true;

    public Renderer r
    {
        get
        {
            if (_r == null) _r = renderer;
            return _r;
        }
    }

    public Mesh mesh
    {
        get { return _mesh; }
    }

    public Vector2 scale
    {
        get
        {
            // Reads the transform cached in Awake directly, not through the lazy t property.
            return this._t.localScale;
        }
        set
        {
            this._t.localScale = new Vector3(value.x, value.y, 1);
        }
    }

    public bool visible
    {
        get { return _visible; }
        set
        {
            if (_visible != value)
            {
                _visible = value;
                updateVisible();
            }
        }
    }

    public float alpha
    {
        get
        {
            return _color.a / 255f;
        }
        set
        {
            // E.g. 0.5 becomes byte 127 after truncation; unlike color, this setter rewrites the
            // mesh colors even when the value is unchanged.
            _color.a = (byte)(value * 255);
            updateVertexsColors();
            updateVisible();
        }
    }

    public Color32 color
    {
        get { return _color; }
        set
        {
            if (!UI.equals(_color, value))
            {
                _color = value;
                updateVertexsColors();
                updateVisible();
            }
        }
    }

    public Material material
    {
        get
        {
            return r.sharedMaterial;
        }
        set
        {
            r.sharedMaterial = value;
        }
    }

    public static GameObject create()
    {
        return GameObject.Instantiate(Resources.Load("Plane"), Vector3.zero, Quaternion.identity) as GameObject;
    }

    protected override void Awake()
    {
        base.Awake();

        // Cache the renderer
        _r = renderer;
        // Reading anchor inside maybeCreateMesh initializes the pivot factor, since Object2D.Start
        // has not run yet.
        maybeCreateMesh();
    }

    protected override void Start()
    {
        base.Start();
        // Forces one vertex rebuild after base.Start has recomputed the anchor.
        this.updateVertices = true;
        this.maybeUpdate();
    }

    protected override void notifyAnchorChange()
    {
        this.updateVertices = true;
    }

    protected override void notifySizeChange()
    {
        this.updateVertices = true;
    }

    /// <summary>
    /// If changes have been made last time then mesh will be updated.
    /// </summary>
    public virtual void maybeUpdate()
    {
        if (this.updateVertices)
        {
            UI.updateMeshVertices(_mesh, this.anchor, this.size);
            this.updateVertices = false;
        }
    }

    public override Color32 getColor()
    {
        return this.color;
    }

    public override void setColor(Color32 color)
    {
        this.color = color;
    }

    public void ensureRenderer()
    {
        if (_r == null)
        {
            _r = renderer;
        }
    }

    public void setZ(float z)
    {
        this._t.localPosition = new Vector3(this._t.localPosition.x, this._t.localPosition.y, z);
    }

    public bool isVisible()
    {
        return this._visible && this._color.a > 0;
    }

    protected virtual void updateVisible()
    {
        this.r.enabled = isVisible();
    }

    void maybeCreateMesh()
    {
        if (_mesh == null)
        {
            _mesh = UI.createMesh(this.anchor, this.size);
            // Add new components when necessary
            if (renderer == null)
            {
                this.gameObject.AddComponent<MeshRenderer>();
            }
            if (GetComponent<MeshFilter>() == null)
            {
                this.gameObject.AddComponent<MeshFilter>();
            }
            GetComponent<MeshFilter>().mesh = _mesh;
        }
    }

    void updateVertexsColors()
    {
        // Fills the static UI.colors buffer shared by every plane, so its contents last only until
        // the next call.
        Color32[] colors = UI.colors;
        colors[0] = _color;
        colors[1] = _color;
        colors[2] = _color;
        colors[3] = _color;
        _mesh.colors32 = colors;
    }

}
