/*
 * Static helpers for quads and the orthographic camera. Quads use four vertices ordered top-left,
 * top-right, bottom-right, bottom-left with triangles 0,1,2 and 2,3,0, and the UV tables follow
 * the same order. Vertex positions come from an anchor and size, optionally clipped, and are
 * written into the static vertices buffer before being assigned to a mesh, so each call overwrites
 * it. Other helpers compare colors, clamp sizes, measure the camera view, build a quad along a
 * segment, remap UVs into an atlas frame and map pivots to fractions of a size.
 */
using System;
using UnityEngine;

public class UI
{
    public const int MIN_LAYER_NUMBER = 10;
    /// <summary>
    /// Scratch buffer for one quad's vertex colors, overwritten by each caller before use.
    /// </summary>
    public static Color32[] colors = new Color32[4];
    public static readonly int COLOR_ID = Shader.PropertyToID("_Color");

    /// <summary>
    /// Corner order is top-left, top-right, bottom-right, bottom-left, matching the vertex order of
    /// updateMeshVertices.
    /// </summary>
    public static readonly Vector2[] DEFAULT_UV = new Vector2[]{
			new Vector2(0f,1f), new Vector2(1f,1f), new Vector2(1f,0f), new Vector2(0f,0f)
	};
    private static readonly Vector2[] DEFAULT_UV_FLIP_HOR = new Vector2[]{
			new Vector2(1f,1f), new Vector2(0f,1f), new Vector2(0f,0f), new Vector2(1f,0f)
	};
    private static readonly Vector2[] DEFAULT_UV_FLIP_VER = new Vector2[]{
			new Vector2(0f,0f), new Vector2(1f,0f), new Vector2(1f,1f), new Vector2(0f,1f)
	};
    private static readonly Vector2[] DEFAULT_UV_FLIP_HOR_VER = new Vector2[]{
			new Vector2(1f,0f), new Vector2(0f,0f), new Vector2(0f,1f), new Vector2(1f,1f)
	};

    static Vector3[] vertices = new Vector3[4];
    static Camera cam = null;
    static Vector2 cameraSize;
    static Vector2 cameraPosition;

    /// <summary>
    /// Returns one of the shared static tables rather than a copy; flippedUV changes its argument
    /// in place, so it must not be given these tables.
    /// </summary>
    public static Vector2[] getDefaultUV(bool flipHorizontal, bool flipVertical)
    {
        if (flipHorizontal == flipVertical)
        {
            if (flipHorizontal)
                return DEFAULT_UV_FLIP_HOR_VER;
            else
                return DEFAULT_UV;
        }
        else
        {
            if (flipHorizontal)
                return DEFAULT_UV_FLIP_HOR;
            else
                return DEFAULT_UV_FLIP_VER;
        }
    }

    /// <summary>
    /// Swaps entries in place: both flips exchange 0 with 2 and 1 with 3, horizontal alone swaps
    /// 0,1 and 2,3, vertical alone swaps 0,3 and 1,2, and no flip leaves the array unchanged.
    /// </summary>
    public static void flippedUV(Vector2[] uvs, bool flipHorizontal, bool flipVertical)
    {
        Vector2 v;
        if (flipHorizontal == flipVertical)
        {
            if (flipHorizontal)
            {
                v = uvs[2];
                uvs[2] = uvs[0];
                uvs[0] = v;
                v = uvs[3];
                uvs[3] = uvs[1];
                uvs[1] = v;
            }
        }
        else
        {
            if (flipHorizontal)
            {
                v = uvs[1];
                uvs[1] = uvs[0];
                uvs[0] = v;
                v = uvs[3];
                uvs[3] = uvs[2];
                uvs[2] = v;
            }
            else
            {
                v = uvs[3];
                uvs[3] = uvs[0];
                uvs[0] = v;
                v = uvs[2];
                uvs[2] = uvs[1];
                uvs[1] = v;
            }
        }
    }

    public static Mesh createMesh()
    {
        return createMesh(Vector2.zero, Vector2.one);
    }

    public static Mesh createMesh(Vector2 size)
    {
        return createMesh(Vector2.zero, size);
    }

    public static Mesh createMesh(Vector2 anchor, Vector2 size)
    {
        Mesh result = new Mesh();
        // Vertices are set before triangles because Unity rejects triangle indices beyond the
        // current vertex count.
        updateMeshVertices(result, anchor, size);
        result.uv = DEFAULT_UV;
        result.triangles = new int[] { 0,1,2, 2,3,0 };
        // Should really only be called if the mesh is lit.
        result.RecalculateNormals();
        return result;
    }

