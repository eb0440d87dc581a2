/*
 * Scrolls a data list smoothly using a fixed pool of rows reused in rotation. Drags and Scroll
 * move only a clamped target, m_desiredScrollOffset. Update eases the drawn offset toward that
 * target, then derives the top data index and the sub-row remainder, and places each pooled row. A
 * row's slot is its data index modulo the pool size, and setItem runs only when the index a slot
 * holds changes. On release the target snaps to the nearest whole row.
 */
using UnityEngine;

/// <summary>
/// Scrollable List of items
/// </summary>
[AddComponentMenu("Bluefield/Frontend/List Smooth")]
public class FrontEndListSmooth : FrontEndItem
{
    public int m_numDisplayItems = 10;
    public Camera cam;
    public AudioClip scrollSound;
    public AudioClip jumpSound;
    public FrontEndItem m_itemTemplate;

    private FrontEndItem[] m_displayItems;
    /// <summary>
    /// Data index each slot currently shows, -1 for none, so Update can skip setItem for slots that
    /// already hold the right item.
    /// </summary>
    private int[] m_displayItemIndex;

    private int m_topIndex;
    private float m_scrollOffset;
    private float m_desiredScrollOffset;

    private int m_numListItems;
    private float m_rowHeight;
    private float m_displaySize;

    private BoxCollider item_bc;
    private BoxCollider list_bc;

    private Plane plane = new Plane(new Vector3(0, 0, -1), Vector3.zero);
    private Vector3 startPos;
    private Vector3 endPos;
    private Vector3 lastPos;
    private Vector3 delta;

    public int ListSize
    {
        get { return m_numListItems; }
        set
        {
            m_numListItems = value;
        }
    }

	void Awake(){
        item_bc = m_itemTemplate.GetComponent<BoxCollider>();
        list_bc = GetComponent<BoxCollider>();

        float y = list_bc.size.y * 0.5f - item_bc.size.y * 0.5f;
        m_rowHeight = item_bc.size.y;
        m_numDisplayItems = (int)(list_bc.size.y / item_bc.size.y);
        m_displaySize = m_numDisplayItems * m_rowHeight;
        m_displayItems = new FrontEndItem[m_numDisplayItems];
        m_displayItemIndex = new int[m_numDisplayItems];
        for (int i = 0; i < m_numDisplayItems; i++)
        {
            FrontEndItem new_item = Instantiate(m_itemTemplate) as FrontEndItem;
            new_item.transform.parent = this.transform;

            float x = -(list_bc.size.x * 0.5f) + item_bc.size.x * 0.5f;
            Vector3 pos = new Vector3(x, y, 0);
            new_item.transform.localPosition = pos;
            clearItem(new_item);
            m_displayItems[i] = new_item;
            m_displayItemIndex[i] = -1;
            y -= item_bc.size.y;
        }
	}

    public void Update()
    {
        // Each frame closes half the remaining gap and snaps once the step is under 1 unit: from 0
        // toward 100 the offset goes 50, 75, 87.5 and so on, then lands on 100.
        float delta = (m_desiredScrollOffset - m_scrollOffset) * 0.5f;
        if (Mathf.Abs(delta) < 1)
        {
            m_scrollOffset = m_desiredScrollOffset;
        }
        else { 
            m_scrollOffset += delta;
        }

        // With rows of 40, offset 130 gives top index 3 and a remainder of 10, which lifts every
        // row by 10.
        m_topIndex = (int)(m_scrollOffset / m_rowHeight);
        float subrow_offset = m_scrollOffset - (m_topIndex * m_rowHeight);

        float y = list_bc.size.y * 0.5f - item_bc.size.y * 0.5f;
        y += subrow_offset;
        for (int i = 0; i < m_displayItems.Length; i++)
        {
            float x = -(list_bc.size.x * 0.5f) + item_bc.size.x * 0.5f;
            Vector3 pos = new Vector3(x, y, 0);
            int ind = i + m_topIndex;
            // With 10 slots, index 13 uses slot 3, so scrolling one row reuses only the slot
            // leaving the top for the new bottom item.
            int rotate = ind % m_numDisplayItems;
            // A row is shown only when its index is inside the data and the view sits on a whole
            // row. Otherwise it is hidden and the remainder zeroed, so later rows still show.
            // Mid-row, the partly scrolled top row is hidden.
            if (ind < m_numListItems && subrow_offset == 0)
            {
                if (m_displayItemIndex[rotate] != ind)
                {
                    setItem(m_displayItems[rotate], ind);
                    m_displayItemIndex[rotate] = ind;
                }
                if (!m_displayItems[rotate].gameObject.activeSelf)
                {
                    m_displayItems[rotate].gameObject.SetActive(true);
                }
                m_displayItems[rotate].transform.localPosition = pos;
            } else {
                subrow_offset = 0;
                if (m_displayItems[rotate].gameObject.activeSelf)
                {
                    m_displayItems[rotate].gameObject.SetActive(false);
                }
            }
            y -= m_rowHeight;
        }
    }

