/*
 * Builds the flat mesh for a 2D sprite, either a single 4-vertex quad or a 16-vertex nine-slice
 * grid, and sizes it from a texture, an atlas image or set dimensions. Awake or addMesh fill
 * m_desiredSize from DefaultSize, UpdateScaleFactor turns those units into world units through the
 * GUI camera, and UpdateMesh multiplies the two and hands the result to Make1x1 or Make3x3
 * depending on IsSliced. Both builders keep their vertices and UVs in fields, and horizontalSlice
 * and verticalSlice rebuild clipped copies from them. The slice methods therefore need at least
 * one earlier mesh build.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("CyraRel/2D/Sprite")]
public class FESprite : MonoBehaviour
{
    #region class members
    [SerializeField]
    private TextureAtlas m_atlas;
    [SerializeField]
    private string m_imageName;
    [SerializeField]
    private int m_imageIndex;
    [SerializeField]
    private SizeModes m_sizeMode;
    [SerializeField]
    private float m_width = 1.0f;
    [SerializeField]
    private float m_height = 1.0f;
    [SerializeField]
    private bool m_useNativeResolution;
    /// <summary>
    /// None of these three is serialized. The UV start and range cover the whole texture by default
    /// and are only read when there is no atlas image. m_repeat becomes the UV range in the modes
    /// other than TextureSize.
    /// </summary>
    private Vector2 m_uvStart = new Vector2(0.0f, 0.0f);
    private Vector2 m_uvRange = new Vector2(1.0f, 1.0f);
    private Vector2 m_repeat = new Vector2(1.0f, 1.0f);
    [SerializeField]
    private Color m_vertColor = Color.white;
    [SerializeField]
    private TextAnchor m_anchor = TextAnchor.MiddleCenter;
    [SerializeField]
    private float m_defaultScreenHeight = 1.0f;
    [SerializeField]
    private float m_scaleFactor = 1.0f;
    [SerializeField]
    private Slices m_slices;
    [SerializeField]
    private Slices m_stretchSizes;
    [SerializeField]
    private Camera m_guiCamera;
    [SerializeField]
    private bool m_halfPixel;
    [SerializeField]
    private bool m_fixedPixelSize;

    /// <summary>
    /// These hold the unclipped result of the last Make1x1 or Make3x3 call, so the slice methods
    /// can always restart from the full sprite.
    /// </summary>
    protected Vector3[] verts;
    protected Vector3[] normals;
    protected Vector2[] uvs;
    protected int[] indices;
    private Color[] colors;

    /// <summary>
    /// These are working copies that the slice methods overwrite. is3x3 records which builder ran
    /// last, so it tells the slice methods whether the arrays hold 4 or 16 entries.
    /// </summary>
    protected Vector3[] sliceVerts;
    protected Vector2[] sliceUvs;
    private bool is3x3;

    /// <summary>
    /// m_desiredSize is in unscaled units, which are pixels outside WorldUnits mode. m_worldSize is
    /// that size times ScaleFactor as of the last UpdateMesh, and m_meshUpdated turns true after
    /// the first build.
    /// </summary>
    private Vector2 m_desiredSize = new Vector2();
    private Vector2 m_currentSize = new Vector2();
    private Vector2 m_worldSize = new Vector2();
    private bool m_meshUpdated;

    public Vector2 Size
    {
        get
        {
            // Before any build this returns an estimate from DefaultSize. As a side effect it also
            // overwrites m_desiredSize.
            if (m_meshUpdated)
            {
                return m_worldSize;
            }
            m_desiredSize = DefaultSize;
            return m_desiredSize * ScaleFactor;
        }
    }
    #endregion

    #region class properties
    public TextureAtlas Atlas
    {
        get { return m_atlas; }
        set { m_atlas = value; }
    }

    public AtlasImage AtlasImage
    {
        get
        {
            if (m_atlas != null)
            {
                // With no name set, the image is looked up by index and its name is cached. Later
                // reads then go by name, so changing ImageIndex has no effect until ImageName is
                // cleared.
                if (string.IsNullOrEmpty(m_imageName))
                {
                    AtlasImage _img = m_atlas.GetImage(m_imageIndex);
                    m_imageName = _img.Name;
                    return _img;
                }
                return m_atlas.GetImage(m_imageName);
            }
            return null;
        }
    }

    public int ImageIndex
    {
        get { return m_imageIndex; }
        set { m_imageIndex = value; }
    }

    public string ImageName
    {
        get { return m_imageName; }
        set { m_imageName = value; }
    }

    public SizeModes SizeMode
    {
        get { return m_sizeMode; }
        set { m_sizeMode = value; }
    }

    public Camera GuiCamera
    {
        get
        {
            if (m_guiCamera == null)
            {
                // The mask has only this object's layer bit set. The result is cached, so the
                // search runs again only while the field is null.
                int layerMask = 1 << gameObject.layer;
                m_guiCamera = Utils.FindCamera(transform, layerMask);
                return m_guiCamera;
            }
            return m_guiCamera;
        }
        set { m_guiCamera = value; }
    }

    public virtual Texture Image
    {
        get
        {
            // The atlas texture takes priority over the material's main texture. The result is
            // null when neither exists.
            if (AtlasImage != null)
            {
                return AtlasImage.m_atlasData.m_texture;
            }
            return (renderer != null && renderer.sharedMaterial != null) ? renderer.sharedMaterial.mainTexture : null;
        }
    }

    public bool IsSliced
    {
        get
        {
            if (m_slices != null)
            {
                // A null Slices, or borders that sum to zero, both count as unsliced. This choice
                // decides whether UpdateMesh builds the 16-vertex grid.
                return ((m_slices.m_left + m_slices.m_right + m_slices.m_top + m_slices.m_bottom) != 0);
            }
            return false;
        }
    }

    public bool IsStretched
    {
        get
        {
            if (m_stretchSizes != null)
            {
                // When set, these border sizes are used for the displayed borders in place of the
                // slice widths.
                return ((m_stretchSizes.m_left + m_stretchSizes.m_right + m_stretchSizes.m_top + m_stretchSizes.m_bottom) != 0);
            }
            return false;
        }
    }

    public float ScaleFactor
    {
        get { return m_scaleFactor; }
    }

    public bool FixedPixelSize
    {
        get { return m_fixedPixelSize; }
        set { m_fixedPixelSize = value; }
    }

    public Vector2 Repeat
    {
        get { return m_repeat; }
        set { m_repeat = value; }
    }

    public TextAnchor Anchor
    {
        get { return m_anchor; }
        set { m_anchor = value; }
    }

    public Color VertColor
    {
        get { return m_vertColor; }
        set { m_vertColor = value; }
    }

    private Vector2 DefaultSize
    {
        get
        {
            // texWidth and texHeight become the pixel size of the atlas sub-image. For example, a
            // 1024-wide texture with an image UV width of 0.25 gives 256.
            Texture tex = Image;
            float texWidth = 0.0f;
            float texHeight = 0.0f;
            Vector2 size = Vector2.zero;

            if (tex != null)
            {
                texWidth = tex.width;
                texHeight = tex.height;
                if (AtlasImage != null)
                {
                    texWidth *= AtlasImage.UVs.width;
                    texHeight *= AtlasImage.UVs.height;
                }
            }

            // Here the full texture size is used, and the block at 236 scales it down by the
            // image's UV fraction. That gives the same sub-image size as texWidth and texHeight.
            if (SizeMode == SizeModes.TextureSize && tex != null)
            {
                size.x = tex.width;
                size.y = tex.height;
            }
            else if (IsStretched && IsSliced && tex != null)
            {
                // The centre keeps its pixel size and the borders are replaced by the stretch
                // sizes. For an image 256 wide with 16-pixel side slices and 8-pixel stretch
                // sizes, the centre is 224 and the result is 8 + 224 + 8 = 240.
                float imgWidth = texWidth - (m_slices.m_left + m_slices.m_right);
                float imgHeight = texHeight - (m_slices.m_top + m_slices.m_bottom);
                size.x = m_stretchSizes.m_left + imgWidth + m_stretchSizes.m_right;
                size.y = m_stretchSizes.m_top + imgHeight + m_stretchSizes.m_bottom;
            }
            else
            {
                // Pixels and WorldUnits modes use the serialized width and height, and so does any
                // case where no texture was found.
                size.x = m_width;
                size.y = m_height;
            }

            if (tex != null && SizeMode == SizeModes.TextureSize)
            {
                if (AtlasImage == null)
                {
                    // With no atlas, m_uvRange selects the fraction of the texture, which defaults
                    // to all of it.
                    size.x *= m_uvRange.x;
                    size.y *= m_uvRange.y;
                }
                else
                {
                    size.x *= AtlasImage.UVs.width;
                    size.y *= AtlasImage.UVs.height;
                }
            }
            return size;
        }
    }
    #endregion

    private void Awake()
    {
        // UpdateScaleFactor is not called on this path, so the build uses the serialized
        // m_scaleFactor.
        if (!m_meshUpdated)
        {
            m_desiredSize = DefaultSize;
            UpdateMesh();
        }
    }

    /// <summary>
    /// Updates the scale factor.
    /// </summary>
    void UpdateScaleFactor(int _defaultScreenHeight)
    {
        // The scale factor is world units per unit of m_desiredSize, and UpdateMesh multiplies by
        // it.
        m_defaultScreenHeight = _defaultScreenHeight;
        if (SizeMode == SizeModes.WorldUnits)
        {
            // In WorldUnits mode the desired size is already in world units.
            m_scaleFactor = 1.0f;
        }
        else if (GuiCamera.isOrthoGraphic)
        {
            if (m_useNativeResolution == false)
            {
                // An orthographic camera shows 2 * orthographicSize world units vertically, so
                // dividing by the reference screen height gives world units per pixel. For
                // example, a size of 5 at a height of 720 gives 10 / 720, about 0.0139.
                m_scaleFactor = ((GuiCamera.orthographicSize * 2.0f) / m_defaultScreenHeight);
            }
            else
            {
                // Native resolution divides by the real Screen.height, so one unit maps to one
                // physical screen pixel.
                m_scaleFactor = ((GuiCamera.orthographicSize * 2.0f) / Screen.height);
            }
        }
        else
        {
            // For a perspective camera, the depth is measured along the camera's forward axis, and
            // the visible height at that depth is 2 * depth * tan(fov / 2). For example, a fov of
            // 60 at depth 10 gives about 11.55 world units, which is then divided per pixel.
            Vector3 separation = transform.position - GuiCamera.transform.position;
            float depth = Mathf.Abs(Vector3.Dot(separation, GuiCamera.transform.forward));
            float scaler = Mathf.Tan(Mathf.Deg2Rad * (GuiCamera.fov * 0.5f)) * depth * 2.0f;
            if (m_useNativeResolution == false)
            {
                m_scaleFactor = scaler / m_defaultScreenHeight;
            }
            else
            {
                m_scaleFactor = scaler / Screen.height;
            }
        }
    }

    public void MakeUnique(int _defaultScreenHeight)
    {
        // Both builders write into the assigned sharedMesh when there is one. Clearing it first
        // makes them create a new Mesh instead of altering one that other objects may also
        // reference.
        MeshFilter _mf = (MeshFilter)gameObject.GetComponent(typeof(MeshFilter));
        _mf.sharedMesh = null;
        addMesh(_defaultScreenHeight);
    }

    /// <summary>
    /// The scale factor must be set before UpdateMesh, which reads it. Reloading DefaultSize also
    /// discards any size set earlier through setSize, setWidth or setHeight.
    /// </summary>
    public virtual void addMesh(int _defaultScreenHeight)
    {
        UpdateScaleFactor(_defaultScreenHeight);
        m_desiredSize = DefaultSize;
        UpdateMesh();
    }

    ///<summary>
    ///Sets the world size.
    ///</summary>
    /// <param name='width'>
    ///Width.
    ///</param>
    /// <param name='height'>
    ///Height.
    ///</param>
    public void setWorldSize(float width, float height)
    {
        // The world size is divided back into m_desiredSize units, and UpdateMesh multiplies them
        // by ScaleFactor again, so the mesh ends up exactly this size in world units.
        setSize(width / ScaleFactor, height / ScaleFactor);
    }

    ///<summary>
    ///Sets the size.
    ///</summary>
    public void setSize(float width, float height)
    {
        // Each setter does a full rebuild, so setting width and height together through setSize
        // costs one rebuild instead of two.
        m_desiredSize.x = width;
        m_desiredSize.y = height;
        UpdateMesh();
    }

    public void setWidth(float width)
    {
        m_desiredSize.x = width;
        UpdateMesh();
    }

    public void setHeight(float height)
    {
        m_desiredSize.y = height;
        UpdateMesh();
    }

    public void UpdateMesh()
    {
        MeshFilter _mf = (MeshFilter)gameObject.GetComponent(typeof(MeshFilter));
        // Shadows are switched off only when no mesh is assigned yet, which happens on the first
        // build or after MakeUnique.
        if (_mf.sharedMesh == null)
        {
            renderer.castShadows = false;
            renderer.receiveShadows = false;
        }

        // After this point the Size property returns m_worldSize instead of its estimate.
        m_currentSize = m_desiredSize;
        m_worldSize = m_currentSize * ScaleFactor;

        // The chosen builder reuses the current mesh object, so switching between sliced and
        // unsliced changes that mesh in place.
        if (IsSliced)
        {
            _mf.sharedMesh = Make3x3(m_worldSize);
        }
        else
        {
            _mf.sharedMesh = Make1x1(m_worldSize);
        }
        m_meshUpdated = true;
    }

    private Mesh Make1x1(Vector2 planeSize)
    {
        //get the plane dimensions
        float width = planeSize.x;
        float height = planeSize.y;
        float halfWidth = width * 0.5f;
        float halfHeight = height * 0.5f;

        //initialize the component arrays
        verts = new Vector3[4];
        normals = new Vector3[4];
        uvs = new Vector2[4];
        indices = new int[6];//2 faces per quad - 3 indices per face
        colors = new Color[4] { m_vertColor, m_vertColor, m_vertColor, m_vertColor };
        sliceVerts = new Vector3[4];
        sliceUvs = new Vector2[4];

        // The quad is laid out with its lower-left corner at the origin, and the anchor step then
        // moves that reference point.
        verts[0] = new Vector3(0, height, 0);//upper left
        verts[1] = new Vector3(0, 0, 0);//lower left
        verts[2] = new Vector3(width, 0, 0);//lower right
        verts[3] = new Vector3(width, height, 0);//upper right

        for (int i = 0; i < 4; i++)
        {
            // Centre anchors subtract half a dimension and Right or Upper anchors subtract a whole
            // one, while Left and Lower anchors keep the origin on that edge. For example,
            // MiddleCenter with width 2 and height 1 spans x -1..1 and y -0.5..0.5.
            if (m_anchor == TextAnchor.UpperCenter || m_anchor == TextAnchor.MiddleCenter || m_anchor == TextAnchor.LowerCenter)
            {
                verts[i].x -= halfWidth;
            }
            if (m_anchor == TextAnchor.UpperRight || m_anchor == TextAnchor.MiddleRight || m_anchor == TextAnchor.LowerRight)
            {
                verts[i].x -= width;
            }
            if (m_anchor == TextAnchor.UpperLeft || m_anchor == TextAnchor.UpperCenter || m_anchor == TextAnchor.UpperRight)
            {
                verts[i].y -= height;
            }
            if (m_anchor == TextAnchor.MiddleLeft || m_anchor == TextAnchor.MiddleCenter || m_anchor == TextAnchor.MiddleRight)
            {
                verts[i].y -= halfHeight;
            }
        }

        normals[0] = new Vector3(0, 0, -1);
        normals[1] = new Vector3(0, 0, -1);
        normals[2] = new Vector3(0, 0, -1);
        normals[3] = new Vector3(0, 0, -1);

        if (AtlasImage == null)
        {
            Vector3 newStart = new Vector2(m_uvStart.x, m_uvStart.y);
            Vector2 newRange = new Vector2(m_uvRange.x, m_uvRange.y);
            // Outside TextureSize mode the UV range can exceed 1 and tile the texture when its
            // wrap mode is Repeat. With a fixed pixel size, a desired width of 512 on a 256-pixel
            // texture gives a u range of 2, which shows two copies at their native pixel size.
            if (SizeMode != SizeModes.TextureSize)
            {
                Texture tex = Image;
                if (m_fixedPixelSize == true && tex != null)
                {
                    newRange.x = m_desiredSize.x / tex.width;
                    newRange.y = m_desiredSize.y / tex.height;
                }
                else
                {
                    newRange.x = m_repeat.x;
                    newRange.y = m_repeat.y;
                }
            }
            // The UV order follows the vertex order: upper left, lower left, lower right, upper
            // right.
            uvs[0] = new Vector2(newStart.x, newStart.y + newRange.y);
            uvs[1] = new Vector2(newStart.x, newStart.y);
            uvs[2] = new Vector2(newStart.x + newRange.x, newStart.y);
            uvs[3] = new Vector2(newStart.x + newRange.x, newStart.y + newRange.y);
        }
        else
        {
            // With an atlas image, the UVs cover exactly its rect, and repeat and fixed pixel size
            // are ignored.
            Rect img_uvs = AtlasImage.UVs;
            uvs[0] = new Vector2(img_uvs.xMin, img_uvs.yMax);
            uvs[1] = new Vector2(img_uvs.xMin, img_uvs.yMin);
            uvs[2] = new Vector2(img_uvs.xMax, img_uvs.yMin);
            uvs[3] = new Vector2(img_uvs.xMax, img_uvs.yMax);
        }

        // Triangles 0-2-1 and 0-3-2 wind clockwise as seen by a camera looking along +z, which
        // Unity treats as the front face.
        indices[0] = 0;
        indices[1] = 2;
        indices[2] = 1;
        indices[3] = 0;
        indices[4] = 3;
        indices[5] = 2;

        MeshFilter mf = gameObject.GetComponent<MeshFilter>();
        Mesh mesh = mf.sharedMesh;
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        // A reused 3x3 mesh's triangles would reach past these 4 vertices.
        mesh.triangles = new int[0];
        mesh.vertices = verts;
        mesh.uv = uvs;
        mesh.triangles = indices;
        mesh.colors = colors;
        mesh.RecalculateBounds();

        if (collider != null)
        {
            collider.bounds.Encapsulate(mesh.bounds);
        }

        // This flag makes the slice methods treat the arrays as 4 entries long.
        is3x3 = false;
        return mesh;
    }

    /*12--13--14--15
      |   |   |   |
      |   |   |   |
      8---9---10--11
      |   |   |   |
      |   |   |   |
      4---5---6---7
      |   |   |   |
      |   |   |   |
      0---1---2---3
    */
    private Mesh Make3x3(Vector2 planeSize)
    {
        float width = planeSize.x;
        float height = planeSize.y;

        // Only the material's texture is consulted here, not the atlas texture that the Image
        // property would return.
        Texture tex = (renderer != null && renderer.sharedMaterial != null) ? renderer.sharedMaterial.mainTexture : null;

        float left = m_slices.m_left;
        float right = m_slices.m_right;
        float top = m_slices.m_top;
        float bottom = m_slices.m_bottom;

        //initialize the component arrays
        verts = new Vector3[16];
        normals = new Vector3[16];
        uvs = new Vector2[16];
        indices = new int[54];
        colors = new Color[16];
        for (int i = 0; i < 16; ++i)
        {
            colors[i] = m_vertColor;
        }
        sliceVerts = new Vector3[16];
        sliceUvs = new Vector2[16];

        float u1;
        float u2;
        float v1;
        float v2;
        // These first values survive only when there is no texture. In that case each border is a
        // fixed fraction of the mesh, so it scales with it. For example, a desired width of 100
        // with a left slice of 10 gives u1 = 0.1, and at a world width of 2 that gives col1 = 0.2.
        if (tex == null)
        {
            u1 = (left / m_desiredSize.x);
            u2 = 1.0f - (right / m_desiredSize.x);
            v1 = top / m_desiredSize.y;
            v2 = 1.0f - (bottom / m_desiredSize.y);
        }
        else
        {
            u1 = left / tex.width;
            u2 = 1.0f - (right / tex.width);
            v1 = top / tex.height;
            v2 = 1.0f - (bottom / tex.height);
        }

        float col1 = width * u1;
        float col2 = width * u2;
        float row1 = height * v1;
        float row2 = height * v2;

        if (tex != null)
        {
            // The u and v values become fractions of the sub-image, and they are mapped into the
            // atlas rect after the grid is built.
            float texWidth = tex.width;
            float texHeight = tex.height;
            if (AtlasImage != null)
            {
                texWidth *= AtlasImage.UVs.width;
                texHeight *= AtlasImage.UVs.height;
            }

            u1 = left / texWidth;
            u2 = 1.0f - (right / texWidth);
            v1 = top / texHeight;
            v2 = 1.0f - (bottom / texHeight);

            float col1_new;
            float col2_new;
            float row1_new;
            float row2_new;
            // The borders keep their own size in m_desiredSize units, either the slice widths or
            // the stretch sizes, and only the centre stretches. For example, a desired width of
            // 200 with 16-pixel sides and a scale of 0.01 gives col1 = 0.16 and col2 = 1.84.
            if (!IsStretched)
            {
                col1_new = left;
                col2_new = m_desiredSize.x - right;
                row1_new = top;
                row2_new = m_desiredSize.y - bottom;
            }
            else
            {
                col1_new = m_stretchSizes.m_left;
                col2_new = m_desiredSize.x - m_stretchSizes.m_right;
                row1_new = m_stretchSizes.m_top;
                row2_new = m_desiredSize.y - m_stretchSizes.m_bottom;
            }

            float xScale = m_scaleFactor;
            float yScale = m_scaleFactor;

            col1 = col1_new * xScale;
            col2 = col2_new * xScale;
            row1 = row1_new * yScale;
            row2 = row2_new * yScale;
        }

        // Columns run left to right and rows bottom to top. Because the slice sizes are measured
        // inward from each edge, rows[1] works out to the bottom border height and _v[1] to bottom
        // / texHeight.
        float[] cols = new float[] { 0, col1, col2, width };
        float[] rows = new float[] { 0, height - row2, height - row1, height };
        float[] _u = new float[] { 0, u1, u2, 1 };
        float[] _v = new float[] { 0, 1 - v2, 1 - v1, 1 };

        int count = 0;
        // The loop runs row by row, so count = row * 4 + col, which matches the index diagram
        // above.
        for (int row = 0; row < 4; ++row)
        {
            for (int col = 0; col < 4; ++col)
            {
                uvs[count] = new Vector2(_u[col], _v[row]);
                verts[count] = new Vector3(cols[col], rows[row]);
                sliceVerts[count] = new Vector3(cols[col], rows[row]);
                sliceUvs[count] = new Vector2(_u[col], _v[row]);

                float halfWidth = width * 0.5f;
                float halfHeight = height * 0.5f;
                // The anchor shift is the same as in Make1x1, and it is applied only to verts.
                if (m_anchor == TextAnchor.UpperCenter || m_anchor == TextAnchor.MiddleCenter || m_anchor == TextAnchor.LowerCenter)
                {
                    verts[count].x -= halfWidth;
                }
                if (m_anchor == TextAnchor.UpperRight || m_anchor == TextAnchor.MiddleRight || m_anchor == TextAnchor.LowerRight)
                {
                    verts[count].x -= width;
                }
                if (m_anchor == TextAnchor.UpperLeft || m_anchor == TextAnchor.UpperCenter || m_anchor == TextAnchor.UpperRight)
                {
                    verts[count].y -= height;
                }
                if (m_anchor == TextAnchor.MiddleLeft || m_anchor == TextAnchor.MiddleCenter || m_anchor == TextAnchor.MiddleRight)
                {
                    verts[count].y -= halfHeight;
                }
                ++count;
            }
        }

        // Each grid UV in 0..1 is mapped into the atlas rect as u * width + xMin, and v * height +
        // yMin for the vertical axis.
        if (AtlasImage != null)
        {
            Rect img_uvs = AtlasImage.UVs;
            Vector2 start = new Vector2(img_uvs.xMin, img_uvs.yMin);
            for (count = 0; count < 16; count++)
            {
                uvs[count].x = uvs[count].x * AtlasImage.UVs.width + start.x;
                uvs[count].y = uvs[count].y * AtlasImage.UVs.height + start.y;
            }
        }

        // Each of the 9 cells takes two triangles, so 9 * 6 = 54 indices. a and b are the lower
        // corners of a cell, and c and d are the ones above them.
        int index = 0;
        for (int row = 0; row < 3; ++row)
        {
            for (int col = 0; col < 3; ++col)
            {
                int a = col + (row * 4);
                int b = a + 1;
                int c = a + 4;
                int d = c + 1;

                // The order a, c, b then b, c, d gives the same clockwise winding as Make1x1.
                indices[index] = a;
                indices[index + 1] = c;
                indices[index + 2] = b;
                indices[index + 3] = b;
                indices[index + 4] = c;
                indices[index + 5] = d;
                index += 6;
            }
        }

        //push our arrays into the vertex attributes
        MeshFilter mf = gameObject.GetComponent<MeshFilter>();
        Mesh mesh = mf.sharedMesh;
        if (mesh == null)
        {
            mesh = new Mesh();
        }
        // Triangles are not cleared here because the earlier indices, whether from a 4- or a
        // 16-vertex mesh, all stay within the 16 new vertices.
        mesh.vertices = verts;
        mesh.uv = uvs;
        mesh.triangles = indices;
        mesh.colors = colors;
        mesh.RecalculateBounds();
        mesh.Optimize();

        if (collider != null)
        {
            collider.bounds.Encapsulate(mesh.bounds);
        }

        is3x3 = true;
        return mesh;
    }

    public void setMaterial(Material m)
    {
        // A null material is ignored, which keeps the current one.
        if (m != null)
        {
            renderer.sharedMaterial = m;
        }
    }

    /// <summary>
    /// This clips the sprite to the left fRatio of its world width. The copy from verts and uvs on
    /// every call means successive calls never compound.
    /// </summary>
    public void horizontalSlice(float fRatio)
    {
        //Ensure the ratio specified can only be between 0 and 1
        fRatio = Mathf.Clamp(fRatio, 0.0f, 1.0f);
        if (is3x3)
        {
            // xPos is the world x of the cut, measured from the left edge of the bottom row.
            float xPos = m_worldSize.x * fRatio + verts[0].x;
            for (int i = 0; i < 16; ++i)
            {
                sliceVerts[i].x = verts[i].x;
                sliceVerts[i].y = verts[i].y;
                sliceVerts[i].z = verts[i].z;
                sliceUvs[i].x = uvs[i].x;
                sliceUvs[i].y = uvs[i].y;
            }

            // Finds the column band that holds xPos, moves the vertices of the later columns onto
            // the cut and interpolates their u. This keeps the texture from being squeezed.
            if (xPos >= verts[0].x && xPos < verts[1].x)
            {
                for (int i = 0; i < 16; i += 4)
                {
                    sliceVerts[i + 1].x = sliceVerts[i + 2].x = sliceVerts[i + 3].x = xPos;
                }
                fRatio = (xPos - verts[0].x) / (verts[1].x - verts[0].x);
                float cutU = (uvs[1].x - uvs[0].x) * fRatio + uvs[0].x;
                for (int i = 0; i < 16; i += 4)
                {
                    sliceUvs[i + 1].x = sliceUvs[i + 2].x = sliceUvs[i + 3].x = cutU;
                }
            }
            else if (xPos >= verts[1].x && xPos <= verts[2].x)
            {
                for (int i = 0; i < 16; i += 4)
                {
                    sliceVerts[i + 2].x = sliceVerts[i + 3].x = xPos;
                }
                fRatio = (xPos - verts[1].x) / (verts[2].x - verts[1].x);
                float cutU = (uvs[2].x - uvs[1].x) * fRatio + uvs[1].x;
                for (int i = 0; i < 16; i += 4)
                {
                    sliceUvs[i + 2].x = sliceUvs[i + 3].x = cutU;
                }
            }
            else
            {
                for (int i = 0; i < 16; i += 4)
                {
                    sliceVerts[i + 3].x = xPos;
                }
                fRatio = (xPos - verts[2].x) / (verts[3].x - verts[2].x);
                float cutU = (uvs[3].x - uvs[2].x) * fRatio + uvs[2].x;
                for (int i = 0; i < 16; i += 4)
                {
                    sliceUvs[i + 3].x = cutU;
                }
            }

            //push our arrays into the vertex attributes
            MeshFilter mf = GetComponent<MeshFilter>();
            // Unlike sharedMesh, mf.mesh gives this filter its own mesh instance, so the cut
            // affects only this sprite.
            Mesh mesh = mf.mesh;
            mesh.vertices = sliceVerts;
            mesh.uv = sliceUvs;
            mesh.triangles = indices;
        }
        else
        {
            // For a single quad only the right-hand vertices 2 and 3 move. The u value is
            // interpolated across the whole width, so a ratio of 0.5 on atlas u values 0.25..0.5
            // gives 0.375.
            float xPos = m_worldSize.x * fRatio + verts[0].x;
            for (int i = 0; i < 4; ++i)
            {
                sliceVerts[i].x = verts[i].x;
                sliceVerts[i].y = verts[i].y;
                sliceVerts[i].z = verts[i].z;
                sliceUvs[i].x = uvs[i].x;
                sliceUvs[i].y = uvs[i].y;
            }
            sliceVerts[2].x = xPos;
            sliceVerts[3].x = xPos;
            float cutU = (uvs[2].x - uvs[0].x) * fRatio + uvs[0].x;
            sliceUvs[2].x = cutU;
            sliceUvs[3].x = cutU;

            //push our arrays into the vertex attributes
            MeshFilter mf = GetComponent<MeshFilter>();
            Mesh mesh = mf.mesh;
            mesh.vertices = sliceVerts;
            mesh.uv = sliceUvs;
        }
    }

    /// <summary>
    /// This clips the sprite to the bottom fRatio of its height. When the last build was a single
    /// quad, the method changes nothing.
    /// </summary>
    public void verticalSlice(float fRatio)
    {
        //Ensure the ratio specified can only be between 0 and 1
        fRatio = Mathf.Clamp(fRatio, 0.0f, 1.0f);
        if (is3x3)
        {
            float yPos = m_worldSize.y * fRatio + verts[0].y;
            for (int i = 0; i < 16; ++i)
            {
                sliceVerts[i].x = verts[i].x;
                sliceVerts[i].y = verts[i].y;
                sliceVerts[i].z = verts[i].z;
                sliceUvs[i].x = uvs[i].x;
                sliceUvs[i].y = uvs[i].y;
            }

            // The bands are bounded by the row starts at indices 0, 4, 8 and 12. Every row above
            // the cut collapses onto yPos and takes the interpolated v, so the texture is cropped
            // instead of squeezed.
            if (yPos >= verts[0].y && yPos < verts[4].y)
            {
                for (int i = 4; i < 16; ++i)
                {
                    sliceVerts[i].y = yPos;
                }
                fRatio = (yPos - verts[0].y) / (verts[4].y - verts[0].y);
                float cutV = (uvs[4].y - uvs[0].y) * fRatio + uvs[0].y;
                for (int i = 4; i < 16; ++i)
                {
                    sliceUvs[i].y = cutV;
                }
            }
            else if (yPos >= verts[4].y && yPos <= verts[8].y)
            {
                for (int i = 8; i < 16; ++i)
                {
                    sliceVerts[i].y = yPos;
                }
                fRatio = (yPos - verts[4].y) / (verts[8].y - verts[4].y);
                float cutV = (uvs[8].y - uvs[4].y) * fRatio + uvs[4].y;
                for (int i = 8; i < 16; ++i)
                {
                    sliceUvs[i].y = cutV;
                }
            }
            else
            {
                for (int i = 12; i < 16; ++i)
                {
                    sliceVerts[i].y = yPos;
                }
                fRatio = (yPos - verts[8].y) / (verts[12].y - verts[8].y);
                float cutV = (uvs[12].y - uvs[8].y) * fRatio + uvs[8].y;
                for (int i = 12; i < 16; ++i)
                {
                    sliceUvs[i].y = cutV;
                }
            }

            //push our arrays into the vertex attributes
            MeshFilter mf = GetComponent<MeshFilter>();
            Mesh mesh = mf.mesh;
            mesh.vertices = sliceVerts;
            mesh.uv = sliceUvs;
            mesh.triangles = indices;
        }
    }

    ///<summary>
    ///Sets the UVs.
    ///</summary>
    public static void SetUVs(Mesh mesh, Rect img_uvs)
    {
        // Unity's mesh.uv returns a copy, so the edited array has to be assigned back. Meshes
        // without exactly 4 UVs, such as sliced ones, are left unchanged.
        Vector2[] uvs = mesh.uv;
        if (uvs.Length == 4)
        {
            uvs[0] = new Vector2(img_uvs.xMin, img_uvs.yMax);
            uvs[1] = new Vector2(img_uvs.xMin, img_uvs.yMin);
            uvs[2] = new Vector2(img_uvs.xMax, img_uvs.yMin);
            uvs[3] = new Vector2(img_uvs.xMax, img_uvs.yMax);
            mesh.uv = uvs;
        }
    }

    /// <summary>
    /// The border sizes are in texture pixels, or in m_desiredSize units when there is no texture.
    /// Each is measured inward from its own edge.
    /// </summary>
    [System.Serializable]
    public class Slices
    {
        public float m_left;
        public float m_right;
        public float m_top;
        public float m_bottom;
    }

    /// <summary>
    /// TextureSize takes its size from the image pixels, and Pixels from m_width and m_height, with
    /// both scaled through the GUI camera. WorldUnits fixes the scale factor at 1.
    /// </summary>
    public enum SizeModes : int
    {
        TextureSize,
        Pixels,
        WorldUnits
    }
}
