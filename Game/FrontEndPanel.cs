/*
 * Runs one screen panel through Opening, Open, Closing and Closed. Open and Close record the
 * direction and start the matching enter or leave transition. Update then polls
 * isTransitionFinished to move Opening to Open and Closing to Closed. Each change sends
 * OnEnterPanel, OnIntroComplete, OnExitPanel or OnOutroComplete to the object's components, and
 * reaching Closed deactivates the GameObject. The panel finds its manager lazily for navigation,
 * current-panel checks and fallback sounds.
 */
using UnityEngine;

[AddComponentMenu("Bluefield/Frontend/Panel")]
public class FrontEndPanel : FrontEndItem {

    public string defaultBack;
    [SerializeField]
    private AudioClip m_pressedAudio;
    [SerializeField]
    private AudioClip m_releasedAudio;
    [SerializeField]
    private AudioClip m_errorAudio;

    [SerializeField]
    private bool m_isPopup;

    public bool IsPopup
    {
        get { return m_isPopup; }
        set { m_isPopup = value; }
    }

    private FrontEndItem m_activeItem;
    /// <summary>
    /// Picks forwards or backwards transitions when ChangeState enters Opening or Closing; Open and
    /// Close set it first, while a direct ChangeState call reuses the last value, true by default.
    /// </summary>
    private bool m_goingBack = true;

    public enum FrontendPanelState{
        Opening,
        Open,
        Closing,
        Closed
    };
    public Color color = Color.white;
    private Color currentColor = new Color(0,0,0,0);

    public bool overideAdPlacement;
    public bool adAtTop;

    private Material[] materials;
    private MeshRenderer[] renderers;
    private bool bRenderersEnabled;
    private bool bHidden;

    /// <summary>
    /// One bit per layer number, holding the panel's own layer and, after Start, each child's
    /// layer: layers 5 and 8 give (1 &lt;&lt; 5) | (1 &lt;&lt; 8) = 288.
    /// </summary>
    public int layerMask;

	private FrontendPanelState m_state;
    private FrontEndPanelManager m_panelManager;
    public FrontEndPanelManager PanelManager 
    { 
        get 
        {
            // A null result is not cached, so the lookup repeats on each access until a manager is
            // found.
            if (m_panelManager == null) { m_panelManager = Utils.FindParentComponent<FrontEndPanelManager>(gameObject); }
            return m_panelManager; 
        }
    }

    public AudioClip PressedAudio { 
        get 
        {
            // A clip set on this panel wins; otherwise the manager's is used, and with no manager
            // the panel's own, possibly null, is returned. The released and error sounds follow
            // the same rule.
            if (m_pressedAudio != null || PanelManager == null) { return m_pressedAudio; }
            return PanelManager.PressedAudio; } 
        set { m_pressedAudio = value; } }
    public AudioClip ReleasedAudio { 
        get 
        { 
            if (m_releasedAudio != null || PanelManager == null) { return m_releasedAudio; }
            return PanelManager.ReleasedAudio; 
        }
        set { m_releasedAudio = value; } }
    public AudioClip ErrorAudio { 
        get 
        {
            if (m_errorAudio != null || PanelManager == null) { return m_errorAudio; }
            return PanelManager.ErrorAudio; }
        set { m_errorAudio = value; } }

    /// <summary>
    /// Opening counts as open, so a panel still coming in already reports IsOpen.
    /// </summary>
    public bool IsOpen { get { return (m_state == FrontendPanelState.Open || m_state == FrontendPanelState.Opening); } }
    public bool IsAnimating { get { return (m_state == FrontendPanelState.Opening || m_state == FrontendPanelState.Closing); } }

	void Awake () {
        InitialisePanel();
	}

    public override void Start()
    {
        base.Start();
        foreach (FrontEndItem item in m_Children)
        {
            layerMask |= (1 << item.gameObject.layer);
        }
    }

    protected virtual void InitialisePanel()
    {
        layerMask = (1 << gameObject.layer);
        getRenderers();
        m_state = FrontendPanelState.Closed;
    }

    public void getRenderers()
    {
    }

