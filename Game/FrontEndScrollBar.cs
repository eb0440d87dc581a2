/*
 * Scrolls a content collider through the view given by this object's own BoxCollider along one
 * axis, and keeps a thumb on a track in step. Everything goes through scrollPos: its setter clamps
 * to the range Start computes, moves the content and re-places the thumb by the same ratio. The
 * step, scroll and drag handlers only change scrollPos or scrollRatio. Vertical positions are
 * measured from the top edge downwards and horizontal ones from the left edge, which is why signs
 * flip between the axes.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class FrontEndScrollBar : MonoBehaviour
{
    public BoxCollider m_content;
    public BoxCollider m_track;
    public BoxCollider m_thumb;
    public float m_scrollSpeed = 1.0f;
    /// <summary>
    /// Fraction of the view size moved by one step; the default 3/4 with a view of 4 units steps 3
    /// units.
    /// </summary>
    public float m_stepSize = (3.0f/4.0f);

    public bool m_vertical = true;
    public bool isVertical
    {
        get { return m_vertical; }
    }

    public float ViewSize
    {
        get
        {
            return (isVertical) ? this.collider.bounds.size.y : this.collider.bounds.size.x;
        }
    }

    public float ViewPos
    {
        get
        {
            return (isVertical) ? this.collider.bounds.max.y : this.collider.bounds.min.x;
        }
    }

    public float TrackPos
    {
        get
        {
            return (isVertical) ? m_track.collider.bounds.max.y : m_track.collider.bounds.min.x;
        }
    }

    public float ThumbPos
    {
        get
        {
            // Treats the thumb transform as the thumb's centre and converts it to the leading edge
            // by adding or subtracting half the thumb size; the setter does the reverse.
            float fThumb = (isVertical) ? m_thumb.transform.position.y : m_thumb.transform.position.x;
            float fThumbSize = this.thumbSize * 0.5f;
            return (isVertical) ? fThumb + fThumbSize : fThumb - fThumbSize;
        }
        set
        {
            Vector3 pos = m_thumb.transform.position;
            float fThumbSize = this.thumbSize * 0.5f;

            if (isVertical)
            {
                pos.y = value - fThumbSize;
                m_thumb.transform.position = pos;
            }
            else
            {
                pos.x = value + fThumbSize;
                m_thumb.transform.position = pos;
            }
        }
    }

    public float ContentSize
    {
        get
        {
            return (isVertical) ? m_content.collider.bounds.size.y : m_content.collider.bounds.size.x;    
        }
    }

    public float ContentPos
    {
        get
        {
            return (isVertical) ? m_content.collider.bounds.max.y : m_content.collider.bounds.min.x;
        }
        set
        {
            Vector3 pos = m_content.transform.position;
            
            if (isVertical)
            {
                // Keeps the gap between the pivot and the bounds edge, so the content's leading
                // edge lands exactly on the value whatever the pivot is.
                float fOffset = pos.y - m_content.collider.bounds.max.y;
                pos.y = value + fOffset;
                m_content.transform.position = pos;
            }
            else
            {
                float fOffset = pos.x - m_content.collider.bounds.min.x;
                pos.x = value + fOffset;
                m_content.transform.position = pos;
            }
        }
    }
    
    float m_scrollRange;

    float m_scrollPos = 0.0f;
    public float scrollPos
    {
        get
        {
            return m_scrollPos;
        }
        set
        {
            if (m_content != null)
            {
                // Vertical content moves up past the view top by scrollPos and horizontal content
                // moves left, revealing later content; the thumb then follows by the same ratio.
                m_scrollPos = Mathf.Clamp(value, 0.0f, m_scrollRange);

                if (isVertical)
                {
                    ContentPos = ViewPos + m_scrollPos;
                }
                else
                {
                    ContentPos = ViewPos - m_scrollPos;
                }

                ThumbPos = TrackPos + (trackRange * scrollRatio);
            }
        }
    }

    public float scrollRatio
    {
        get
        {
            return (m_scrollRange > 0.0f) ? m_scrollPos / m_scrollRange : 0.0f;
        }
        set
        {
            float ratio = Mathf.Clamp(value, 0.0f, 1.0f);
            scrollPos = m_scrollRange * ratio;
        }
    }

    public float thumbSize
    {
        get
        {
            // The thumb is the visible fraction of the track: a view of 4, content of 10 and a
            // track of 8 give 3.2.
            return (ViewSize / ContentSize) * trackSize;
        }
    }

    public float trackRange
    {
        get
        {
            if (isVertical)
            {
                // Negative when vertical because the thumb travels down from the track top; with
                // the numbers above the range is -4.8, so a ratio of 0.5 puts the thumb's top 2.4
                // below the track top.
                return -(trackSize - thumbSize);
            }

            return trackSize - thumbSize;
        }
    }

    public float trackSize
    {
        get
        {
            return (isVertical) ? m_track.size.y : m_track.size.x;
        }
    }
    
    Vector3 m_thumbDefaultPosition;
        
    void Start()
    {
        if (m_content != null)
        {
            // The range is how far the content can move; content smaller than the view gives 0,
            // which pins every scroll to 0. Until Start runs the range is 0 as well.
            m_scrollRange = ContentSize - ViewSize;
            if (m_scrollRange < 0.0f)
                m_scrollRange = 0.0f;

            if (m_thumb != null)
            {
                PlaneMesh MeshScript = m_thumb.GetComponent<PlaneMesh>(); 
                m_thumbDefaultPosition = m_thumb.transform.position;
                if(MeshScript != null)
                {
                    if(isVertical)
                    {
                        MeshScript.setActualHeight(thumbSize);
                    }
                    else
                    {
                        MeshScript.setActualWidth(thumbSize);
                    }
                    
                }

                scrollPos = 0.0f;
            }
        }   
    }

    void Update()
    {
    }

    void OnStepBack(FrontEndItem item)
    {
        scrollPos += ViewSize * m_stepSize;
    }
    
    void OnStepForward(FrontEndItem item)
    {
        scrollPos -= ViewSize * m_stepSize;
    }
    
    void OnScrollBack(FrontEndItem item)
    {
        scrollPos += m_scrollSpeed * Time.deltaTime;
    }
    
    void OnScrollForward(FrontEndItem item)
    {
        scrollPos -= m_scrollSpeed * Time.deltaTime;
    }
    
    void OnThumbDrag(FrontEndItem item)
    {
        Vector3 pos = item.transform.position;
        if (isVertical){
            pos.x = m_thumbDefaultPosition.x;
        }else{
            pos.y = m_thumbDefaultPosition.y;
        }
        item.transform.position = pos;

        if (isVertical)
        {
            if (ThumbPos > TrackPos)
            {
                ThumbPos = TrackPos;
            }
            if (ThumbPos - thumbSize < TrackPos - trackSize)
            {
                ThumbPos = TrackPos - trackSize + thumbSize;
            }

            // The thumb's distance from the track start over the free length (trackSize -
            // thumbSize) gives the ratio; Abs undoes the vertical sign. With a range of 0 the
            // thumb fills the track and the free length is 0, hence the guard. Setting the ratio
            // moves the content and re-places the thumb.
            scrollRatio = (m_scrollRange > 0.0f) ? Mathf.Abs((TrackPos - ThumbPos) / (trackSize - thumbSize)) : 0.0f;
        }
        else
        {
            if (ThumbPos < TrackPos)
            {
                ThumbPos = TrackPos;
            }
            if (ThumbPos + thumbSize > TrackPos + trackSize)
            {
                ThumbPos = TrackPos + trackSize - thumbSize;
            }

            scrollRatio = (m_scrollRange > 0.0f) ? Mathf.Abs((TrackPos - ThumbPos) / (trackSize - thumbSize)) : 0.0f;
        }
    }
}