    /// <summary>
    /// The caller's array needs four vertices in the same corner order as the UV table.
    /// </summary>
    public static Mesh createMesh(Vector3[] vertices)
    {
        Mesh result = new Mesh();
        result.vertices = vertices;
        result.RecalculateBounds();
        result.uv = DEFAULT_UV;
        result.triangles = new int[] { 0,1,2, 2,3,0 };
        // Should really only be called if the mesh is lit.
        result.RecalculateNormals();
        return result;
    }

    public static void updateMeshVertices2(Mesh mesh, Vector2 anchor, Vector2 size)
    {
        // Here anchor.y is the top edge and the quad extends downward; e.g. anchor (0,2), size
        // (4,2) gives x 0..4 and y 2..0.
        float x1 = -anchor.x;
        float x2 = x1 + size.x;
        float y1 = anchor.y;
        float y2 = y1 - size.y;

        vertices[0] = new Vector3(x1, y1, 0f);
        vertices[1] = new Vector3(x2, y1, 0f);
        vertices[2] = new Vector3(x2, y2, 0f);
        vertices[3] = new Vector3(x1, y2, 0f);

        mesh.vertices = vertices;
        mesh.RecalculateBounds();
    }

    public static void updateMeshVertices(Mesh mesh, Vector2 anchor, Vector2 size)
    {
        // E.g. anchor (2,1), size (4,2) gives x -2..2 and y -1..1, centering the quad on the
        // origin.
        float x1 = -anchor.x;
        float y1 = -anchor.y;
        float x2 = x1 + size.x;
        float y2 = y1 + size.y;

        vertices[0] = new Vector3(x1, y2, 0f);
        vertices[1] = new Vector3(x2, y2, 0f);
        vertices[2] = new Vector3(x2, y1, 0f);
        vertices[3] = new Vector3(x1, y1, 0f);

        mesh.vertices = vertices;
        mesh.RecalculateBounds();
    }

    public static Vector2 updateMeshVertices(Mesh mesh, Vector2 anchor, Vector2 size, Nullable<Rect> clip)
    {
        float x1 = -anchor.x;
        float y1 = -anchor.y;
        float x2 = x1 + size.x;
        float y2 = y1 + size.y;

        // The clip rectangle is in the same local space as the vertices; each edge is pulled
        // inside it independently.
        if (clip.HasValue)
        {
            Rect rect = clip.Value;

            if (x1 < rect.xMin) x1 = rect.xMin;
            if (y1 < rect.yMin) y1 = rect.yMin;

            if (x2 > rect.xMax) x2 = rect.xMax;
            if (y2 > rect.yMax) y2 = rect.yMax;
        }

        vertices[0] = new Vector3(x1, y2, 0f);
        vertices[1] = new Vector3(x2, y2, 0f);
        vertices[2] = new Vector3(x2, y1, 0f);
        vertices[3] = new Vector3(x1, y1, 0f);
        mesh.vertices = vertices;
        mesh.RecalculateBounds();

        // Returns the size after clipping; e.g. x -2..2 clipped by xMax 1 gives width 3.
        return new Vector2(x2 - x1, y2 - y1);
    }

    public static bool equals(Color32 c1, Color32 c2)
    {
        return c1.r == c2.r && c1.g == c2.g && c1.b == c2.b && c1.a == c2.a;
    }

    public static void checkScale(Vector2 scale)
    {
        if (scale.x < 0) scale.x = 0;
        if (scale.y < 0) scale.y = 0;
    }

    public static Vector2 checkSize(Vector2 size)
    {
        if (size.x < 0) size.x = 0;
        if (size.y < 0) size.y = 0;
        return size;
    }

    /// <summary>
    /// Pixels per world unit; e.g. a 640 pixel high view with orthographicSize 5 gives 64. Caches
    /// Camera.main on first use.
    /// </summary>
    public static float getPixelRatio()
    {
        if (cam == null) cam = Camera.main;
        return cam.pixelHeight / (cam.orthographicSize * 2f);
    }

    /// <summary>
    /// World rectangle seen by the camera; e.g. size 5, aspect 1.5 and the camera at the origin
    /// give (-7.5,-5,15,10).
    /// </summary>
    public static Rect getCameraBounds()
    {
        if (cam == null) cam = Camera.main;
        float height = cam.orthographicSize * 2f;
        float width = height * cam.aspect;
        return new Rect(cam.transform.position.x - width / 2f, cam.transform.position.y - height / 2f, width, height);
    }

