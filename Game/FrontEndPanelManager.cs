using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Owns the panel state machine: GoingToPanel opens and animates, and only once it is open, idle
/// and UI is not disabled does it become ActivePanel and get input.
/// </summary>
[AddComponentMenu("CyraRel/Frontend/Panel Manager")]
public class FrontEndPanelManager : MonoBehaviour
{
    [SerializeField]
    private AudioClip m_pressedAudio;
    
    [SerializeField]
    private AudioClip m_releasedAudio;
    
    [SerializeField]
    private AudioClip m_errorAudio;
    
    // all of the panels handled by this manager
    [HideInInspector]
    public FrontEndPanel[] Panels;
    
    // the panel that is being viewed
    [HideInInspector]
    public FrontEndPanel ActivePanel;
    
    // the panel that is transitioning away
    [HideInInspector]
    public FrontEndPanel LeavingPanel;
    
    // the panel that is transitioning towards
    [HideInInspector]
    public FrontEndPanel GoingToPanel;
    
    // the panel that the game should start with
    [HideInInspector]
    public int m_StartPanelIndex = 0;

    public TextMesh debug;
    
    int m_CurrentIndex = 0;
    public AudioClip panelChangeSound;
    
    public Camera[] panelCameras;
    
    // is there a modal panel open that is blocking any currently open panels
    FrontEndPanel modalPanel  = null;

    /// <summary>
    /// Fixed capacity of 100 entries; once full, gotoPanel drops the oldest entry to make room.
    /// </summary>
    FrontEndPanel[] m_History = new FrontEndPanel[100];

    public System.Action<FrontEndPanelManager> OnGotoInitialPanel = null;

    public static bool DisableUI { get; set; }
    
    /// <summary>
    /// Panels requested while the first panel is still opening are held here and visited in order
    /// once the current target settles.
    /// </summary>
    List<FrontEndPanel> m_panelQueue = null;
    
    public AudioClip PressedAudio
    {
        get { return m_pressedAudio; }
        set { m_pressedAudio = value; }
    }

    public AudioClip ReleasedAudio
    {
        get { return m_releasedAudio; }
        set { m_releasedAudio = value; }
    }
    
    public AudioClip ErrorAudio
    {
        get { return m_errorAudio; }
        set { m_errorAudio = value; }
    }
   
    // Use this for initialization
    void Start()
    {
      reset();
    }
    
    void OnEnable()
    {
      reset();
    }
    