    public void ChangeState(FrontendPanelState newState)
    {
        // m_state is assigned only after the switch, so message receivers still see the previous
        // state. Opening activates the object before its transition starts; Closed deactivates it
        // last, which also stops its Update.
        switch (newState)
        {
            case FrontendPanelState.Opening:
                gameObject.SetActive(true);
                if (!m_goingBack)
                {
                    runTransition(FrontEndPanelTransitionType.EnterForwards);
                }
                else
                {
                    runTransition(FrontEndPanelTransitionType.EnterBackwards);
                }
                SendMessage("OnEnterPanel", SendMessageOptions.DontRequireReceiver);
                break;
            case FrontendPanelState.Open:
                SendMessage("OnIntroComplete", SendMessageOptions.DontRequireReceiver);
                break;
            case FrontendPanelState.Closing:
                if (!m_goingBack)
                {
                    runTransition(FrontEndPanelTransitionType.LeaveForwards);
                }
                else
                {
                    runTransition(FrontEndPanelTransitionType.LeaveBackwards);
                }
                SendMessage("OnExitPanel", SendMessageOptions.DontRequireReceiver);
                break;
            case FrontendPanelState.Closed:
                SendMessage("OnOutroComplete", SendMessageOptions.DontRequireReceiver);
                setTransition(FrontEndPanelTransitionType.LeaveForwards, 1);
                gameObject.SetActive(false);
                break;
        }
        m_state = newState;
    }

    void Update()
    {
        updateAlpha();
        if (renderers != null && !bRenderersEnabled)
        {
            foreach(MeshRenderer renderer in renderers){
                if (!renderer.enabled)
                {
                    renderer.enabled = true;
                }
            }
            bRenderersEnabled = true;
        }

		// The base transitions report finished at once, so without an override Opening becomes
		// Open and Closing becomes Closed on the next Update.
		switch (m_state) {
		case FrontendPanelState.Opening:
                if (isTransitionFinished())
                {
                    ChangeState(FrontendPanelState.Open);
                }
			break;
		case FrontendPanelState.Open:
			break;
		case FrontendPanelState.Closing:
                if (isTransitionFinished())
                {
                    ChangeState(FrontendPanelState.Closed);
                } 
			break;
		case FrontendPanelState.Closed:
			break;
		}
	}

	/// <summary>
	/// Both jump straight to the end state, skipping the Opening or Closing stage and its
	/// transition; showPanel does not activate the GameObject.
	/// </summary>
	public void hidePanel(){
		ChangeState (FrontendPanelState.Closed);
	}

	public void showPanel(){
		ChangeState (FrontendPanelState.Open);
	}

	void hideRenderers() {
        if (renderers != null)
        {
            foreach (MeshRenderer renderer in renderers)
            {
                renderer.enabled = false;
            }
        }
	}

    void OnEnable()
    {
        updateAlpha();
    }

    /// <summary>
    /// Pushes the panel colour into each renderer material that has an _Override colour; it does
    /// nothing while renderers is null.
    /// </summary>
    void updateAlpha()
    {
        if (renderers != null)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].material.HasProperty("_Override"))
                {
                    renderers[i].material.SetColor("_Override", color);
                }
            }
            currentColor = color;
        }
    }

    /// <summary>
    /// The base-class overload takes the last active item and returns the new one, which is kept
    /// for the next call.
    /// </summary>
    public void itemUpdate(Ray ray, GameObject hitObject)
    {
        m_activeItem = itemUpdate(ray, m_activeItem, hitObject);
    }

    public bool gotoPanel() 
    {
        if (PanelManager != null)
        {
            return PanelManager.gotoPanel(this);
        } 
        return false;
    }

    public void Open(bool back)
    {
        m_goingBack = back;
        ChangeState(FrontendPanelState.Opening);
    }

    public void Close(bool back)
    {
        m_goingBack = back;
        ChangeState(FrontendPanelState.Closing);
    }

    public bool isCurrentPanel()
    {
        return (PanelManager != null && this == PanelManager.GoingToPanel);
    }

    public bool isActivePanel()
    {
        return (PanelManager != null && this == PanelManager.ActivePanel);
    }

    /// <summary>
    /// Override points for transitions; these defaults do nothing and report finished immediately.
    /// </summary>
    protected virtual void runTransition(FrontEndPanelTransitionType transition)
    {

    }

    protected virtual void setTransition(FrontEndPanelTransitionType transition, float fValue)
    {

    }

    protected virtual bool isTransitionFinished() { return true; }

}
