using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One entry pairing an item event with the name of the function it calls.
/// </summary>
[System.Serializable]
public class FrontEndEventHandler : ScriptableObject
{
    public enum ItemEvent
    {
        Enter,
        Over,
        Exit,
        Down,
        Drag,
        Up,
    }

    public ItemEvent eventId;           // Event id for the callback
    public string Function  = string.Empty;   // Function name to call when the event fires
}


/// <summary>
/// Base input item: tracks enter, press, drag, repeat and release for the left mouse button, and
/// sends named messages to Receiver or up the hierarchy.
/// </summary>
[AddComponentMenu("CyraRel/Frontend/Item")]
[RequireComponent(typeof(BoxCollider))]
public class FrontEndItem : MonoBehaviour
{
	// The object to which events will be sent.
	[SerializeField]
	GameObject	m_receiver		= null;

	// Function that will be called when the object gets a mouse down event.
	[SerializeField]
	string	m_onPressedEvent		= null;
	// Function that will be called when the object gets a mouse up event
	[SerializeField]
	string	m_onReleasedEvent		= null;
	// Function that will be called when the mouse drags the object
	[SerializeField]
	string	m_onDragEvent		= null;
	// Function that will be called when the mouse enters the object.
	[SerializeField]
	string	m_onEnterEvent		= null;
	// Function that will be called when the mouse leaves the object.
	[SerializeField]
	string	m_onExitEvent		= null;
	// Function that will be called when the mouse passes over the object.
	[SerializeField]
	string	m_onOverEvent		= null;
	
	// Function that is called repeatedly while the item is pressed
	[SerializeField]
	string	m_onRepeatEvent		= null;

	// Time before an item starts repeating its press event
	public float m_firstRepeat		= 0.2f;
	// The repeat time between consecutive press event repeats
	public float m_repeatDelay		= 0.1f;
	FrontEndPanel m_panel			= null;
	[HideInInspector]
	public FrontEndItem[] m_Children 		= null;

	bool 		m_bEntered			= false;
	int			m_repeats			= 0;
	float		m_repeatTimer		= 0.0f;	//time when next repeat will happen

	//flag set when the item is pressed
	public bool Pressed				{ get; set; }
	//flag set when the item has been released
	public bool Released			{ get; set; }

	public bool IgnoreInput 		{ get; set; }

    public string OnPressedEvent
    {
        get { return m_onPressedEvent; }
        set { m_onPressedEvent = value; }
    }

    public string OnReleasedEvent
    {
        get { return m_onReleasedEvent; }
        set { m_onReleasedEvent = value; }
    }

    public string OnDragEvent
    {
        get { return m_onDragEvent; }
        set { m_onDragEvent = value; }
    }

    public string OnEnterEvent
    {
        get { return m_onEnterEvent; }
        set { m_onEnterEvent = value; }
    }

    public string OnExitEvent
    {
        get { return m_onExitEvent; }
        set { m_onExitEvent = value; }
    }

    public string OnOverEvent
    {
        get { return m_onOverEvent; }
        set { m_onOverEvent = value; }
    }

    public string OnRepeatEvent
    {
        get { return m_onRepeatEvent; }
        set { m_onRepeatEvent = value; }
    }

	public FrontEndPanel Panel
	{
		get
		{
			if (m_panel == null)
			{
				m_panel = Utils.FindParentComponent<FrontEndPanel>(gameObject);
			}
			return m_panel;
		}
	}

	public FrontEndItem[] Children
	{
		get { return m_Children; }
	}

	public GameObject Receiver
	{
		get { return m_receiver; }
		set { m_receiver = value; }
	}

	public virtual void Start()
	{
		UpdateChildren();

		itemStart ();
	}

	/// <summary>
	/// Collects the nearest FrontEndItem descendants only; the search stops at an item, which then
	/// gathers its own children.
	/// </summary>
	public void UpdateChildren()
	{
		List<FrontEndItem> children = new List<FrontEndItem>();
		var childrenCount = transform.GetChildCount();
		for (int index = 0; index < childrenCount; ++index)
		{
			var child = transform.GetChild(index);
			addItemChildren(children, child);
		}
		m_Children = children.ToArray();
	}

	void ResetRepeat()
	{
		m_repeats = 0;
		m_repeatTimer = 0.0f;
	}

	void addItemChildren(List<FrontEndItem> children, Transform child)
	{

		FrontEndItem item = child.GetComponent<FrontEndItem>();
		if (item != null)
		{
			children.Add(item);
		}
		else
		{
			int index		= 0;
			int childCount	= child.GetChildCount();
			while (index < childCount)
			{
				addItemChildren(children, child.GetChild(index));
				index++;
			}
		}
	}

	public FrontEndPanel getParentPanel() 
	{
		return Utils.FindParentComponent<FrontEndPanel>(gameObject);
	}

	public virtual void itemStart()
	{
	}

	/// <summary>
	/// True when the given item is an ancestor of this one at any depth, which lets a child take
	/// input over a parent.
	/// </summary>
	bool IsGrandParent(FrontEndItem item)
	{
		Transform parent = transform.parent;
		while (parent != null)
		{
			if (parent.gameObject == item.gameObject)
			{
				return true;
			}
			parent = parent.transform.parent;
		}
		return false;
	}

