/*
 * Base behaviour whose per-frame Update sets the global time scale from the pause flag and routes
 * to UpdateLogic or UpdatePause; incoming messages reach ProcessMessage, which offers them to the
 * overridable HandleMessage.
 */
using UnityEngine;

public class Entity : MonoBehaviour {
	// Update is called once per frame
	void Update () {
		if (!Globals.GamePaused) {
			Time.timeScale = 1;
			UpdateLogic();
		} else {
			Time.timeScale = 0;
			UpdatePause();
		}
	}

	public virtual void UpdateLogic()
	{
	}
	
	public virtual void UpdatePause()
	{
	}

	public virtual bool HandleMessage(Message msg)
	{
		return false;
	}

	public void ProcessMessage(Message msg)
	{		
		if (!HandleMessage(msg))
		{
		}
	}

	public void SendMessage(Hash msg)
	{
		Dispatcher.SendMessage(this, this, msg);
	}

	public void SendMessage(Hash msg, Object data)
	{
		Dispatcher.SendMessage(this, this, msg, data);
	}

	public void SendMessage(MonoBehaviour receiver, Hash msg)
	{
		Dispatcher.SendMessage(this, receiver, msg);
	}
}