    /// <summary>
    /// Runs from both Start and OnEnable, so the panels are hidden and the start panel reopened on
    /// every enable, not just once.
    /// </summary>
    void reset()
    {
        m_panelQueue = new List<FrontEndPanel>();

        // find the cameras
        if (panelCameras == null ||
            panelCameras.Length == 0)
        {
            panelCameras = new Camera[1];
            panelCameras[0] = Utils.FindCamera(this.transform);
        }
        
        // hide all of the panels
        foreach (FrontEndPanel panel in Panels)
        {
            if (panel != null)
            {
                panel.hidePanel();
            }
        }
        
        ActivePanel = null;
        LeavingPanel = null;
        GoingToPanel = null;
        
        resetHistory();

        if (OnGotoInitialPanel != null)
        {
            OnGotoInitialPanel(this);
        }
        else
        {        
            // An OnGotoInitialPanel handler replaces the start panel entirely, so it must call
            // gotoPanel itself.
            gotoPanel(m_StartPanelIndex);
        }
    }
    
    
    // Update is called once per frame
    void Update()
    {
        // go to the panel if they havent been opened
        if (GoingToPanel != null &&
            !GoingToPanel.IsOpen)
        {
            GoingToPanel.Open(false);
        }
        
        // the panel has been totally transitions so we can handle input
        if (GoingToPanel != null &&
            GoingToPanel.IsOpen &&
            GoingToPanel.IsAnimating == false &&
            !DisableUI)
        {
            // ActivePanel stays null during transitions, which keeps items from reacting until the
            // panel has finished animating.
            ActivePanel = GoingToPanel;
            
            // check the queue to see if we have more panels to go to
            if (m_panelQueue.Count > 0)
            {
                FrontEndPanel panel = m_panelQueue[0];
                m_panelQueue.RemoveAt(0);
                
                gotoPanel(panel);
            }
            else
            {
                // what platform are we runnig on
                bool bPC = true;

                // cast a ray into the scene
                GameObject hitObject = null;
                Ray ray = new Ray(Vector3.zero, Vector3.up);
                
                // With bPC always true, the ray is cast only while the left mouse button is
                // pressed or held; otherwise itemUpdate still runs with the default upward ray and
                // no hit.
                if (Input.GetMouseButtonDown(0) ||
                    Input.GetMouseButton(0) ||
                    bPC == false)
                {
                    foreach (Camera panelCamera in panelCameras)
                    {
                        Vector3 pos = Input.mousePosition;
                        
                        // if the generated ray has a camera that is the gui camera
                        // then we use it's till we find something that hits
                        if (panelCamera != null &&
                            panelCamera.gameObject.activeSelf)
                        {
                            ray = panelCamera.ScreenPointToRay(pos);
                            
                            RaycastHit hitInfo;
                            int layerMask = 0;
                            if (ActivePanel != null)
                                layerMask = ActivePanel.layerMask;
                            
                            if (ActivePanel != null &&
                                Physics.Raycast(ray, out hitInfo, 1000.0f, layerMask))
                            {
                                hitObject = hitInfo.collider.gameObject;
                            }
                        }
    
                        // we found it so break out
                        if (hitObject != null)
                            break;
                    }
                }
                
                if (ActivePanel != null)
                {
                    ActivePanel.itemUpdate(ray, hitObject);
                }
                
                if (debug != null &&
                    ActivePanel != null)
                {
                    debug.text = "panel = " + ActivePanel.name;
                    
                    if (hitObject != null)
                    {
                        debug.text += "\n" + "hit = " + hitObject.name;
                    }
                    else
                        debug.text += "\n" + "hit = none";
                }
            }
        }
    }
    
    public Camera GetCamera(FrontEndItem item)
    {
        int nLayer = 1 << item.gameObject.layer;
        
        foreach (Camera cam in panelCameras)
        {
            if (((cam.cullingMask ) & nLayer) != 0)
            {
                return cam;
            }
        }

        return Utils.FindCamera(item.transform, nLayer);
    }

    public bool isModalOpen()
    {
        return (modalPanel != null) ? true : false;
    }
    
    public void setStartPanel(string panelName)
    {
        int nIndex = 0;
        foreach (FrontEndPanel panel in Panels)
        {
            if (panel != null &&
                panel.name.Equals(panelName, StringComparison.InvariantCultureIgnoreCase))
            {
                m_StartPanelIndex = nIndex;
                return;
            }
            
            nIndex++;
        }
    }
    
    public bool gotoPanel(int index)
    {
        if (Panels != null &&
            index >= 0 &&
            index < Panels.Length)
        {
            return gotoPanel(Panels[index]);
        }
        
        return false;
    }
    
    public FrontEndPanel getPanel(string panelName)
    {
        foreach (FrontEndPanel panel in Panels)
        {
            if (panel != null &&
                panel.name.Equals(panelName, StringComparison.InvariantCultureIgnoreCase))
            {
                return panel;
            }
        }
        
        return null;
    }

    public bool gotoPanel(string panelName)
    {
        FrontEndPanel panel = getPanel(panelName);
        if (panel != null)
        {
            return gotoPanel(panel);
        }
        
        return false;
    }

