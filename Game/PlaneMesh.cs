/*
 * Builds a flat quad or nine-slice (3x3) mesh on this object's MeshFilter. Its size comes from the
 * texture, an atlas image or user values, and is converted to world units through the camera's
 * visible height. addMesh or the set* methods compute desiredSize with GetDesiredSize. buildMesh
 * then records it as currentSize, caches the scale factor and world size, and updateMesh picks
 * Make1x1 or Make3x3 by cornerSize. HasSizeChanged compares the current scale factor and desired
 * size with those recorded values. horizontalSlice and verticalSlice clip the built mesh to a
 * fraction of its width or height, reusing the vertex and UV arrays the last build left in fields.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class PlaneMesh : MonoBehaviour
{
    public enum SizeModes
    {
        TextureSize, // Texture Size (Screen Pixels 1:1 with Texture Pixels)
        Pixels,      // Pixel Perfect (Screen Pixels)
        WorldUnits,  // World Units
    }

    /// <summary>
    /// Width and Height are in desired units, used only when neither texture sizing nor edge
    /// stretching supplies the size.
    /// </summary>
    public float Width = 1.0f;
    public float Height = 1.0f;
    /// <summary>
    /// Any positive cornerSize makes updateMesh build the nine-slice mesh instead of the single
    /// quad.
    /// </summary>
    public float cornerSize = 0.0f;
    public float cornerSizeY = -1f;
    /// <summary>
    /// Together with PixelPerfect this backs the SizeMode property; TextureSize wins when both are
    /// set.
    /// </summary>
    public bool TextureSize = true;
    
    /// <summary>
    /// Without an atlas image, uvStart offsets the quad's UVs. uvRange is the UV span only in
    /// WorldUnits mode, because the other modes replace it with repeat or a fixed-pixel ratio; it
    /// also scales texture-sized dimensions in GetDesiredSize.
    /// </summary>
    public Vector2 uvStart = new Vector2(0.0f, 0.0f);          // Starting relative UV
    public Vector2 uvRange = new Vector2(1.0f, 1.0f);          // Relative UV range 

    public Vector2 repeat = new Vector2(1.0f, 1.0f);           // UV repeat (note: disables 3x3 corner scaling)
    /// <summary>
    /// Sets which point of the mesh sits at the local origin; both builders shift vertices left or
    /// down by half or the full extent accordingly.
    /// </summary>
    public TextAnchor anchor = TextAnchor.MiddleCenter;

    /// <summary>
    /// When set, on-screen border sizes come from the m_*Width and m_*Height fields instead of the
    /// slice sizes, so borders can differ from their source pixels.
    /// </summary>
    public bool m_stretchEdges     = false;

    /// <summary>
    /// Border sizes in source pixels of the used image (the atlas region when present), used for
    /// the 3x3 UV split.
    /// </summary>
    public float m_leftSlice;
    public float m_rightSlice;
    public float m_topSlice;
    public float m_bottomSlice;

    /// <summary>
    /// On-screen border sizes in desired units, used only when m_stretchEdges is set.
    /// </summary>
    public float m_leftWidth;
    public float m_rightWidth;
    public float m_topHeight;
    public float m_bottomHeight;

    public bool PixelPerfect = false;
    /// <summary>
    /// In non-world modes without an atlas image, this makes the quad's UV span desiredSize divided
    /// by the texture size, so texels map 1:1 rather than stretching.
    /// </summary>
    public bool fixedPixelSize = false;
    /// <summary>
    /// Rescales the scale factor by defaultScreenHeight / Screen.height in CalculateScaleFactor.
    /// </summary>
    public bool m_useNativeResolution = false;

    /// <summary>
    /// When atlas is set, atlasImage resolves imageIndex in it, and that image's UV rect and
    /// texture take priority over the material's.
    /// </summary>
    public TextureAtlas atlas;
    public int imageIndex;

    /// <summary>
    /// Reference screen height that converts desired units to world units; addMesh sets it, and
    /// desiredToWorld divides by it, so a zero value gives infinite or NaN sizes.
    /// </summary>
    public int defaultScreenHeight;

    /// <summary>
    /// Derived from the two flags: TextureSize takes priority over PixelPerfect, and neither flag
    /// means WorldUnits. The setter writes both flags, so they never both read true afterwards.
    /// </summary>
    public SizeModes SizeMode
    {
        get
        {
            if (TextureSize)
            {
                return SizeModes.TextureSize;
            }
            if (PixelPerfect)
            {
                return SizeModes.Pixels;
            }
            return SizeModes.WorldUnits;
        }
        set
        {
            switch (value)
            {
                case SizeModes.TextureSize:
                    PixelPerfect = false;
                    TextureSize = true;
                    break;
                case SizeModes.Pixels:
                    PixelPerfect = true;
                    TextureSize = false;
                    break;
                default:
                    PixelPerfect = false;
                    TextureSize = false;
                    break;                
            }
        }
    }

	/// <summary>
	/// Explicitly assigned camera; while it is null, GuiCamera repeats the search on every read
	/// without caching the result.
	/// </summary>
	private Camera guiCamera = null;
		
    public AtlasImage atlasImage
    {
        get
        {
            if (atlas != null)
            {
                return atlas.GetImage(imageIndex);
            }

            return null;
        }
    }

    public Camera GuiCamera
    {
        get
        {
            if (guiCamera == null)
            {
                // Masks to this object's layer so the search can match a camera by the layer this
                // object is on.
                int layerMask = 1 << gameObject.layer;
                return Utils.FindCamera(transform, layerMask);
            }

            return guiCamera;
        }
        set
        {
            guiCamera = value;
        }
    }

    /// <summary>
    /// Unlike GuiCamera, this returns only the explicitly set camera, or null if none was set.
    /// </summary>
    public Camera ManualCamera
    {
        get
        {
            return guiCamera;
        }
        set
        {
            guiCamera = value;
        }
    }

    /// <summary>
    /// Arrays from the last Make1x1 or Make3x3 call; the slice methods read them as the unclipped
    /// mesh.
    /// </summary>
    protected Vector3[] verts;
    protected Vector3[] normals;
    protected Vector2[] uvs;
    protected int[] indices;

    /// <summary>
    /// Scratch copies rewritten by each slice call and pushed to the mesh; they are never written
    /// back to verts or uvs, so every slice starts from the full mesh.
    /// </summary>
    protected Vector3[] sliceVerts;
    protected Vector2[] sliceUvs;

    /// <summary>
    /// Tells the slice methods whether the arrays hold 16 vertices or 4.
    /// </summary>
    private bool is3x3;

    // Get the texture based on the current atlas image, or the material.
    public virtual Texture GetTexture()
    {
        if (atlasImage != null)
        {
            return atlasImage.m_atlasData.m_texture;
        }
        
        // Falls back to the material's main texture; the result is null when there is no renderer,
        // no material or no texture.
        return (renderer != null && renderer.sharedMaterial != null) ? renderer.sharedMaterial.mainTexture : null;
    }

    // Determine the desired size of the mesh, based on user values or 
    // the source texture.
    public virtual void GetDesiredSize()
    {
        Texture texture = GetTexture();
        // texWidth and texHeight hold the pixel size of the used image: the whole texture, or the
        // atlas region. For example, a 512x512 atlas with a UV rect 0.25 wide and 0.5 high gives
        // 128x256.
        float texWidth = 0.0f;
        float texHeight = 0.0f;

        if (texture != null)
        {
            texWidth = texture.width;
            texHeight = texture.height;

            if (atlasImage != null)
            {
                texWidth *= atlasImage.UVs.width;
                texHeight *= atlasImage.UVs.height;
            }
        }

        // Texture mode starts from the full texture pixels; the atlas or uvRange fraction is
        // applied further down.
        if ((SizeMode == SizeModes.TextureSize) && (texture != null))
        {
            // texture size calculation
            desiredSize.x = texture.width;
            desiredSize.y = texture.height;
        }
        else if (m_stretchEdges && (texture != null))
        {
            // slice based size calculation
            float midWidth = texWidth - (m_leftSlice + m_rightSlice);
            float midHeight = texHeight - (m_topSlice + m_bottomSlice);

            // The middle keeps its source pixels while the borders take their on-screen sizes:
            // texWidth 100 with slices 10+10 and widths 20+20 gives 20 + 80 + 20 = 120.
            desiredSize.x = m_leftWidth + midWidth + m_rightWidth;
            desiredSize.y = m_topHeight + midHeight + m_bottomHeight;
        }
        else
        {
            // user value calculation
            desiredSize.x = Width;
            desiredSize.y = Height;
        }

        // Reduces a texture-mode size to the part in use: the atlas rect's fraction when there is
        // one, otherwise uvRange. For example, a 256-pixel-wide texture with uvRange.x 0.5 yields
        // 128.
        if ((texture != null) && (SizeMode == SizeModes.TextureSize))
        {
            if (atlasImage == null)
            {
                desiredSize.x *= uvRange.x;
                desiredSize.y *= uvRange.y;
            }
            else
            {
                desiredSize.x *= atlasImage.UVs.width;
                desiredSize.y *= atlasImage.UVs.height;
            }
        }
    }

    /// <summary>
    /// The scale factor is checked first, so a camera or screen change reports true without
    /// recomputing the size. GetDesiredSize then overwrites desiredSize with the value derived from
    /// the fields and the texture, which is compared with the size last built.
    /// </summary>
    public virtual bool HasSizeChanged()
    {
        // If the scale factor is different, then recalculate
        if (CalculateScaleFactor() != fScaleFactor) return true;

        // Retrieve the desired size.
        GetDesiredSize();

        if (currentSize != desiredSize)
        {
            return true;
        }
        
        return false;
    }
    
    public virtual void addMesh(int _defaultScreenHeight)
    {
        Texture texture = GetTexture();
        // The reference height must be stored before GetDesiredSize and buildMesh, because the
        // scale factor and the world conversion both use it.
        defaultScreenHeight = _defaultScreenHeight;

        GetDesiredSize();

        // Build the mesh
        buildMesh();
    }

    [SerializeField] float fScaleFactor = 1.0f;		    // current scale factor "set" to the mesh, so that it can detect when we need to rebuild
    /// <summary>
    /// desiredSize is the target in desired units; currentSize is what the last buildMesh applied,
    /// and HasSizeChanged compares the two.
    /// </summary>
    private Vector2 desiredSize = new Vector2();
    private Vector2 currentSize = new Vector2();
    /// <summary>
    /// Mesh extent in local units, derived in buildMesh and read by both builders and the slice
    /// methods.
    /// </summary>
    Vector2 worldSize = Vector2.zero;

    public virtual void buildMesh()
    {
        currentSize = desiredSize;     // currentSize is the currently SET size.
        // Stored before desiredToWorld, which reads this field rather than recomputing it.
        fScaleFactor = CalculateScaleFactor();

        worldSize.x = desiredToWorld(desiredSize.x);
        worldSize.y = desiredToWorld(desiredSize.y);

        updateMesh();
    }

    /// <summary>
    /// Returns the world height of the camera view at this object's depth, or defaultScreenHeight
    /// in WorldUnits mode, where desiredToWorld then returns its input unchanged. For example,
    /// orthographic size 5 gives 10, and fov 60 at depth 10 gives tan(30°)*10*2 ≈ 11.55. The
    /// non-world branch reads GuiCamera several times, and each read repeats the search when no
    /// camera is set.
    /// </summary>
    public float CalculateScaleFactor()
    {
        float scaleFactor = 1.0f;

        if (SizeMode == SizeModes.WorldUnits)
        {
            scaleFactor = defaultScreenHeight;
        }
        else
        {
            // Determine the dimensions of the camera view at the collider's distance.
            if (GuiCamera.isOrthoGraphic)
            {
                scaleFactor = GuiCamera.orthographicSize * 2;
            }
            else
            {
                Vector3 delta = transform.position - GuiCamera.transform.position;
                // The dot product with the camera's forward gives depth along the view axis rather
                // than straight-line distance, which is what the frustum height depends on.
                float dist = Mathf.Abs(Vector3.Dot(delta, GuiCamera.transform.forward));
                scaleFactor = Mathf.Tan(Mathf.Deg2Rad * (GuiCamera.fov) * 0.5f) * dist * 2;
            }
        }

        // if we are fixed to the native resolution, then readjust.
        if (m_useNativeResolution)
        {
            // For example, defaultScreenHeight 768 on a 1536-pixel screen halves the factor, so
            // the mesh covers the same number of screen pixels as at the reference height.
            scaleFactor *= (float)defaultScreenHeight / Screen.height;
        }

        return scaleFactor;
    }

    /// <summary>
    /// For example, scale factor 10 and defaultScreenHeight 768 turn 384 units into 5 world units,
    /// half the view height.
    /// </summary>
    public float desiredToWorld(float pixels)
    {
        return fScaleFactor * (pixels / defaultScreenHeight);
    }

    /// <summary>
    /// Inverse of desiredToWorld, letting the setActual* methods accept world sizes; it uses the
    /// factor stored by the last build.
    /// </summary>
    public float worldToScreen(float size)
    {
        return (size / fScaleFactor) * defaultScreenHeight;
    }

    //Public Setters
    //Set with respect to current desired size/settings.
    public void setSize(float width, float height)
    {
        // The computed size is overwritten on both axes, bypassing Width, Height and the texture
        // until GetDesiredSize is called again.
        GetDesiredSize();
        desiredSize.x = width;
        desiredSize.y = height;
        buildMesh();
    }

    public void setWidth(float width)
    {
        // Recomputing first means the untouched height follows the current fields and texture
        // rather than an older value.
        GetDesiredSize();
        desiredSize.x = width;
        buildMesh();
    }

    public void setHeight(float height)
    {
        GetDesiredSize();
        desiredSize.y = height;
        buildMesh();
    }

    //Set with respect to resulting real sizes.

    public void setActualSize(float width, float height)
    {
        // The conversion uses the scale factor from the previous build before buildMesh stores a
        // new one, so if the camera has moved since then, the built world size differs from the
        // request.
        GetDesiredSize();
        desiredSize.x = worldToScreen(width);
        desiredSize.y = worldToScreen(height);
        buildMesh();
    }

    public void setActualWidth(float width)
    {
        GetDesiredSize();
        desiredSize.x = worldToScreen(width);
        buildMesh();
    }

    public void setActualHeight(float height)
    {
        GetDesiredSize();
        desiredSize.y = worldToScreen(height);
        buildMesh();
    }

    void updateMesh()
    {
        // Shadows are turned off only when no mesh exists yet, on the first build, which leaves
        // later settings untouched.
        MeshFilter filter = (MeshFilter)gameObject.GetComponent(typeof(MeshFilter));

        if (filter.sharedMesh == null)
        {
            renderer.castShadows = false;
            renderer.receiveShadows = false;
        }

        // Both builders refill the existing shared mesh when there is one and hand it back for
        // assignment.
        if (cornerSize > 0)
        {
            filter.sharedMesh = Make3x3(worldSize);
        }
        else
        {
            filter.sharedMesh = Make1x1(worldSize);
        }
    }

    // Initialize the mesh to default values.
    Mesh Make1x1(Vector2 planeSize)
    {
        float xExtent = planeSize.x;
        float yExtent = planeSize.y;

        float xHalf = xExtent * 0.5f;
        float yHalf = yExtent * 0.5f;

        verts = new Vector3[4];
        normals = new Vector3[4];
        uvs = new Vector2[4];
        indices = new int[6];

        sliceVerts = new Vector3[4];
        sliceUvs = new Vector2[4];

        // Vertices run top-left, bottom-left, bottom-right, top-right from a bottom-left origin,
        // before anchoring.
        verts[0] = new Vector3(0.0f, yExtent, 0.0f);
        verts[1] = new Vector3(0.0f, 0.0f, 0.0f);
        verts[2] = new Vector3(xExtent, 0.0f, 0.0f);
        verts[3] = new Vector3(xExtent, yExtent, 0.0f);

        // Anchoring moves the origin: MiddleCenter on a 2x1 quad shifts x by -1 and y by -0.5,
        // centring it, while LowerLeft needs no shift.
        for (int i = 0; i < 4; ++i)
        {
            if ((anchor == TextAnchor.UpperCenter) || (anchor == TextAnchor.MiddleCenter) || (anchor == TextAnchor.LowerCenter))
            {
                verts[i].x -= xHalf;
            }

            if ((anchor == TextAnchor.LowerRight) || (anchor == TextAnchor.MiddleRight) || (anchor == TextAnchor.UpperRight))
            {
                verts[i].x -= xExtent;
            }

            if ((anchor == TextAnchor.UpperLeft) || (anchor == TextAnchor.UpperCenter) || (anchor == TextAnchor.UpperRight))
            {
                verts[i].y -= yExtent;
            }

            if ((anchor == TextAnchor.MiddleLeft) || (anchor == TextAnchor.MiddleCenter) || (anchor == TextAnchor.MiddleRight))
            {
                verts[i].y -= yHalf;
            }
        }

        // All normals face -Z, toward a camera looking along +Z.
        normals[0] = new Vector3(0.0f, 0.0f, -1.0f);
        normals[1] = new Vector3(0.0f, 0.0f, -1.0f);
        normals[2] = new Vector3(0.0f, 0.0f, -1.0f);
        normals[3] = new Vector3(0.0f, 0.0f, -1.0f);

        // If the atlas isn't specified use the default UVs
        if (atlasImage == null)
        {
            Vector3 uvStart3 = new Vector2(uvStart.x, uvStart.y);
            Vector2 uvRange2 = new Vector2(uvRange.x, uvRange.y);

            // In non-world modes, the repeat or fixed-pixel span replaces uvRange.
            if (SizeMode != SizeModes.WorldUnits)
            {
                // Manually calculate quad UV coordinates...
                Texture t = GetTexture();
                if (fixedPixelSize && t != null)
                {
                    // For example, a desired width of 128 on a 256-wide texture gives a UV span of
                    // 0.5, showing half the texture unscaled.
                    uvRange2.x = desiredSize.x / t.width;
                    uvRange2.y = desiredSize.y / t.height;
                }
                else
                {
                    // A repeat above 1 tiles the texture when its wrap mode is Repeat.
                    uvRange2.x = repeat.x;
                    uvRange2.y = repeat.y;
                }
            }

            uvs[0] = new Vector2(uvStart3.x, uvStart3.y + uvRange2.y);
            uvs[1] = new Vector2(uvStart3.x, uvStart3.y);
            uvs[2] = new Vector2(uvStart3.x + uvRange2.x, uvStart3.y);
            uvs[3] = new Vector2(uvStart3.x + uvRange2.x, uvStart3.y + uvRange2.y);
        }
        else  // Otherwise, if it's specified use the provided UV quad.
        {
            // The atlas rect is used whole; uvStart, uvRange and repeat do not apply here.
            Rect img_uvs = atlasImage.UVs;
            uvs[0] = new Vector2(img_uvs.xMin, img_uvs.yMax);
            uvs[1] = new Vector2(img_uvs.xMin, img_uvs.yMin);
            uvs[2] = new Vector2(img_uvs.xMax, img_uvs.yMin);
            uvs[3] = new Vector2(img_uvs.xMax, img_uvs.yMax);
        }

        // Two triangles, 0-2-1 and 0-3-2, wound clockwise as seen from a camera looking along +Z,
        // which Unity treats as the front face.
        indices[0] = 0;
        indices[1] = 2;
        indices[2] = 1;
        indices[3] = 0;
        indices[4] = 3;
        indices[5] = 2;

        MeshFilter filter = gameObject.GetComponent<MeshFilter>();
        Mesh mesh = filter.sharedMesh;

        if (mesh == null)
        {
            mesh = new Mesh();
        }

        // A reused 3x3 mesh's triangles would reach past these 4 vertices.
        mesh.triangles = new int[0];
        mesh.vertices = verts;
        mesh.normals = normals;
        mesh.uv = uvs;
        mesh.triangles = indices;

        // Bounds are recalculated after the vertices change so that culling uses the new extent.
        mesh.RecalculateBounds();

		if (collider != null) collider.bounds.Encapsulate(mesh.bounds);
        
        // Recorded so the slice methods index 4 vertices.
        is3x3 = false;
        return mesh;
    }

    // Initialize the mesh to the 3x3 slice values.
    Mesh Make3x3(Vector2 planeSize)
    {
        // Cache relevant plane values.
        float xExtent = planeSize.x;
        float yExtent = planeSize.y;

        // Get a reference to the current mesh texture.
        Texture texture = (renderer != null && renderer.sharedMaterial != null) ? renderer.sharedMaterial.mainTexture : null;

        // Retrieve the UV coordinate slice pixel values.
        float leftSlice = m_leftSlice;
        float rightSlice = m_rightSlice;
        float topSlice = m_topSlice;
        float bottomSlice = m_bottomSlice;

        // Pre-allocate buffer arrays.
        verts = new Vector3[16];
        // 16 vertices form a 4x4 grid, and 54 indices cover 9 cells of two triangles each.
        normals = new Vector3[16];
        uvs = new Vector2[16];
        indices = new int[54];

        sliceVerts = new Vector3[16];
        sliceUvs = new Vector2[16];

        // Calculate uv coordinates of each slice borders.
        float uLeft = leftSlice / desiredSize.x;
        // When there is no material texture, slices are taken as fractions of the desired size, so
        // the UV and vertex splits coincide; for example, slice 10 on desired width 100 puts the
        // border at u = 0.1 and at 0.1 of the extent.
        float uRight = 1.0f - (rightSlice / desiredSize.x);
        float vTop = topSlice / desiredSize.y;
        float vBottom = 1.0f - (bottomSlice / desiredSize.y);

        // Calculate vertex coorindates.
        float xLeft = xExtent * uLeft;
        float xRight = xExtent * uRight;
        float yBottom = yExtent * vBottom;
        float yTop = yExtent * vTop;

        // Only the material's texture is checked here, not GetTexture. With a texture, UV borders
        // are fractions of the image's pixel size while vertex borders come from desired units, so
        // borders keep their size as the mesh grows.
        if (texture != null)
        {
            float texW = texture.width;
            float texH = texture.height;

            if (atlasImage != null)
            {
                texW *= atlasImage.UVs.width;
                texH *= atlasImage.UVs.height;
            }

            // For example, a 64-pixel-wide image with a 16-pixel left slice gives uLeft 0.25.
            uLeft = leftSlice / texW;
            uRight = 1.0f - (rightSlice / texW);
            vTop = topSlice / texH;
            vBottom = 1.0f - (bottomSlice / texH);

            float vertLeft, vertRight, vertTop, vertBottom;

            if (m_stretchEdges == false)
            {
                // Borders take their slice's pixel size on screen.
                vertLeft = leftSlice;
                vertRight = desiredSize.x - rightSlice;
                vertTop = topSlice;
                vertBottom = desiredSize.y - bottomSlice;
            }
            else
            {
                vertLeft = m_leftWidth;
                vertRight = desiredSize.x - m_rightWidth;
                vertTop = m_topHeight;
                vertBottom = desiredSize.y - m_bottomHeight;
            }

            // Alter vertex coords based on pixel values alternatively.
            xLeft = vertLeft * xExtent / desiredSize.x;
            // Desired units map linearly to the world extent: vertLeft 16 on desired width 128
            // with extent 2 gives xLeft 0.25.
            xRight = vertRight * xExtent / desiredSize.x;
            yTop = vertTop * yExtent / desiredSize.y;
            yBottom = vertBottom * yExtent / desiredSize.y;
        }

        float[] siX = new float[] { 0.0f, xLeft, xRight, xExtent };
        // Rows go bottom to top, while vTop and yTop measure from the top edge, so they are
        // flipped into heights from the bottom; yExtent - yBottom is the bottom border's height.
        float[] siY = new float[] { 0.0f, yExtent - yBottom, yExtent - yTop, yExtent };

        float[] siU = new float[] { 0.0f, uLeft, uRight, 1.0f };
        float[] siV = new float[] { 0.0f, 1.0f - vBottom, 1.0f - vTop, 1.0f };

        int i = 0;

        float xHalf = xExtent * 0.5f;
        float yHalf = yExtent * 0.5f;

        // Define vertices and uvs.
        for (int iy = 0; iy < 4; iy++)
        {
            for (int ix = 0; ix < 4; ix++)
            {
                // Vertex i = ix + 4*iy, so row 0 is the bottom edge and index 0 is the bottom-left
                // corner; sliceVerts keeps the positions before anchoring.
                uvs[i] = new Vector2(siU[ix], siV[iy]);
                verts[i] = new Vector3(siX[ix], siY[iy]);

                sliceVerts[i] = new Vector3(siX[ix], siY[iy]);
                sliceUvs[i] = new Vector2(siU[ix], siV[iy]);

                if ((anchor == TextAnchor.UpperCenter) || (anchor == TextAnchor.MiddleCenter) || (anchor == TextAnchor.LowerCenter))
                {
                    verts[i].x -= xHalf;
                }

                if ((anchor == TextAnchor.LowerRight) || (anchor == TextAnchor.MiddleRight) || (anchor == TextAnchor.UpperRight))
                {
                    verts[i].x -= xExtent;
                }

                if ((anchor == TextAnchor.UpperLeft) || (anchor == TextAnchor.UpperCenter) || (anchor == TextAnchor.UpperRight))
                {
                    verts[i].y -= yExtent;
                }

                if ((anchor == TextAnchor.MiddleLeft) || (anchor == TextAnchor.MiddleCenter) || (anchor == TextAnchor.MiddleRight))
                {
                    verts[i].y -= yHalf;
                }

                i++;
            }
        }

        // The grid UVs so far span 0 to 1; this maps them into the atlas rect, so u 0.5 in a rect
        // starting at 0.25 with width 0.5 becomes 0.5.
        if (atlasImage != null)
        {
            Rect img_uvs = atlasImage.UVs;
            Vector2 uvMin = new Vector2(img_uvs.xMin, img_uvs.yMin);

            i = 0;
            for (; i < uvs.Length; i++)
            {
                uvs[i].x = (uvs[i].x * atlasImage.UVs.width) + uvMin.x;
                uvs[i].y = (uvs[i].y * atlasImage.UVs.height) + uvMin.y;
            }
        }

        i = 0;

        // Setup face indexes
        for (int iy = 0; iy < 3; iy++)
        {
            for (int ix = 0; ix < 3; ix++)
            {
                // vi is the cell's bottom-left vertex; +1 is the vertex to its right, +4 the one
                // above, +5 the one above and right.
                int vi = ix + (iy * 4);

                int vi1 = vi + 1;
                int vi2 = vi + 4;
                int vi3 = vi + 5;

                // Each cell gets the triangles (vi, vi2, vi1) and (vi1, vi2, vi3), clockwise like
                // the quad's.
                indices[i] = vi;
                indices[i + 1] = vi2;
                indices[i + 2] = vi1;

                indices[i + 3] = vi1;
                indices[i + 4] = vi2;
                indices[i + 5] = vi3;

                i += 6;
            }
        }

        MeshFilter filter = gameObject.GetComponent<MeshFilter>();
        Mesh mesh = filter.sharedMesh;

        if (mesh == null)
        {
            mesh = new Mesh();
        }

        mesh.vertices = verts;
        mesh.uv = uvs;
        mesh.triangles = indices;

        mesh.RecalculateBounds();
        // Optimize may reorder the vertices, and horizontalSlice and verticalSlice later write 16
        // vertices by the pre-optimize index order, so they set these triangles again with them.
        mesh.Optimize();

		if (collider != null) collider.bounds.Encapsulate(mesh.bounds);
		
        // Recorded so the slice methods index the 16-vertex grid.
        is3x3 = true;

        return mesh;
    }

    public void setMaterial(Material m)
    {
        // A null material is ignored, leaving the current one in place.
        if (m != null)
        {
            renderer.sharedMaterial = m;
        }
    }

    //Handle slicing
    public void horizontalSlice(float fRatio)
    {
        // Clamped so the cut stays inside the mesh: 0 leaves no width and 1 the full width.
        fRatio = Mathf.Clamp(fRatio, 0, 1);

        // Determine X position to Slice
        float xPosSlice = worldSize.x * fRatio + verts[0].x;

        // 3x3
        if (is3x3)
        {
            // Reset Slice Verts
            for (int i = 0; i < 16; i++)
            {
                // Starting from the full mesh on every call means a smaller ratio can follow a
                // larger one.
                sliceVerts[i].x = verts[i].x;
                sliceVerts[i].y = verts[i].y;
                sliceVerts[i].z = verts[i].z;
                sliceUvs[i].x = uvs[i].x;
                sliceUvs[i].y = uvs[i].y;
            }

            // 2nd Column
            if (xPosSlice >= verts[0].x && xPosSlice < verts[1].x)
            {
                for (int i = 0; i < 16; i += 4)
                {
                    sliceVerts[i + 1].x = sliceVerts[i + 2].x = sliceVerts[i + 3].x = xPosSlice;
                }

                // Local ratio within the column; a cut at 0.1 in a column spanning 0 to 0.2 gives
                // 0.5, so U lands halfway across the border's UVs.
                fRatio = (xPosSlice - verts[0].x) / (verts[1].x - verts[0].x);

                float tmpUV = ((uvs[1].x - uvs[0].x) * fRatio) + uvs[0].x;
                for (int i = 0; i < 16; i += 4)
                {
                    sliceUvs[i + 1].x = sliceUvs[i + 2].x = sliceUvs[i + 3].x = tmpUV;
                }
            }
                // 3rd Column
            else if (xPosSlice >= verts[1].x && xPosSlice <= verts[2].x)
            {
                // The cut is in the middle column, so only the last two vertex columns move.
                for (int i = 0; i < 16; i += 4)
                {
                    sliceVerts[i + 2].x = sliceVerts[i + 3].x = xPosSlice;
                }

                fRatio = (xPosSlice - verts[1].x) / (verts[2].x - verts[1].x);

                float tmpUV = ((uvs[2].x - uvs[1].x) * fRatio) + uvs[1].x;
                for (int i = 0; i < 16; i += 4)
                {
                    sliceUvs[i + 2].x = sliceUvs[i + 3].x = tmpUV;
                }
            }
                // 4th Column
            else
            {
                // The cut is in the right border, so only the last vertex column moves.
                for (int i = 0; i < 16; i += 4)
                {
                    sliceVerts[i + 3].x = xPosSlice;
                }

                fRatio = (xPosSlice - verts[2].x) / (verts[3].x - verts[2].x);

                float tmpUV = ((uvs[3].x - uvs[2].x) * fRatio) + uvs[2].x;
                for (int i = 0; i < 16; i += 4)
                {
                    sliceUvs[i + 3].x = tmpUV;
                }
            }

            MeshFilter filter = GetComponent<MeshFilter>();
            // Reading filter.mesh gives this object its own mesh instance, so the cut does not
            // change a mesh shared with other objects.
            Mesh mesh = filter.mesh;

            mesh.vertices = sliceVerts;
            mesh.uv = sliceUvs;
            mesh.triangles = indices;
        }
            // 1x1
        else
        {
            // Reset Slice Verts
            for (int i = 0; i < 4; i++)
            {
                sliceVerts[i].x = verts[i].x;
                sliceVerts[i].y = verts[i].y;
                sliceVerts[i].z = verts[i].z;
                sliceUvs[i].x = uvs[i].x;
                sliceUvs[i].y = uvs[i].y;
            }

            // Slice
            sliceVerts[2].x = xPosSlice;
            sliceVerts[3].x = xPosSlice;
            // The right-edge vertices 2 and 3 move to the cut and their U is interpolated; ratio
            // 0.25 on UVs 0 to 1 gives U 0.25.
            float tmpUV = ((uvs[2].x - uvs[0].x) * fRatio) + uvs[0].x;
            sliceUvs[2].x = tmpUV;
            sliceUvs[3].x = tmpUV;

            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter.mesh;

            mesh.vertices = sliceVerts;
            mesh.uv = sliceUvs;
        }
    }

    public void verticalSlice(float fRatio)
    {
        // This follows the same scheme on the vertical axis, but only for the 3x3 mesh; a 1x1 mesh
        // is left unchanged.
        fRatio = Mathf.Clamp(fRatio, 0, 1);

        // Determine Y position to Slice
        float yPosSlice = worldSize.y * fRatio + verts[0].y;

        // 3x3
        if (is3x3)
        {
            // Reset Slice Verts
            for (int i = 0; i < 16; i++)
            {
                sliceVerts[i].x = verts[i].x;
                sliceVerts[i].y = verts[i].y;
                sliceVerts[i].z = verts[i].z;
                sliceUvs[i].x = uvs[i].x;
                sliceUvs[i].y = uvs[i].y;
            }

            // 1st Column
            if (yPosSlice >= verts[0].y && yPosSlice < verts[4].y)
            {
                // The cut is in the bottom row, so every row above collapses to the cut height.
                for (int i = 4; i < 16; i++)
                {
                    sliceVerts[i].y = yPosSlice;
                }

                fRatio = (yPosSlice - verts[0].y) / (verts[4].y - verts[0].y);

                float tmpUV = ((uvs[4].y - uvs[0].y) * fRatio) + uvs[0].y;
                for (int i = 4; i < 16; i++)
                {
                    sliceUvs[i].y = tmpUV;
                }
            }
                // 2nd Column
            else if (yPosSlice >= verts[4].y && yPosSlice <= verts[8].y)
            {
                for (int i = 8; i < 16; i++)
                {
                    sliceVerts[i].y = yPosSlice;
                }

                fRatio = (yPosSlice - verts[4].y) / (verts[8].y - verts[4].y);

                float tmpUV = ((uvs[8].y - uvs[4].y) * fRatio) + uvs[4].y;
                for (int i = 8; i < 16; i++)
                {
                    sliceUvs[i].y = tmpUV;
                }
            }
                // 3rd Column
            else
            {
                for (int i = 12; i < 16; i++)
                {
                    sliceVerts[i].y = yPosSlice;
                }

                fRatio = (yPosSlice - verts[8].y) / (verts[12].y - verts[8].y);

                float tmpUV = ((uvs[12].y - uvs[8].y) * fRatio) + uvs[8].y;
                for (int i = 12; i < 16; i++)
                {
                    sliceUvs[i].y = tmpUV;
                }
            }

            MeshFilter filter = GetComponent<MeshFilter>();
            Mesh mesh = filter.mesh;

            mesh.vertices = sliceVerts;
            mesh.uv = sliceUvs;
            mesh.triangles = indices;
        }
    }

    /// <summary>
    /// Rewrites a 4-vertex mesh's UVs to the given rect in the corner order Make1x1 uses; meshes
    /// with other vertex counts are left unchanged.
    /// </summary>
    public static void SetUVs(Mesh mesh, Rect img_uvs)
    {
        Vector2[] in_uvs = mesh.uv;

        if (in_uvs.Length == 4)
        {
            in_uvs[0] = new Vector2(img_uvs.xMin, img_uvs.yMax);
            in_uvs[1] = new Vector2(img_uvs.xMin, img_uvs.yMin);
            in_uvs[2] = new Vector2(img_uvs.xMax, img_uvs.yMin);
            in_uvs[3] = new Vector2(img_uvs.xMax, img_uvs.yMax);

            // mesh.uv returns a copy, so the edited array has to be assigned back to take effect.
            mesh.uv = in_uvs;
        }
        else if (in_uvs.Length == 16)
        {
        }
    }
}
