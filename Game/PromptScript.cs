/*
 * Sizes a prompt panel around its wrapped text, places a continue label on that panel, and aims a
 * pointer sprite from the panel's edge toward a target transform. Setting TextID rebuilds the
 * size, and UpdateSize always finishes by re-aiming the pointer. Update re-aims every frame and
 * keeps the highlighter's xy on the target, while enabling and disabling the prompt shows and
 * hides that highlighter.
 */
using UnityEngine;

public class PromptScript : MonoBehaviour 
{
	[SerializeField] private FESprite m_pointer;
	[SerializeField] private FESprite m_plane;
	[SerializeField] private WordWrapScript m_text;
	[SerializeField] private TextMesh m_continueText;
	[SerializeField] private Transform m_target;
	[SerializeField] private TutorialHighlighter m_highlighter;
	[SerializeField] private Vector2 m_border = Vector2.one;
	[SerializeField] private float m_pointerOffset = -40;
	/// <summary>
	/// Only the width gets this floor; the height is never clamped.
	/// </summary>
	private float m_minSize = 200f;

	public WordWrapScript WrappedText
	{
		get { return m_text; }
	}

	public string TextID
	{
		set
		{
			WrappedText.TextID = value;
			UpdateSize();
		}
	}

	void Awake ()
	{
		UpdateSize();
	}

	void OnEnable()
	{
		if(m_highlighter != null && m_target != null)
		{
			Vector3 pos = m_target.position;
			m_highlighter.Show(pos);
		}
	}

	void OnDisable()
	{
		if(m_highlighter != null)
		{
			m_highlighter.Hide();
		}
	}

	void Update()
	{
		UpdatePointer();
		if(m_target != null && m_highlighter != null)
		{
			m_highlighter.TargetPos = m_target.transform.position;
		}
	}

	public void UpdateSize ()
	{
		Bounds b = m_text.renderer.bounds;
		float width = b.size.x + m_border.x;
		float height = b.size.y + m_border.y;
		
		// Clamp minimum size
		if(width < m_minSize)
		{
			width = m_minSize;
		}
		m_plane.setWorldSize (width, height);
		
		if(m_continueText != null)
		{
			// With an upper anchor the label's y is -height+15; with any other anchor it is 15.
			// Its x is half the width in both cases.
			if(m_plane.Anchor == TextAnchor.UpperCenter || m_plane.Anchor == TextAnchor.UpperLeft || m_plane.Anchor == TextAnchor.UpperRight )
			{
				m_continueText.transform.localPosition = new Vector3(width*0.5f, -height+15, -1);
			}
			else
			{
				m_continueText.transform.localPosition = new Vector3(width*0.5f, 15, -1);
			}
		}
		
		UpdatePointer();
	}

	public void UpdatePointer()
	{
		if(m_pointer != null)
		{
			Bounds b = m_plane.renderer.bounds;
			// A negative offset shrinks the box, so the default -40 pulls each side in by 20 and
			// keeps the pointer inside the plane.
			b.Expand(m_pointerOffset);
			
			if(m_target != null)
			{
				// Clamp the target to be pointing to the edge of the plane, and direct it as an angle to the pointer
				// This avoids the pointer ending up in a location where we can't handle it.
				Vector3 p = m_target.position;
				// A target to the right of the box puts the pointer on the right edge with vec
				// along +x, giving angle 0. A target inside the box gives a zero vec, and
				// Atan2(0,0) is 0.
				p.x = Mathf.Clamp(p.x, b.min.x, b.max.x);
				p.y = Mathf.Clamp(p.y, b.min.y, b.max.y);
				
				Vector3 vec = (m_target.position - p);
				// The pointer keeps its own depth, not the target's.
				p.z = m_pointer.transform.position.z;
				m_pointer.transform.position = p;
				m_pointer.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(vec.y, vec.x)*Mathf.Rad2Deg, Vector3.forward);
			}
		}
	}
}