    public virtual void clearItem(FrontEndItem item)
    {
        //override to provide appropriate function for populating list
    }

    public virtual void setItem(FrontEndItem item, int data_index)
    {
        //override to provide appropriate function for populating list
    }

    /// <summary>
    /// Moves only the target, within 0 to total data height minus view height, or 0 when everything
    /// fits: 25 rows of 40 in a 400-high view allow 0 to 600.
    /// </summary>
    public virtual void Scroll(float offset)
    {
        float row_range = m_numListItems * m_rowHeight;
        float max_scroll = row_range - m_displaySize;
        if (max_scroll < 0)
        {
            max_scroll = 0;
        }
        m_desiredScrollOffset += offset;
        if (m_desiredScrollOffset < 0)
        {
            m_desiredScrollOffset = 0;
        }
        if (m_desiredScrollOffset > max_scroll)
        {
            m_desiredScrollOffset = max_scroll;
        }
    }

    /// <summary>
    /// Clamps the same way as the stepped list, then sets both offsets so the view jumps without
    /// easing.
    /// </summary>
    public void jumpTo(int index)
    {
        m_topIndex = index - (m_numDisplayItems / 2);
        if (m_topIndex < 0)
        {
            m_topIndex = 0;
        }
        int max_scroll = m_topIndex + m_numDisplayItems;
        if (max_scroll >= m_numListItems)
        {
            m_topIndex = m_numListItems - m_numDisplayItems;
            if (m_topIndex < 0)
            {
                m_topIndex = 0;
            }
        }
        m_scrollOffset = m_topIndex * m_rowHeight;
        m_desiredScrollOffset = m_scrollOffset;
    }

    public Vector3 getPosition()
    {
        if (cam != null)
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            float dist = 0;
            plane.Raycast(ray,out dist);
            return ray.GetPoint(dist);
        }
        return Input.mousePosition;
    }

    public override void OnPressed()
    {
        startPos = getPosition();
        lastPos = startPos;
        // Cancels easing so the drag continues from where the list is drawn.
        m_desiredScrollOffset = m_scrollOffset;
        base.OnPressed();
    }

    public override void OnDrag()
    {
        Vector3 pos = getPosition();
        delta = pos - lastPos;
        Scroll(delta.y);

        lastPos = pos;
    }

    public override void OnReleased(){

        float half_row = m_rowHeight * 0.5f;
        float row_range = m_numListItems * m_rowHeight;
        float max_scroll = row_range - m_displaySize;
        if (max_scroll < 0)
        {
            max_scroll = 0;
        }
        // Rounds to the nearest row and reclamps: rows of 40 turn 75 into (75 + 20) / 40 = 2.375,
        // truncated to 2, so 80.
        m_desiredScrollOffset = ((int)((m_desiredScrollOffset + half_row) / m_rowHeight) * m_rowHeight);
        if (m_desiredScrollOffset < 0)
        {
            m_desiredScrollOffset = 0;
        }
        if (m_desiredScrollOffset > max_scroll)
        {
            m_desiredScrollOffset = max_scroll;
        }

        endPos = getPosition();
        base.OnReleased();
    }

    /// <summary>
    /// m_topIndex comes from the eased offset, so these report the drawn position, not the target.
    /// </summary>
    public bool canScrollDown()
    {
        int max_scroll = m_topIndex + m_numDisplayItems;
        return max_scroll < m_numListItems;
    }

    public bool canScrollUp()
    {
        return (m_topIndex > 0);
    }
}
