/*
 * Asset holding a state graph's events, states and global transitions. Initialise builds lookups
 * between names and unique IDs, which StateMachine uses to resolve event names and target states.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StateGraph : ScriptableObject
{
    [HideInInspector]
    [SerializeField]
    private Type m_smType;

    public Dictionary<string, string> EventName;
    public Dictionary<string, string> EventID;
    public Dictionary<string, string> StateName;
    public Dictionary<string, string> StateID;

    [SerializeField]
    public List<EventDefinition> Events = new List<EventDefinition>();

    [SerializeField]
    public List<StateDefinition> States = new List<StateDefinition>();

    [SerializeField]
    public List<StateTransition> GlobalTransitions = new List<StateTransition>();

    private bool m_initialised;

    public Type StateMachineType 
    {
        get { return m_smType; }
        set {  m_smType = value; }
    }

    public void Initialise()
    {
        UpdateMappings();
        m_initialised = true;
    }

    public void UpdateMappings()
    {
        // The lookups are rebuilt from the lists on every call, so later edits to the lists need
        // another call to show up.
        EventName = new Dictionary<string, string>();
        EventID = new Dictionary<string, string>();
        if (Events != null)
        {
            foreach (EventDefinition evt in Events)
            {
                // Add throws on a repeated ID or name, so each event and each state needs a unique
                // name and ID.
                EventName.Add(evt.UniqueID, evt.Name);
                EventID.Add(evt.Name, evt.UniqueID);
            }
        }
            
        StateName = new Dictionary<string, string>();
        StateID = new Dictionary<string, string>();
        if (States != null)
        {
            foreach (GraphNode state in States)
            {
                // States without an ID are left out of both lookups.
                if (state.UniqueID != null)
                {
                    StateName.Add(state.UniqueID, state.Name);
                    StateID.Add(state.Name, state.UniqueID);
                }
            }
        }
    }
}