	/// <summary>
	/// Children update first, so a deeper item can claim activeItem before its ancestors see it;
	/// returns the item that now owns input.
	/// </summary>
	public virtual FrontEndItem itemUpdate (
		Ray ray, 
		FrontEndItem activeItem, 
		GameObject hitObject)
	{
		bool bUpdate			= (true);
		Pressed					= false;
		Released				= false;

		if (bUpdate)
		{
			foreach (FrontEndItem child in m_Children)
			{
				activeItem = child.itemUpdate (ray, activeItem, hitObject);
			}
		}

		if (IgnoreInput)
		{
			return activeItem;
		}

		bool	bHit = (hitObject == gameObject) ? (true) : (false);

		if (Input.GetMouseButtonDown(0))
		{
			// A press is only taken when nothing owns input, this item owns it, or an ancestor
			// owns it.
			if ((activeItem == null) || (activeItem == this) || IsGrandParent(activeItem))
			{
				if (bHit)
				{
					activeItem	= this;
					m_bEntered	= true;
					ResetRepeat();
					OnPressed();
				}
			}
		}
		else if ((activeItem != null) && Input.GetMouseButton(0))
		{
			if (activeItem == this)
			{
				OnDrag();
				if (bHit)
				{
					OnRepeat();
				}
			}

			// Enter and exit run for any item while the button is held, not only for the pressed
			// item.
			if (!bHit && m_bEntered)
			{
				OnExit ();
				m_bEntered = false;
			}
			else if (bHit && !m_bEntered)
			{
				OnEnter ();
				m_bEntered = true;
			}
		}
		else if ((activeItem != null) && Input.GetMouseButtonUp(0))
		{
			// Release fires only while the pointer is still over the pressed item; letting go
			// outside cancels it.
			if ((this == activeItem) && m_bEntered)
			{
				OnReleased();
			}
		}
		else if (bHit)
		{
			// Hover takes ownership only with the button up; a press that began elsewhere gives
			// none.
			if (((activeItem == null) || IsGrandParent(activeItem)) && !Input.GetMouseButton(0))
			{
				activeItem = this;
			}

			if (!m_bEntered)
			{
				OnEnter ();
				m_bEntered = true;
			}
		}
		else if (m_bEntered)
		{
			OnExit ();
			m_bEntered = false;
			// Hands ownership back once the pointer leaves, so other items can take hover.
			if (activeItem == this)
			{
				activeItem	= null;
			}
		}
		else if (activeItem == this)
		{
			activeItem	= null;
		}

		return activeItem;
	}

	bool isOnActivePanel()
	{
		if (Panel != null)
		{
			return Panel.isActivePanel();
		}

		if (this is FrontEndPanel)
		{
			FrontEndPanel panel = (FrontEndPanel)this;
			return panel.isActivePanel();
		}

		return true;
	}

	/// <summary>
	/// Messages are dropped unless the item sits on the active panel; a null or empty name sends
	/// nothing.
	/// </summary>
	public virtual void handleEvent(string handler)
	{
		//only send events if we're on the active panel
		if (!string.IsNullOrEmpty(handler) && isOnActivePanel())
		{
			//if we're overriding the receiver send it there
			if (Receiver != null)
			{
				Receiver.SendMessage(handler, this, SendMessageOptions.DontRequireReceiver);
			}
			else
			{
				//otherwise just send the message to our first ancestor.
				SendMessageUpwards(handler, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void setPressedEvent(string name)
	{
		m_onPressedEvent	= name;
	}

	public void setReleasedEvent(string name)
	{
		m_onReleasedEvent	= name;
	}
	
	public virtual void OnEnter()
	{
		handleEvent(m_onEnterEvent);
	}

	public virtual void OnOver()
	{
		handleEvent(m_onOverEvent);
	}
	
	public virtual void OnExit()
	{
		handleEvent(m_onExitEvent);
	}

	public virtual void OnPressed()
	{
		Pressed = true;
		handleEvent (m_onPressedEvent);
		// notify the other components on this object as well
		SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void OnReleased()
	{
		Released = true;
		// After any repeat has fired the release event is skipped, so holding does not also
		// trigger a click.
		if (m_repeats == 0)
		{
			handleEvent(m_onReleasedEvent);
		}
		// notify the other components on this object as well
		SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
	}

	public virtual void OnDrag()
	{
		handleEvent(m_onDragEvent);
	}
	
	public virtual void OnRepeat()
	{
		//update timer
		m_repeatTimer += Time.deltaTime;
		//if we are either  about to start or continue repeating
		if ((m_repeatTimer >= m_firstRepeat) || ((m_repeats > 0) && (m_repeatTimer > m_repeatDelay)))
		{
			//send repeat off
			handleEvent(m_onRepeatEvent);

			// Without a repeat handler the count stays zero, so the release event still fires.
			if (!string.IsNullOrEmpty(m_onRepeatEvent))
			{
				//increase the repeat count
				m_repeats++;
			}
			//reset time.
			m_repeatTimer				= 0.0f;
		}
	}

	public virtual bool gotoPanel(string panelName)
	{
		if (isOnActivePanel())
		{
			return Panel.PanelManager.gotoPanel(panelName);
		}

		return false;
	}

	public virtual void goBack()
	{
		if (isOnActivePanel())
		{
			Panel.PanelManager.goBack();
		}
	}

	/// <summary>
	/// Goes back first, then opens thenTo from the panel reached.
	/// </summary>
	public virtual void goBack(string thenTo)
	{
		if (isOnActivePanel())
		{
			Panel.PanelManager.goBack();
			Panel.PanelManager.gotoPanel(thenTo);
		}
	}
	
	public string getOnUpMethod()
	{
		// Example: an object named "Play" sends "OnPlay".
		return "On"+name;
	}
}
