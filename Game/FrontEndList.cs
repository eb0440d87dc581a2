/*
 * Shows a long data list through a fixed pool of row objects cloned from a template, one per row
 * that fits in the list's box collider. m_topIndex picks which data index sits in the first row.
 * Scroll and jumpTo move it within bounds, and updateTable then fills each visible row through the
 * overridable setItem and blanks rows past the data with clearItem. Drags scroll by whole rows,
 * and a short tap without scrolling steps one row. Setting ListSize returns to the top and
 * refills.
 */
using UnityEngine;

/// <summary>
/// Scrollable List of items
/// </summary>
public class FrontEndList : FrontEndItem
{
    /// <summary>
    /// Awake replaces this with the number of template rows that fit in the collider height, so the
    /// inspector value is overwritten.
    /// </summary>
    public int m_displaySize = 10;
    public Camera cam;
    public AudioClip scrollSound;
    public AudioClip jumpSound;
    public FrontEndItem m_itemTemplate;

    private FrontEndItem[] m_displayItems;
    private FrontEndItem[] m_itemRenderOrder;
    private int m_topIndex;
    private int m_listSize;
    private float m_rowHeight;
    private float downTime;
    private float audioDelay;
    private bool bScrolled;

    private Plane plane = new Plane(new Vector3(0, 0, -1), Vector3.zero);
    private Vector3 startPos;
    private Vector3 endPos;
    private Vector3 lastPos;
    private Vector3 delta;

    public int ListSize
    {
        get { return m_listSize; }
        set
        {
            m_listSize = value;
            fillList();
        }
    }
	
	void Awake(){
		BoxCollider template_bc = m_itemTemplate.GetComponent<BoxCollider>();
		BoxCollider list_bc = GetComponent<BoxCollider>();

		// Rows stack downward from the top edge, each centred in its row and aligned to the left
		// edge: a list 400 high with a template 40 high gives 10 rows at y = 180, 140, ... -180.
		float y = list_bc.size.y*0.5f - template_bc.size.y*0.5f;
        m_rowHeight = template_bc.size.y;
        m_displaySize = (int)(list_bc.size.y / template_bc.size.y);
		m_displayItems = new FrontEndItem[m_displaySize];
        m_itemRenderOrder = new FrontEndItem[m_displaySize];
		for(int i = 0; i < m_displaySize; i++){
			FrontEndItem new_item = Instantiate(m_itemTemplate) as FrontEndItem;
			new_item.transform.parent = this.transform;

			float x = -(list_bc.size.x*0.5f) + template_bc.size.x*0.5f;
			Vector3 pos = new Vector3(x,y,0);
			new_item.transform.localPosition = pos;
			clearItem(new_item);
			m_displayItems[i] = new_item;
            m_itemRenderOrder[i] = new_item;
			y -= template_bc.size.y;
		}
	}

    /// <summary>
    /// Only the first m_listSize rows stay active, so a list shorter than the pool hides its spare
    /// rows; activeSelf is checked so SetActive is not called every frame.
    /// </summary>
    public void Update()
    {
        for (int i = 0; i < m_displayItems.Length; i++)
        {
            if (i < m_listSize && m_displayItems[i] != null && !m_displayItems[i].gameObject.activeSelf)
            {
                m_displayItems[i].gameObject.SetActive(true);
            }
            else if (i >= m_listSize && m_displayItems[i] != null && m_displayItems[i].gameObject.activeSelf)
            {
                m_displayItems[i].gameObject.SetActive(false);
            }
        }
    }

    public void fillList()
    {
        m_topIndex = 0;
        for (int i = 0; i < m_displaySize; i++)
        {
            m_itemRenderOrder[i] = m_displayItems[i];
        }
        updateTable();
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
    /// Clamps so the top stays at or above 0 and the last row never passes the data end. Example:
    /// 25 items, 10 rows, top 12, Scroll(5) would reach 27, so count becomes 25 - 22 = 3 and top
    /// ends at 15. Rows refill only if the top moved.
    /// </summary>
    public virtual void Scroll(int count)
    {
        if (count > 0)
        {
            int max_scroll = m_topIndex + m_displaySize + count;
            if (max_scroll >= m_listSize)
            {
                count = m_listSize - (m_topIndex + m_displaySize);
                if (count < 0)
                {
                    count = 0;
                }
            }
            m_topIndex += count;

            if (count != 0)
            {
                updateTable();
            }
        }
        else if (count < 0)
        {
            int min_scroll = m_topIndex + count;
            if (min_scroll < 0)
            {
                count = -m_topIndex;
            }
            m_topIndex += count;
            if (count != 0)
            {
                updateTable();
            }
        }
    }

	void updateTable (){
        int i = 0;
        for (i = 0; ((i + m_topIndex) < m_listSize) && (i < m_displaySize); i++)
        {
            setItem(m_itemRenderOrder[i], (i + m_topIndex));
        }
        for (; i < m_displaySize; i++)
        {
            clearItem(m_itemRenderOrder[i]);
        }
	}

    /// <summary>
    /// Centres the index, then clamps: 25 items and 10 rows put index 20 at top 15; index 3 gives
    /// -2, raised to 0.
    /// </summary>
    public void jumpTo(int index)
    {
        m_topIndex = index - (m_displaySize / 2);
        if (m_topIndex < 0)
        {
            m_topIndex = 0;
        }
        int max_scroll = m_topIndex + m_displaySize;
        if (max_scroll >= m_listSize)
        {
            m_topIndex = m_listSize - m_displaySize;
            if (m_topIndex < 0)
            {
                m_topIndex = 0;
            }
        }
        updateTable();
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
        downTime = 0;
        audioDelay = 0;
        bScrolled = false;
        base.OnPressed();
    }

    public override void OnDrag()
    {
        Vector3 pos = getPosition();
        delta = pos - lastPos;
        // Scrolls only after the pointer moves a full row height since the last step. The count
        // truncates toward zero and lastPos advances by exactly the rows scrolled, so the
        // remainder carries over: moving 100 with rows of 40 scrolls 2 and keeps 20.
        if (Mathf.Abs(delta.y) >= m_rowHeight)
        {
            if(scrollSound != null && audioDelay < 0){
                AudioSource.PlayClipAtPoint(scrollSound,Vector3.zero);
                audioDelay = 0.15f;
            }
            int count = (int)(delta.y / m_rowHeight);
            Scroll(count);
            lastPos.y += (count * m_rowHeight);
            bScrolled = true;
        }
        downTime += Time.deltaTime;
        audioDelay -= Time.deltaTime;
        base.OnDrag();
    }

    public override void OnReleased(){
        // A tap is a release with no row scrolled and under half a second of drag time; the press
        // height, shifted down by half the screen height, is compared with the list's y to step
        // one row either way.
        if (!bScrolled && downTime < 0.5f)
        {
            startPos.y -= Screen.height / 2;
            if (startPos.y > transform.position.y)
            {
                if (jumpSound != null)
                {
                    AudioSource.PlayClipAtPoint(jumpSound, Vector3.zero);
                }
                Scroll(1);
            }
            else if (startPos.y <= transform.position.y)
            {
                if (jumpSound != null)
                {
                    AudioSource.PlayClipAtPoint(jumpSound, Vector3.zero);
                }
                Scroll(-1);
            }
            
        }
        endPos = getPosition();
        base.OnReleased();
    }
}