    public bool gotoPanel(FrontEndPanel panel)
    {
        if (panel == ActivePanel)
            return true;
        
        // if we are opening a new panel queue it for later play and return 
        // if we dont have an active panel we dont want to play another panel
        if (ActivePanel == null &&
            GoingToPanel != null &&
            !GoingToPanel.IsOpen)
        {
            m_panelQueue.Add(panel);
            return false;
        }

        // we are leaving the current panel
        LeavingPanel = GoingToPanel;
        if (LeavingPanel != null)
        {
            // A popup keeps the panel under it open; a popup replaced by anything, or a normal
            // panel, closes.
            if (panel.IsPopup == false ||
                LeavingPanel.IsPopup)
            {
                // if we are going to a popup dont close
                LeavingPanel.Close(false);
            }
            
            // remember where we came from
            if (m_CurrentIndex == m_History.Length)
            {
                Array.Copy(m_History, 1, m_History, 0, m_History.Length - 1);
                m_CurrentIndex--;
            }
            m_History[m_CurrentIndex] = LeavingPanel;
            m_CurrentIndex ++;
        }

        // we are going to this panel next
        GoingToPanel = panel;
        if (GoingToPanel != null && !GoingToPanel.IsOpen)
        {
            GoingToPanel.Open(false);
        }

        // make sure we aren't at any panel
        // ( this makes sure we dont choose any item until the panel is selected )
        ActivePanel = null;

        // play the panel change sound
        if (panelChangeSound != null &&
            LeavingPanel != null)
            AudioSource.PlayClipAtPoint(panelChangeSound, panelCameras[0].transform.position);
        
        return true;
    }

    public void goBack()
    {
        FrontEndPanel backTo = null;
        
        // if we have a default panel to go back to return that
        if (GoingToPanel != null && GoingToPanel.defaultBack != null && GoingToPanel.defaultBack != string.Empty)
        {   
            backTo = getPanel(GoingToPanel.defaultBack);
        }
        else if (m_CurrentIndex > 0)
        {
            // get the next history item
            backTo = m_History[m_CurrentIndex - 1];
        }

        // dont do anything if we have nothing
        if (backTo != null)
        {
            if (m_CurrentIndex > 0)
            {
                m_CurrentIndex--;
            }
            
            // we are leaving the current panel
            LeavingPanel = GoingToPanel;
            if (LeavingPanel != null)
            {
                // Close(true) and Open(true) mark the move as backwards, letting panels pick their
                // backward transitions.
                LeavingPanel.Close(true);
            }

            // we are going to this panel next
            GoingToPanel = backTo;
            if (GoingToPanel != null && !GoingToPanel.IsOpen)
            {
                GoingToPanel.Open(true);
            }

            // make sure we aren't at any panel
            // ( this makes sure we dont choose any item until the panel is selected )
            ActivePanel = null;

            // play the panel change sound
            if (panelChangeSound != null &&
                LeavingPanel != null)
                AudioSource.PlayClipAtPoint(panelChangeSound, panelCameras[0].transform.position);
        }
    }

    public bool hasHistory()
    {
        if (m_CurrentIndex > 0 ||
            (ActivePanel != null && ActivePanel.defaultBack != null && ActivePanel.defaultBack != string.Empty))
        {
            return true;
        }

        return false;
    }
    
    public void resetHistory()
    {
        // Only the index is reset; older entries stay in the array and are overwritten by later
        // pushes.
        m_CurrentIndex = 0;
    }

    public void getPanels()
    {
        List<FrontEndPanel> panelList = new List<FrontEndPanel>();
        getPanels(this.gameObject, panelList);
        Panels = panelList.ToArray();
    }
    
    /// <summary>
    /// Collects panels depth-first in child order; a nested FrontEndPanelManager stops the search
    /// so its panels stay with it.
    /// </summary>
    public void getPanels(GameObject go, List<FrontEndPanel> panels)
    {
        FrontEndPanelManager panelManager = go.GetComponent<FrontEndPanelManager>();

        if( panelManager != null && go != this.gameObject)
            return;

        for (int childIndex = 0; childIndex < go.transform.childCount; ++childIndex)
        {
            GameObject child = go.transform.GetChild(childIndex).gameObject;

            FrontEndPanel panel = null;
            if( (panel = child.GetComponent<FrontEndPanel>()) != null )
            {
                panels.Add(panel);
            }

            getPanels(child, panels);
        }
    }

    public string[] getPanelNames()
    {
        List<string> panelNames = new List<string>();
        // Assumes every entry is non-null, unlike the other name lookups that skip null panels.
        foreach (FrontEndPanel panel in Panels)
        {
            panelNames.Add(panel.name);
        }

        return panelNames.ToArray();
    }
}
