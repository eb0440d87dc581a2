/*
 * Tracks, per journey asset, how often each breadcrumb id has been dropped and whether the journey
 * is complete, and keeps both in PlayerPrefs under keys that begin with the asset's name.
 * JourneyManager is a single persistent instance that makes the first incomplete journey in its
 * list the active one. Its UpdateItems scans the scene's JourneyItem components, finishes the
 * active journey when a JourneyComplete marker says so, and then shows or hides each item, with at
 * most one modal item shown. Each shown item drops its breadcrumb, and those counts feed the
 * once-only checks, the completion test and the crumb rules. A JourneyRule compares an integer,
 * either a crumb count or the int returned by a named method on a component, against a desired
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

#region Journey details
[System.Serializable]
public class Journey : ScriptableObject
{
    [SerializeField]
    private JourneyBreadcrumbSet m_breadcrumbSet = null;
    public JourneyBreadcrumbSet BreadcrumbSet { get { return m_breadcrumbSet; } set { m_breadcrumbSet = value; } }

    public bool IsComplete { get; set; }

    /// <summary>
    /// Created on first use, so a journey that was never loaded or dropped into reports 0 for every
    /// id.
    /// </summary>
    private Dictionary<string, int> m_droppedCrumbs = null;

    public void DropCrumb(string id)
    {
        this.AddCrumbDrops(id, 1);
    }
    /// <summary>
    /// Adds to the stored count or inserts the id with this count. Example: an id at 2 plus 1 drop
    /// becomes 3.
    /// </summary>
    public void AddCrumbDrops(string id, int drops)
    {
        if (m_droppedCrumbs == null)
        {
            m_droppedCrumbs = new Dictionary<string, int>();
        }
        int cCount = 0;
        if (m_droppedCrumbs.TryGetValue(id, out cCount))
        {
            m_droppedCrumbs[id] = cCount + drops;
        }
        else
        {
            m_droppedCrumbs.Add(id, drops);
        }
    }
    /// <summary>
    /// TryGetValue leaves cCount at 0 for an unknown id, so missing ids count as never dropped.
    /// </summary>
    public int CrumbCount(string id)
    {
        if (m_droppedCrumbs == null)
        {
            m_droppedCrumbs = new Dictionary<string, int>();
        }
        int cCount;

        m_droppedCrumbs.TryGetValue(id, out cCount);

        return cCount;
    }

    /// <summary>
    /// Replaces the counts in memory with the saved ones.
    /// </summary>
    public void Load()
    {
        // Any stored value other than 0 counts as complete.
        this.IsComplete = PlayerPrefs.GetInt(this.name + "_complete", 0) == 0 ? false : true;

        m_droppedCrumbs = new Dictionary<string, int>();
        // Crumbs are stored as a count plus indexed pairs. Example: for an asset named "Intro"
        // with two crumbs, the keys are Intro_crumbs, Intro_crumbname0, Intro_crumbcount0,
        // Intro_crumbname1 and Intro_crumbcount1.
        int crumbTotal = PlayerPrefs.GetInt(this.name + "_crumbs", 0);
        for (int i = 0; i < crumbTotal; i++)
        {
            string crumbName = PlayerPrefs.GetString(this.name + "_crumbname" + i.ToString(), string.Empty);
            int dropCount = PlayerPrefs.GetInt(this.name + "_crumbcount" + i.ToString(), 0);
            
            // Empty names are skipped, and a name stored at two indices has its counts summed
            // through AddCrumbDrops.
            if (!string.IsNullOrEmpty(crumbName))
            {
                this.AddCrumbDrops(crumbName, dropCount);
            }
        }
    }

    public void Save()
    {
        PlayerPrefs.SetInt(this.name + "_complete", this.IsComplete ? 1 : 0);

        // With no crumbs in memory, only the complete flag is written and the stored crumb keys
        // keep their earlier values. Pairs beyond a smaller new count are left in place, but Load
        // reads no further than the stored count.
        if (m_droppedCrumbs != null)
        {
            PlayerPrefs.SetInt(this.name + "_crumbs", m_droppedCrumbs.Keys.Count);
            int i = 0;

            foreach (KeyValuePair<string, int> kvp in m_droppedCrumbs)
            {
                string crumbName = kvp.Key;
                int dropCount = kvp.Value;

                PlayerPrefs.SetString(this.name + "_crumbname" + i.ToString(), crumbName);
                PlayerPrefs.SetInt(this.name + "_crumbcount" + i.ToString(), dropCount);
                i++;
            }
        }
    }
}

[System.Serializable]
public class JourneyBreadcrumb
{
    [SerializeField]
    private string m_id;
    public string ID { get { return m_id; } set { m_id = value; } }
}

public class JourneyBreadcrumbSet : ScriptableObject
{
    [SerializeField]
    private List<JourneyBreadcrumb> m_breadcrumbs;
    public List<JourneyBreadcrumb> Breadcrumbs { get { return m_breadcrumbs; } set { m_breadcrumbs = value; } }
}
#endregion JourneyDetails

#region JourneyComplete
/// <summary>
/// Scene marker read by IsJourneyComplete: its journey counts as complete when the all-visited test
/// or its own rules pass.
/// </summary>
public class JourneyComplete : MonoBehaviour
{
    [SerializeField, HideInInspector]
    private Journey m_journey = null;
    public Journey Journey { get { return this.m_journey; } set { this.m_journey = value; } }


    [SerializeField, HideInInspector]
    private List<JourneyRule> m_rules = null;
    public List<JourneyRule> Rules { get { return m_rules; } set { m_rules = value; } }

    [SerializeField]
    private bool m_completeIfAllItemsVisited = true;
    public bool CompleteIfAllItemsVisited { get { return m_completeIfAllItemsVisited; } set { m_completeIfAllItemsVisited = value; } }
}
#endregion

#region JourneyItem
/// <summary>
/// Base class for scene items that a journey shows and hides; subclasses override Show, Hide,
/// IsModal and Description.
/// </summary>
public class JourneyItem : MonoBehaviour
{
    [SerializeField, HideInInspector] 
    private Journey m_journey = null;
    public Journey Journey { get { return this.m_journey; } set { this.m_journey = value; } }
    
    [SerializeField]
    private string m_breadcrumbId = null;
    public string CrumbID { get { return m_breadcrumbId; } set { m_breadcrumbId = value; } }

    /// <summary>
    /// Among competing modal items, the lower group wins, and the lower priority settles a tie.
    /// </summary>
    [SerializeField]
    private int m_group = 0;
    public int Group { get { return m_group; } set { m_group = value; } }
    [SerializeField]
    private int m_priority = 0;
    public int Priority { get { return m_priority; } set { m_priority = value; } }

    [SerializeField, HideInInspector]
    private List<JourneyRule> m_rules = null;
    public List<JourneyRule> Rules { get { return m_rules; } set { m_rules = value; } }

    /// <summary>
    /// Once the active journey holds a drop for this item's crumb id, the item is hidden on later
    /// updates.
    /// </summary>
    [SerializeField]
    private bool m_onceOnly = true;
    public bool OnceOnly { get { return m_onceOnly; } set { m_onceOnly = value; } }
    
    /// <summary>
    /// Only items with this flag count towards a JourneyComplete marker's all-visited test.
    /// </summary>
    [SerializeField]
    private bool m_mustSee = true;
    public bool MustSee { get { return m_mustSee; } set { m_mustSee = value; } }
    [SerializeField]
    private float m_progress = 0.0f;
    public float Progress { get { return m_progress; } set { m_progress = value; } }
    /// <summary>
    /// The base item is never modal, and its setter ignores the value.
    /// </summary>
    public virtual bool IsModal { get { return false; } set {} }
    public virtual void Show() { }
    public virtual void Hide() { }
    public virtual string Description { get { return this.m_breadcrumbId; } }
}
#endregion JourneyItem

/// <summary>
/// Keeps the journey list, the active journey and the cached scene items, and decides on each
/// update which items are shown.
/// </summary>
public class JourneyManager : MonoBehaviour
{
    [SerializeField]
    private List<Journey> m_journeys;

    
    
    public Journey ActiveJourney { get; set; }
    public JourneyItem ActiveModal { get; set; }

    private List<JourneyItem> m_items = null;

    private static JourneyManager m_instance = null;
    public static JourneyManager Instance { get { return m_instance; } }

    public List<Journey> Journeys { get { return m_journeys; } }

    /// <summary>
    /// The first instance becomes the shared one and survives scene loads; any later copy destroys
    /// its own game object. It needs at least one entry in m_journeys, since it reads index 0.
    /// </summary>
    private void Awake()
    {
        if (m_instance == null)
        {
            m_instance = this;
            DontDestroyOnLoad(this.gameObject);
            this.ActiveJourney = m_journeys[0];
            this.Reset();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start ()
    {
        
    }

    public void Reset()
    {
        // Load overwrites this choice and leaves ActiveJourney null when every journey is
        // complete.
        this.ActiveJourney = m_journeys[0];
        this.Load();
    }

    /// <summary>
    /// Every journey is loaded before the choice is made, and the first incomplete one in list
    /// order becomes active.
    /// </summary>
    private void Load()
    {
        this.ActiveJourney = null;
        foreach (Journey j in m_journeys)
        {
            j.Load();
            if (!j.IsComplete && this.ActiveJourney == null)
                this.ActiveJourney = j;
        }
    }

    public void Save()
    {
        foreach (Journey j in m_journeys)
        {
            j.Save();
        }

    }

    /// <summary>
    /// Needs m_items, which UpdateItems fills before calling it. For each marker of this journey,
    /// the all-visited test fails as soon as one MustSee item of the journey has a crumb count of
    /// 0, and it passes when there is no such item. Example: items A (count 1) and B (count 0) fail
    /// the test, so the marker's rules are tried next. Rules run with a null item, and crumb rules
    /// read the active journey's counts.
    /// </summary>
    public bool IsJourneyComplete(Journey journey)
    {
        if (journey != null)
        {
            JourneyComplete[] listeners = (JourneyComplete[])FindSceneObjectsOfType(typeof(JourneyComplete));
            if (listeners == null)
                return false;

            foreach (JourneyComplete listener in listeners)
            {
                if (listener.Journey == journey)
                {
                    if (listener.CompleteIfAllItemsVisited && this.m_items != null && this.m_items.Count > 0)
                    {
                        bool isComplete = true;
                        foreach (JourneyItem item in this.m_items)
                        {
                            if (item.Journey == journey && item.MustSee)
                            {
                                if (journey.CrumbCount(item.CrumbID) == 0)
                                {
                                    isComplete = false;
                                    break;
                                }
                            }
                        }
                        if (isComplete)
                        {
                            return isComplete;
                        }
                    }
                    if (listener.Rules != null && listener.Rules.Count > 0)
                    {
                        if (CheckRules(listener.Rules, null))
                            return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Saves only this journey, straight after marking it complete.
    /// </summary>
    public void FinishJourney(Journey journey)
    {
        if (journey != null)
        {
            journey.IsComplete = true;
            journey.Save();
        }
    }

    /// <summary>
    /// Same choice as Load but without reading PlayerPrefs again; ends null when every journey is
    /// complete.
    /// </summary>
    private void GetNewActiveJourney()
    {
        this.ActiveJourney = null;
        foreach (Journey j in m_journeys)
        {
            if (!j.IsComplete && this.ActiveJourney == null)
            {
                this.ActiveJourney = j;
                break;
            }
        }
    }

    /// <summary>
    /// The next UpdateItems call rescans the scene even when it is not told the items are dirty.
    /// </summary>
    public void ClearItems()
    {
        this.m_items = null;
    }

    public void UpdateItems()
    { UpdateItems(true, -1); }

    /// <summary>
    /// Passing true for dirty rescans the scene, and a groupId of -1 takes every group. The
    /// completion check runs first, so when the journey changes, the old journey's items are hidden
    /// in this same call. Example for modals: X (group 1, priority 2) passes its rules and is
    /// picked; Y (group 1, priority 0) passes too, so X is hidden and Y is picked; Z (group 2) is
    /// hidden without its rules being checked.
    /// </summary>
    public void UpdateItems(bool dirty, int groupId)
    {
        if (this.m_items == null || dirty)
        {
            JourneyItem[] items = (JourneyItem[])FindSceneObjectsOfType(typeof(JourneyItem));
            this.m_items = new List<JourneyItem>(items);
        }

        if (this.IsJourneyComplete(this.ActiveJourney))
        {
            this.FinishJourney(this.ActiveJourney);
            this.GetNewActiveJourney();
        }

        List<JourneyItem> itemsToShow = new List<JourneyItem>();
        List<JourneyItem> itemsToHide = new List<JourneyItem>();

        JourneyItem modalItem = null;
        foreach (JourneyItem item in this.m_items)
        {
            if (item.Journey == this.ActiveJourney)
            {
                // Once-only items are hidden before the group filter or any rule is checked.
                if(item.OnceOnly && this.ItemAlreadyShown(item))
                {
                    itemsToHide.Add(item);
                    continue;
                }
                if (groupId != -1 && item.Group != groupId)
                {
                    itemsToHide.Add(item);
                }
                else if (item.IsModal)
                {
                    if (modalItem == null || item.Group < modalItem.Group || (item.Group == modalItem.Group && item.Priority < modalItem.Priority))
                    { 
                        if (this.CheckRules(item.Rules, item))
                        {
                            if (modalItem != null)
                            {
                                itemsToHide.Add(modalItem);
                            }
                            modalItem = item;
                            continue;
                        }
                    }
                    itemsToHide.Add(item);
                }
                else
                {
                    if(this.CheckRules(item.Rules, item))
                    {
                        itemsToShow.Add(item);
                    }
                    else
                    {
                        itemsToHide.Add(item);
                    }
                }
                
            }
            else
            {
                itemsToHide.Add(item);
            }
        }

        // Hiding runs before showing, and each item lands in only one list or becomes the modal.
        foreach (JourneyItem item in itemsToHide)
        {
             item.Hide();
        }

        foreach (JourneyItem item in itemsToShow)
        {
            // Dropping the crumb when the item is shown is what later hides once-only items and
            // counts towards the all-visited test.
            this.DropBreadcrumb(item.CrumbID);
            item.Show();
        }
        
        if(modalItem != null)
        {
            this.ActiveModal = modalItem;
            this.DropBreadcrumb(modalItem.CrumbID);
            modalItem.Show();
        }
    }

    /// <summary>
    /// Hides the modal picked by the last UpdateItems call and forgets it.
    /// </summary>
    public void CloseModal()
    {
        if (this.ActiveModal != null)
        {
            this.ActiveModal.Hide();
            this.ActiveModal = null;
        }
    }

    public void DropBreadcrumb(string id)
    {
        this.ActiveJourney.DropCrumb(id);
    }
    /// <summary>
    /// Reads the active journey's counts, not the counts of the item's own journey.
    /// </summary>
    public bool ItemAlreadyShown(JourneyItem item)
    {
        if (this.ActiveJourney.CrumbCount(item.CrumbID) > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Every rule must pass, and an empty list passes. A method rule looks up its method by name on
    /// the component's runtime type the first time and caches it on the rule. The method is given
    /// the item, or null when called from the completion check, and must return an int. If no
    /// method is found, the whole check fails. Example: with GThan and a desired value of 2, a
    /// value of 3 passes and 2 fails. Any operand value not handled below lets the rule pass.
    /// </summary>
    private bool CheckRules(List<JourneyRule> rules, JourneyItem item)
    {
        foreach (JourneyRule rule in rules)
        {
            int value = 0;
            bool ruleChecked = false;

            if (rule.RuleType == JourneyRule.JourneyRuleType.Crumb)
            {
                value = this.ActiveJourney.CrumbCount(rule.CrumbID);
                ruleChecked = true;
            }
            else
            {
                if (rule.Method == null)
                {
                    System.Type componentType;

                    componentType = rule.MethodComponent.GetType();
                    rule.Method = componentType.GetMethod(rule.MethodName);
                }

                if (rule.Method != null)
                {
                    value = (int)rule.Method.Invoke(rule.MethodComponent, new object[] { item });
                    ruleChecked = true;
                }
            }
            if(ruleChecked)
            { 
                switch (rule.Operand)
                {
                    case JourneyRuleOp.Equal:
                        {
                            if (value != rule.DesiredValue)
                                return false;
                            break;
                        }
                    case JourneyRuleOp.GEqual:
                        {
                            if (value < rule.DesiredValue)
                                return false;
                            break;
                        }
                    case JourneyRuleOp.GThan:
                        {
                            if (value <= rule.DesiredValue)
                                return false;
                            break;
                        }
                    case JourneyRuleOp.LEqual:
                        {
                            if (value > rule.DesiredValue)
                                return false;
                            break;
                        }
                    case JourneyRuleOp.LThan:
                        {
                            if (value >= rule.DesiredValue)
                                return false;
                            break;
                        }
                    case JourneyRuleOp.NEqual:
                        {
                            if (value == rule.DesiredValue)
                                return false;
                            break;
                        }
                }
            }
            else
            {
                return false;
            }
        }

        return true;
    }
	
}

[System.Serializable]
public class JourneyRule
{
    [System.Serializable]
    public enum JourneyRuleType
    {
        Crumb = 0,
        Method,
    }
    /// <summary>
    /// A cache filled by CheckRules; Unity does not serialize properties, so it starts null in each
    /// session.
    /// </summary>
    public System.Reflection.MethodInfo Method { get; set; }

    [SerializeField]
    private JourneyRuleOp m_operand;
    public JourneyRuleOp Operand { get { return m_operand; } set { this.m_operand = value; } }
    [SerializeField]
    private string m_CrumbID;
    public string CrumbID { get { return m_CrumbID; } set { m_CrumbID = value; } }
    [SerializeField]
    private string m_methodName;
    [SerializeField]
    private Component m_methodComponent;
    [SerializeField]
    private int m_desiredValue;
    public int DesiredValue { get { return m_desiredValue; } set { m_desiredValue = value; } }

    [SerializeField]
    private JourneyRuleType m_ruleType;
    public JourneyRuleType RuleType { get { return m_ruleType; } set { m_ruleType = value; } }
    public string MethodName { get { return m_methodName; } set { m_methodName = value; } }
    public Component MethodComponent { get { return m_methodComponent; } set { m_methodComponent = value; } }
}
/// <summary>
/// Keeps the component and only the name of the method, not the MethodInfo itself.
/// </summary>
[System.Serializable]
public class MethodCall
{
    public Component m_component;
    public string m_methodName;
    public MethodCall(Component comp, System.Reflection.MethodInfo method)
    {
        this.m_component = comp;
        this.m_methodName = method.Name;
    }
}
