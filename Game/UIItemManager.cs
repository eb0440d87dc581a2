/*
 * Each frame, casts a ray from the mouse through UICamera against LayersMask, up to 2000 units, to
 * find the UIItem under the pointer. It sends leave and enter events when that item changes, and
 * press and release events for the left mouse button, and a release gives focus to that item.
 * ClickedItem and PressedItem are cleared at the start of every Update, so they hold only for the
 * frame they are set. Items are also registered in named groups so they can be shown or hidden
 * together.
 */
using System.Collections.Generic;
using UnityEngine;


public class UIItemManager : MonoBehaviour
{
    private List<UIItem> Items { get; set; }
    private Dictionary<string, List<UIItem>> ItemGroups { get; set; }

    public UIItem ClickedItem { get; set; }
    public UIItem PressedItem { get; set; }
    public UIItem OverItem { get; set; }

    public Camera UICamera { get; set; }
    /// <summary>
    /// A mask of 0 matches no layers, so nothing is hit until this is set.
    /// </summary>
    public int LayersMask { get; set; }

	void Awake()
    {
        this.Items = new List<UIItem>();
        this.ItemGroups = new Dictionary<string, List<UIItem>>();
        this.ClickedItem = null;
        this.OverItem = null;
    }
	
	void Start ()
    {
        
	}

    /// <summary>
    /// Does nothing while UICamera is unset.
    /// </summary>
    void Update()
    {
        this.ClickedItem = null;
        this.PressedItem = null;

        if (this.UICamera != null)
        {
            RaycastHit rcHit;
            UIItem hitItem = null;
            if (this.getItem(out rcHit))
            {
                hitItem = rcHit.collider.gameObject.GetComponent<UIItem>();
            }
            // Events fire only when the hovered item changes, and the old item leaves before the
            // new one enters.
            if (hitItem != this.OverItem)
            {
                if (this.OverItem != null)
                {
                    this.OverItem.OnLeave();
                }
                if (hitItem != null)
                {
                    hitItem.OnEnter();
                }
            }
            this.OverItem = hitItem;

            if (this.OverItem != null)
            {
                // The release is checked first, so a press and a release in the same frame produce
                // only the release. Every registered item's focus setter runs, which also updates
                // each item's HadFocus.
                if (Input.GetMouseButtonUp(0))
                {
                    this.ClickedItem = this.OverItem;
                    this.OverItem.OnReleased();
                    foreach (UIItem item in this.Items)
                    {
                        if (item != this.OverItem)
                        {
                            item.HasFocus = false;
                        }
                        else
                        {
                            item.HasFocus = true;
                        }
                    }
                }
                else if (Input.GetMouseButtonDown(0))
                {
                    this.PressedItem = this.OverItem;
                    this.OverItem.OnPressed();
                }
            }
        }
    }

    /// <summary>
    /// A group is created on first use. Adding the same item twice stores it twice.
    /// </summary>
    public void Add(string group_name, UIItem item)
    {
        List<UIItem> group;
        if (!this.ItemGroups.TryGetValue(group_name, out group))
        {
            group = new List<UIItem>();
            this.ItemGroups.Add(group_name, group);
        }
        group.Add(item);
        this.Items.Add(item);
    }
    /// <summary>
    /// List.Remove takes out one occurrence from the item list and one from each group that holds
    /// the item.
    /// </summary>
    public void Remove(UIItem item)
    {
        this.Items.Remove(item);
        foreach (KeyValuePair<string, List<UIItem>> groupPair in this.ItemGroups)
        {
            if (groupPair.Value.Contains(item))
                groupPair.Value.Remove(item);
        }
    }

    private bool getItem(out RaycastHit hit)
    {
        Ray rTouch = this.UICamera.ScreenPointToRay(Input.mousePosition);

        return Physics.Raycast(rTouch, out hit, 2000f, this.LayersMask);
    }

    /// <summary>
    /// An unknown group name is ignored; the items' whole game objects are activated.
    /// </summary>
    public void ShowItems(string group_name)
    {
        List<UIItem> itemGroup;
        if (this.ItemGroups.TryGetValue(group_name, out itemGroup))
        {
            foreach (UIItem item in itemGroup)
            {
                item.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Deactivates the group's game objects; an unknown group name is ignored.
    /// </summary>
    public void HideItems(string group_name)
    {
        List<UIItem> itemGroup;
        if (this.ItemGroups.TryGetValue(group_name, out itemGroup))
        {
            foreach (UIItem item in itemGroup)
            {
                item.gameObject.SetActive(false);
            }
        }
    }
}
