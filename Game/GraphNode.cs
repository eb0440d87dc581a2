/*
 * Serializable rectangle node for a graph, with ConnectedTo listing the nodes it links to.
 * Position is one corner and Size the extent, and hit tests, the centre and the edge anchor points
 * are all derived from those two values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GraphNode
{
    [SerializeField]
    protected string m_name;

    [SerializeField]
    protected string m_uniqueID;
    
    [SerializeField]
    public Vector3 Position;

    /// <summary>
    /// The Vector2 converts to a Vector3 with z = 0.
    /// </summary>
    [SerializeField]
    public Vector3 Size = new Vector2(100,25);

    [SerializeField]
    public Color FillColor = new Color(0.2f,0.2f,0.2f,1.0f);
    
    [SerializeField]
    public int HighlightBorder = 4;

    [SerializeField]
    public Color HighlightColor = new Color(0.3f,0.3f,1.0f,1.0f);
    
    public List<GraphNode> ConnectedTo = new List<GraphNode>();
    
    public string Name
    {
        get { return m_name; }
        set { m_name = value; }
    }
    
    public string UniqueID
    {
        get { return m_uniqueID; }
    }

    public virtual bool HitTest(Vector3 p)
    {
        return HitTest(Size, p);
    }
    public bool HitTest(Vector3 size, Vector3 p)
    {
        return HitTest(Position, size, p);
    }

    /// <summary>
    /// Bounds are inclusive on every edge and z is ignored. With pos (0,0) and size (100,25), the
    /// point (100,25) hits and (101,0) misses.
    /// </summary>
    public bool HitTest(Vector3 pos, Vector3 size, Vector3 p)
    {
        if (p.x >= pos.x && p.y >= pos.y)
            if (p.x <= (pos.x + size.x) && p.y <= (pos.y + size.y))
                return true;

        return false;
    }

    public Vector3 Center
    {
        get { return (Position + Size * 0.5f); }
        // Moves the node so its centre lands on value, keeping Size unchanged.
        set { 
            Position = value - (Size * 0.5f);
        }
    }
    
    public  Vector3 LeftPoint
    {
        get { return Position + (Vector3.up * Size.y * 0.5f);}
    }
    
    public  Vector3 RightPoint
    {
        get { return LeftPoint + (Vector3.right * Size.x); }
    }
    
    public  Vector3 TopPoint
    {
        // Top and bottom anchors sit at Position.y and Position.y + Size.y, so the top is the
        // smaller y.
        get { return Position + (Vector3.right *Size.x*0.5f); }
    }
    
    public  Vector3 BottomPoint
    {
        get { return TopPoint + (Vector3.up * Size.y); }
    }
}
