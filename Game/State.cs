/*
 * Base state for a StateMachine owner: Enter, Execute, Exit and OnMessage are overridable hooks,
 * and the helpers forward events, messages, finishing and state changes to Owner, which must be
 * set before any of them is called.
 */
using UnityEngine;

public class State<entity_type> where entity_type : StateMachine<entity_type>
{
	// Reference to state owner.
    private entity_type m_owner;

    // public getter (read-only) for owner of state.
    public entity_type Owner { get { return m_owner; } set { m_owner = value; } }

	/// <summary>
	/// Defaults to the runtime type name, so subclasses get a label without overriding this.
	/// </summary>
	public virtual string getDescription()
	{
		return this.GetType().ToString();
	}
	
	public virtual void Enter() { }
    public virtual void Execute() { }
    public virtual void Exit() { }
	
    public virtual bool OnMessage(Message msg) { return false; }

    // Helper functions...
    public void SendEvent(string name) { Owner.SendEvent(name); }
    public void SendMessage(MonoBehaviour receiver, Hash msg) { Dispatcher.SendMessage(Owner, receiver, msg); }
	public void Start() { Owner.StartEvent(); }
	public void Finish() { Owner.Finish(); }
	
	// State Management.
    public void ChangeState(State<entity_type> newState) { Owner.ChangeState(newState);  }

	// Status Management
	public bool IsFinished() { return Owner.IsFinished(); }
};
