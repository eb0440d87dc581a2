/*
 * Keeps a list of togglable items on or beneath one GameObject and uses setChecked to leave only
 * one of them checked. Items register through AddToGroup, which walks up from the item's own
 * object to the nearest group component. setChecked marks the given item checked and unchecks
 * every other item. Tab or Shift+Tab moves the check forwards or backwards through the list in
 * registration order, wrapping at either end.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("CyraRel/Frontend/Toggle Group")]
public class FrontEndToggleGroup : MonoBehaviour
{
    public IFrontEndTogglable Checked { get; set; }

    private List<IFrontEndTogglable> m_toggleItems = new List<IFrontEndTogglable>();
    
    private IFrontEndTogglable selected;
    
    void Start()
    {

    }
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            // backwards
            if (Input.GetKey(KeyCode.LeftShift) ||
                Input.GetKey(KeyCode.RightShift))
            {
                // If Checked is not in the list, IndexOf gives -1; backwards that becomes -2 and
                // wraps to the last item, and forwards it becomes 0.
                int index = m_toggleItems.IndexOf(Checked);
                index--;
                
                if (index < 0)
                {
                    index = m_toggleItems.Count - 1;
                }
                
                // With an empty list the wrapped index is -1 or 0, both out of range, so
                // setChecked(int) does nothing.
                setChecked(index);
            }
            // forwards
            else
            {
                int index = m_toggleItems.IndexOf(Checked);
                index ++;
                
                if (index >= m_toggleItems.Count)
                {
                    index = 0;
                }
                
                setChecked(index);
            }
        }
    }
	
    public static FrontEndToggleGroup AddToGroup(IFrontEndTogglable item)
	{
		FrontEndToggleGroup group = findGroup(item.getGameObject());
		if (group != null)
		{
			group.addTogglable(item);

			return group;
		}
		
		return null;
	}
	
	static FrontEndToggleGroup findGroup(GameObject obj)
	{
		// Checks the object itself before walking up the parents, so the nearest group wins.
		FrontEndToggleGroup group = obj.GetComponent<FrontEndToggleGroup>();
		if (group != null)
		{
			return group;
		}
		
		if (obj.transform.parent != null)
		{
			return findGroup(obj.transform.parent.gameObject);
		}
			
		return null;
	}
	
    public void addTogglable(IFrontEndTogglable item)
    {
        if (m_toggleItems.Contains(item) == false)
        {
            m_toggleItems.Add(item);

            // if this toggle is checked then set it as the check item
            if (item.getChecked() || Checked == null)    // | make sure we have a selection
            {
                setChecked(item);
            }
        }
    }
    
    public void setChecked(int index)
    {
        if (index >= 0 && 
            index < m_toggleItems.Count)
        {
            setChecked(m_toggleItems[index]);
        }
    }
    
    public void setChecked(IFrontEndTogglable checked_item)
    {
        Checked = checked_item;

        foreach (var item in m_toggleItems)
        {
            if (item == checked_item)
            {
                // selected only changes when the item is in the list, while Checked is set
                // regardless.
                selected = item;

                if (item.getChecked() == false)
                {
                    item.setChecked(true);
                }
            }
            else if (item.getChecked())
            {
                item.setChecked(false);
            }
        }
    }
    
    public IFrontEndTogglable getSelected()
    {
        return selected;
    }
    
    public int getSelectedIndex()
    {
        if (selected != null)
        {
            return m_toggleItems.IndexOf(selected);
        }
        
        return -1;
    }
}