    public static Vector3 as3D(Vector2 vector, float z)
    {
        return new Vector3(vector.x, vector.y, z);
    }

    public static Vector2 getCameraSize()
    {
        // Queries Camera.main on each call instead of the cached cam.
        float height = Camera.main.orthographicSize * 2;
        float width = height * Camera.main.aspect;
        return new Vector2(width, height);
    }

    public static Vector2 getCameraPosition()
    {
        // Returns the bottom-left corner of the camera view.
        Vector2 size = getCameraSize();
        return new Vector2(Camera.main.transform.position.x - size.x / 2, Camera.main.transform.position.y - size.y / 2);
    }

    public static Vector3[] getBorderPoints(Vector2 p1, Vector2 p2, float width, float z)
    {
        Vector3 dir = Vector3.zero;
        dir.x = p2.x - p1.x;
        dir.y = p2.y - p1.y;
        dir.z = 0;
        Debug.Log("dir(1)=" + dir);
        dir.Normalize();
        Debug.Log("dir(2)=" + dir);

        // Crossing with back turns the direction a quarter turn counterclockwise; e.g. p1 (0,0),
        // p2 (2,0), width 1 gives corners (0,-0.5), (0,0.5), (2,0.5), (2,-0.5).
        Vector3 nor = Vector3.Cross(dir, Vector3.back);
        nor *= 0.5f * width;

        Vector3[] points = new Vector3[4];
        points[0] = Vector3.zero;
        points[0].x = p1.x - nor.x;
        points[0].y = p1.y - nor.y;
        points[0].z = z;
        points[1] = Vector3.zero;
        points[1].x = p1.x + nor.x;
        points[1].y = p1.y + nor.y;
        points[1].z = z;
        points[2] = Vector3.zero;
        points[2].x = p2.x + nor.x;
        points[2].y = p2.y + nor.y;
        points[2].z = z;
        points[3] = Vector3.zero;
        points[3].x = p2.x - nor.x;
        points[3].y = p2.y - nor.y;
        points[3].z = z;

        return points;
    }

    /// <summary>
    /// Maps corners given as 0..1 fractions of a quad into the frame described by inUVs, whose
    /// width comes from entries 0 and 1 and height from entries 1 and 2; e.g. frame x 0.5..1, y
    /// 0..0.5 with top-left multiplier (0.5,1) yields (0.75,0.5).
    /// </summary>
    public static void multiplyUVs(Vector2[] outUVs, Vector2[] inUVs, Vector2[] multiplierUVs)
    {
        float wUV = inUVs[1].x - inUVs[0].x;
        float hUV = inUVs[1].y - inUVs[2].y;
        outUVs[0] = new Vector2(inUVs[0].x + wUV * multiplierUVs[0].x, inUVs[0].y - hUV * (1 - multiplierUVs[0].y));
        outUVs[1] = new Vector2(inUVs[1].x - wUV * (1 - multiplierUVs[1].x), inUVs[1].y - hUV * (1 - multiplierUVs[1].y));
        outUVs[2] = new Vector2(inUVs[2].x - wUV * (1 - multiplierUVs[2].x), inUVs[2].y + hUV * multiplierUVs[2].y);
        outUVs[3] = new Vector2(inUVs[3].x + wUV * multiplierUVs[3].x, inUVs[3].y + hUV * multiplierUVs[3].y);
    }

    /// <summary>
    /// Fraction of the size from the bottom-left corner to the pivot point; unknown values fall
    /// back to zero, the bottom-left.
    /// </summary>
    public static Vector2 getPivotFactor(Pivot pivot)
    {
        switch (pivot)
        {
            case Pivot.TopLeft:
                return new Vector2(0, 1);
            case Pivot.Top:
                return new Vector2(0.5f, 1);
            case Pivot.TopRight:
                return new Vector2(1, 1);
            case Pivot.Left:
                return new Vector2(0, 0.5f);
            case Pivot.Center:
                return new Vector2(0.5f, 0.5f);
            case Pivot.Right:
                return new Vector2(1, 0.5f);
            case Pivot.BottomLeft:
                return new Vector2(0, 0);
            case Pivot.Bottom:
                return new Vector2(0.5f, 0);
            case Pivot.BottomRight:
                return new Vector2(1, 0);
            default:
                return Vector2.zero;
        }
    }

}
