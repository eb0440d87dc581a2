/*
 * Builds and animates a flat ribbon mesh along a polyline. createMesh must run first: it reuses or
 * adds the MeshFilter and MeshRenderer, sizes the buffers for numSections + 1 path points with two
 * vertices each, and fixes the UVs and triangles. The caller then writes points through PathVerts
 * and calls updateMesh, which places each vertex pair half the width either side of the path in
 * the XY plane and fades alpha along the strip.
 */
using UnityEngine;

public class MeshStrip {

    private MeshFilter m_filter;
    private MeshRenderer m_renderer;

    private Vector3[] verts;
    private Vector3[] path;
    private Vector2[] uvs;
    private Color[] colors;

    private int[] tris;

    private float width = 0.2f;
    private Vector3 delta = new Vector3();

    public Vector2 uvRepeat {
        get;
        set;
    }

    public Vector3[] PathVerts {
        get { return path; }
        set {
            // Only a first assignment, or one of matching length, is kept, so the vertex buffers
            // sized from path stay valid. Any other array is ignored.
            if (path == null || path.Length == value.Length) {
                path = value;
            }
        }
    }

    public void createMesh(GameObject gobj, int numSections, float desired_width, Color defaultColor, Material material) {
        if ((m_filter = gobj.GetComponent<MeshFilter>()) == null) {
            m_filter = gobj.AddComponent<MeshFilter>();
        }
        if ((m_renderer = gobj.GetComponent<MeshRenderer>()) == null) {
            m_renderer = gobj.AddComponent<MeshRenderer>();
        }

        width = desired_width;
        Mesh mesh = new Mesh();

        path = new Vector3[numSections + 1];

        verts = new Vector3[path.Length * 2];
        colors = new Color[path.Length * 2];
        uvs = new Vector2[path.Length * 2];

        for (int i = 0; i < verts.Length; i++) {
            verts[i] = new Vector3(0, 0, 0);
            colors[i] = defaultColor;
        }

        // uvRepeat.y is spread over the points. For example, 4 over 5 points gives v steps of 0.8.
        // u alternates between uvRepeat.x and 0 across the strip.
        float uvLength = uvRepeat.y / path.Length;
        for (int i = 0; i < path.Length; i++) {
            uvs[i * 2] = new Vector2(uvRepeat.x, i * uvLength);
            uvs[i * 2 + 1] = new Vector2(0, i * uvLength);
        }

        int t = 0;
        tris = new int[numSections * 3 * 2];
        // Each section joins pair i to pair i + 1 with two triangles. For example, section 0 uses
        // 0,1,2 and 1,3,2.
        for (int i = 0; i < numSections; i++) {
            tris[t] = i * 2;
            tris[t + 1] = i * 2 + 1;
            tris[t + 2] = i * 2 + 2;
            t += 3;

            tris[t] = i * 2 + 1;
            tris[t + 1] = i * 2 + 3;
            tris[t + 2] = i * 2 + 2;
            t += 3;
        }

        mesh.vertices = verts;
        mesh.triangles = tris;
        mesh.colors = colors;
        mesh.uv = uvs;

        m_filter.mesh = mesh;
        m_renderer.material = material;
    }

    public void updateMesh() {
        updateMesh(1.0f, 1.0f);
    }

    public void updateMesh(float alpha_from) {
        updateMesh(alpha_from, 1.0f);
    }

    public void updateMesh(float alpha_from, float alpha_to) {
        Mesh mesh = m_filter.mesh;

        float sectionLength = 1.0f / (path.Length - 1);
        // Points up to fraction alpha_from are opaque, points past alpha_to are transparent, and
        // points in between fade linearly. For example, from 0.5 to 1, a point at 0.75 gets 1 -
        // 0.25 * 2 = 0.5.
        float alphaDiff = alpha_to > alpha_from ? 1.0f / (alpha_to - alpha_from) : 1.0f;
        float hwidth = width * 0.5f;

        for (int i = 0; i < path.Length; i++) {
            float pathPos = i * sectionLength;
            float alpha = 1.0f;

            if (pathPos > alpha_to) {
                alpha = 0;
            } else if (pathPos > alpha_from) {
                alpha = 1.0f - (pathPos - alpha_from) * alphaDiff;
            }

            if (i == 0) {
                delta = path[1] - path[0];
            } else if (i == path.Length - 1) {
                delta = path[path.Length - 1] - path[path.Length - 2];
            } else {
                // Interior points use the sum of the incoming and outgoing segments, so the
                // strip's width is set across the averaged direction.
                delta = path[i] - path[i - 1] + (path[i + 1] - path[i]);
            }

            delta.Normalize();

            verts[i * 2] = path[i];
            // (delta.y, -delta.x) is the direction turned a quarter turn, which pushes the two
            // vertices to opposite sides.
            verts[i * 2].x += delta.y * hwidth;
            verts[i * 2].y -= delta.x * hwidth;
            colors[i * 2].a = alpha;

            verts[i * 2 + 1] = path[i];
            verts[i * 2 + 1].x -= delta.y * hwidth;
            verts[i * 2 + 1].y += delta.x * hwidth;
            colors[i * 2 + 1].a = alpha;
        }

        mesh.vertices = verts;
        mesh.colors = colors;
        mesh.RecalculateBounds();
    }
}
