/*
 * Base MonoBehaviour for state machines whose states are State<T> objects with Enter, Execute,
 * Exit and OnMessage. Each frame, from Update or LateUpdate as UpdateOnLate selects, it runs the
 * current state's Execute and then applies any queued m_nextState; while Globals.GamePaused is set
 * it calls UpdatePaused instead. States change directly, through an optional fade state, or by
 * named events resolved against a StateGraph asset. ChangeState and UpdateLogic assign Owner
 * before calling into a state, so one state object can serve several machines.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// T is the concrete subclass itself, so Owner can cast this to it.
/// </summary>
public abstract class StateMachine<T> : MonoBehaviour where T : StateMachine<T>
{
    [SerializeField]
    StateGraph m_graph;

    [SerializeField]
    bool m_instantiateStates;

    [HideInInspector]
    public T m_Owner;
    
    public State<T> m_currentState;
    public State<T> m_nextState;
    public State<T> m_previousState;

    public State<T> m_fadeState;
    public State<T> m_postFadeState;
    
    Dictionary<string, State<T>> m_definition2State;
    Dictionary<State<T>, StateDefinition> m_state2Definition;

    private bool m_initialised;

    private T Owner {
        get {
            if (m_Owner == null) {
                m_Owner = this as T;
            }
            return m_Owner;
        }
    }

    public bool UpdateOnLate
    {
        get ; set;
    }

    protected StateMachine()
    {
    }

    /// <summary>
    /// Runs lazily on the first Transition and needs m_graph assigned. With m_instantiateStates
    /// off, one state object per definition is created once and cached on the definition, so every
    /// machine using that graph shares it. With it on, each machine builds its own. StateType needs
    /// a public parameterless constructor.
    /// </summary>
    protected void Initialise()
    {
        m_graph.Initialise();

        m_definition2State = new Dictionary<string, State<T>>();
        m_state2Definition = new Dictionary<State<T>, StateDefinition>();

        foreach (StateDefinition state in m_graph.States) {
            object instance = null;
            if (state.StateType != null) {
                ConstructorInfo ctor = null;

                if (!m_instantiateStates)
                {
                    if (state.Instance == null)
                    {
                        ctor = state.StateType.GetConstructor(Type.EmptyTypes);
                        instance = ctor.Invoke(null);
                        state.Instance = instance;
                    }
                    else
                    {
                        instance = state.Instance;
                    }
                }
                else
                {
                    ctor = state.StateType.GetConstructor(Type.EmptyTypes);
                    instance = ctor.Invoke(null);
                }
                // Add throws if two definitions share an ID. Definitions without a StateType get
                // no state object.
                m_definition2State.Add(state.UniqueID, (State<T>)instance);
                m_state2Definition.Add((State<T>)instance, state);
            }
        }

        m_initialised = true;
    }

    public State<T> setState(State<T> state)
    {
        if (state != null) {
            ChangeState(state);
        }
        return state;
    }

    public State<T> setFadeState(State<T> state)
    {
        m_fadeState = state;
        return state;
    }

    /// <summary>
    /// Every running machine writes the global Time.timeScale each frame: 1 while playing, 0 while
    /// paused.
    /// </summary>
    void Update()
    {
        if (!UpdateOnLate)
        {
            if (!Globals.GamePaused)
            {
                Time.timeScale = 1.0f;
                UpdateLogic(Time.deltaTime);
            }
            else
            {
                Time.timeScale = 0.0f;
                UpdatePaused(Time.deltaTime);
            }
        }
    }

    void LateUpdate()
    {
        if (UpdateOnLate)
        {
            if (!Globals.GamePaused)
            {
                Time.timeScale = 1.0f;
                UpdateLogic(Time.deltaTime);
            }
            else
            {
                Time.timeScale = 0.0f;
                UpdatePaused(Time.deltaTime);
            }
        }
    }

    public virtual void UpdateLogic(float fTime)
    {
        if (m_currentState != null) {
            m_currentState.Owner = Owner;
            m_currentState.Execute();
        }

        // A change queued in m_nextState is applied after Execute returns, so the state is not
        // swapped in the middle of its own update. The new state's Enter runs in this same frame.
        if (m_nextState != null) {
            ChangeState(m_nextState);
            m_nextState = null;
        }
    }

    public virtual void UpdatePaused(float fTime)
    {
    }

    /// <summary>
    /// Without a fade state the switch is immediate. Otherwise the target waits in m_postFadeState
    /// until ChangeToPostFadeState is called.
    /// </summary>
    public void FadeToState(State<T> newState)
    {
        if (m_fadeState != null)
        {
            m_postFadeState = newState;
            ChangeState(m_fadeState);
        }
        else
        {
            ChangeState(newState);
        }
    }

    public void ChangeToPostFadeState()
    {
        ChangeState(m_postFadeState);
    }

    public void SendEvent(string eventName)
    {
        Transition(eventName);
    }

    public void Transition(string eventName)
    {
        string evtID = null;

        if (!m_initialised) {
            Initialise();
        }

        // An unknown event name is logged and leaves the state unchanged.
        if (!this.m_graph.EventID.TryGetValue(eventName, out evtID)) {
            Debug.Log("Unknown Event : " + eventName);
            return;
        }
        
        if (m_currentState != null) {
            StateDefinition state;
            m_state2Definition.TryGetValue(m_currentState, out state);
            if (state != null) {
                // The first matching transition wins. If its target has no state object, the
                // method returns without trying the global transitions.
                for (int tIndex = 0; tIndex < state.Transitions.Count; ++tIndex) {
                    if (state.Transitions[tIndex].EventID == evtID) {
                        string stateID = state.Transitions[tIndex].StateID;
                        State<T> targetState;
                        if (m_definition2State.TryGetValue(stateID, out targetState)) {
                            ChangeState(targetState);
                        }
                        return;
                    }
                }
            }
        }
        
        // Global transitions apply only when there is no current state or the current state has no
        // matching transition of its own.
        for (int tIndex = 0; tIndex < this.m_graph.GlobalTransitions.Count; ++tIndex) {
            if (m_graph.GlobalTransitions[tIndex].EventID == evtID) {
                string stateID = m_graph.GlobalTransitions[tIndex].StateID;
                // Unlike the per-state path, this indexer throws if the target ID has no state
                // object.
                ChangeState(m_definition2State[stateID]);
                return;
            }
        }
        Debug.Log ("Unsupported Transition : " + eventName);
    }
    
    public void ChangeState(State<T> newState)
    {
        // Exit and Enter both run even when newState is the current state. Passing null leaves the
        // machine finished.
        m_previousState = m_currentState;

        if (m_currentState != null) {
            m_currentState.Owner = Owner;
            m_currentState.Exit();
        }
        
        m_currentState = newState;
        
        if (m_currentState != null) {
            m_currentState.Owner = Owner;
            m_currentState.Enter();
        }
    }

    public void ProcessMessage(Message msg)
    {
        // HandleMessage gets the message first, and returning true keeps it from reaching the
        // current state.
        if (!HandleMessage(msg)) {
            if (m_currentState != null) {
                m_currentState.OnMessage(msg);
            }
        }
    }

    public virtual bool HandleMessage(Message message)
    {
        return false;
    }

    public void SendMessage(Hash msg)
    {
        Dispatcher.SendMessage(this, this, msg);
    }
    
    public void SendMessage(Hash msg, UnityEngine.Object data)
    {
        Dispatcher.SendMessage(this, this, msg, data);
    }

    public void SendMessage(MonoBehaviour receiver, Hash msg)
    {
        Dispatcher.SendMessage(this, receiver, msg);
    }

    public void StartEvent()
    {
        SendEvent("start");
    }

    public void Finish()
    {
        ChangeState(null);
    }

    public bool IsFinished()
    {
        if (m_currentState == null) {
            return true;
        }
        return false;
    }
    
    void OnGui()
    {
    }
}
