/*
 * Serializable graph node that names a state class by its assembly-qualified type name and lists
 * its outgoing transitions; hit testing treats the node as a stack of rows, one header plus one
 * per transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StateDefinition : GraphNode
{
	[SerializeField]
	private string m_typeName;
	
	[SerializeField]
	public List<StateTransition> Transitions;
	
	[SerializeField]
	public bool showTransitions;

    [SerializeField]
    public int newEventIndex;

	[SerializeField]
	public int newStateIndex;

	private object m_instance;
	
	public object Instance
	{
		get
		{
			return m_instance;
		}

		set
		{
			m_instance = value;
		}
	}
	
	public Type StateType
	{
		get
		{
			if (m_typeName != null)
			{
				// The lookup ignores case and throws if the type cannot be loaded.
				return Type.GetType(m_typeName, true, true);
			}
			
			// not specified.
			return null;
		}

		set
		{
			if (value != null)
			{
				m_typeName = value.AssemblyQualifiedName;
				m_uniqueID = value.GUID.ToString();
				m_name = value.Name;
			}
			else
			{
				m_typeName = null;
				m_name = null;
				m_uniqueID = null;
			}
		}
	}

	public override bool HitTest(Vector3 p)
	{
		Vector3 size = Size;
		
		if (Transitions != null)
		{
			// For example, 2 transitions with a row height of 20 make a hit area 60 tall.
			size.y = (1 + Transitions.Count) * Size.y;
		}
		
		return HitTest(size, p);
	}
	
	public int TransitionIndex(Vector3 p)
	{
		if (Transitions != null)
		{
			Vector3 position = Position;

			for (int i = 0; i < Transitions.Count; i++)
			{
				// Row i sits i+1 row heights above Position, so the header row never matches a
				// transition.
				position += Vector3.up * Size.y;

				if (HitTest(position, Size, p))
				{
					return i;
				}
			}
		}
		
		return -1;
	}
}
