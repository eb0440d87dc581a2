/*
 * Tints every mesh renderer under the object, inactive ones included, to show an enabled or
 * disabled look. Awake records each renderer's shared material colour so the Disable setter
 * multiplies that original by m_enabled or m_disabled instead of compounding earlier tints.
 */
using UnityEngine;

[AddComponentMenu("CyraRel/Frontend/Item State")]
public class FrontEndItemState : MonoBehaviour {
	[SerializeField]
	Color m_enabled	= Color.white;
	[SerializeField]
	Color m_disabled	= Color.grey;

	FrontEndItem	m_item		= null;
	MeshRenderer[]	m_renderers	= null;
	bool			m_disable		= false;
	Color[]			m_colors		= null;

	// Use this for initialization
	void Awake () 
	{
		m_item = gameObject.GetComponent<FrontEndItem>();
		m_renderers = gameObject.GetComponentsInChildren<MeshRenderer>(true);
		m_colors = new Color[m_renderers.Length];
		for (int i = 0; i < m_renderers.Length; i++)
		{
			m_colors[i] = m_renderers[i].sharedMaterial.color;
		}
	}

	#region Properties

	public bool Disable
	{
		get { return m_disable; }
		set 
		{ 
			m_disable = value;
			for (int i = 0; i < m_renderers.Length; i++)
			{
				// renderer.material gives each renderer its own material copy, leaving the shared
				// colours recorded in Awake as the base.
				m_renderers[i].material.color = m_colors[i] * 
					(value ? m_disabled : m_enabled);
			}
		}
	}

	#endregion //Properties
}
