using UnityEngine;

/// <summary>
/// Pageable between top and bottom of screen.
/// </summary>
public class FrontEndPage : FrontEndItem
{
    public Camera cam;
    private BoxCollider m_box;

    private float scrollOffset;
    private float maxScroll;
    private Vector3 screenTop;
    private Vector3 screenBottom;

    public override void Start()
    {
        base.Start();
        m_box = GetComponent<BoxCollider>();
        // These are world points one pixel inside the top and bottom screen edges, used for the
        // page's anchor and the visible span.
        screenTop = getPosition(new Vector3(-1, Screen.height + 1,0));
        screenBottom = getPosition(new Vector3(-1, 1, 0));
 

        if (m_box != null)
        {
            // The scroll range is the collider height minus the visible span in world units,
            // truncated to a whole number, and zero if the page fits on screen.
            maxScroll = Mathf.Max(0, (int)(m_box.size.y - (screenTop.y - screenBottom.y)));
        }
    }

    void Update()
    {
        // The page is re-anchored to the screen top every frame and shifted up by the drag offset,
        // while x keeps its current value.
        Vector3 pos = screenTop;
        pos.x = transform.position.x;
        pos.y += scrollOffset;
        transform.position = pos;
    }

    Plane plane = new Plane(new Vector3(0, 0, -1), Vector3.zero);
    private Vector3 startPos;
    private Vector3 endPos;
    private Vector3 lastPos;
    private Vector3 delta;

    public Vector3 getPosition()
    {
        return getPosition(Input.mousePosition);
    }

    public Vector3 getPosition(Vector3 v)
    {
        if (cam != null)
        {
            Ray ray = cam.ScreenPointToRay(v);
            float dist = 0;
            plane.Raycast(ray, out dist);
            return ray.GetPoint(dist);
        }
        return v;
    }

    public override void OnPressed()
    {
        startPos = getPosition();
        lastPos = startPos;
        base.OnPressed();
    }

    public override void OnDrag()
    {
        Vector3 pos = getPosition();
        delta = pos - lastPos;
        scrollOffset += delta.y;
        lastPos = pos;
        // The drag offset is clamped to 0..maxScroll.
        if (scrollOffset < 0)
        {
            scrollOffset = 0;
        }
        if (scrollOffset > maxScroll)
        {
            scrollOffset = maxScroll;
        }
    }

    public override void OnReleased(){
        endPos = getPosition();
    }
}
