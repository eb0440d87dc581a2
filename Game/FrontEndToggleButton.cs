/*
 * Button that shows its checked state by swapping the material on its PlaneMesh, and joins the
 * nearest toggle group found from its own object upwards. Awake wires its events, registers with
 * the group and paints the initial state. Pressing an unchecked button checks it, through the
 * group when there is one so that the others are unchecked; pressing a checked button leaves it
 * checked.
 */
using UnityEngine;

[AddComponentMenu("CyraRel/Frontend/Toggle Button")]
public class FrontEndToggleButton : FrontEndItem, IFrontEndTogglable
{
    PlaneMesh textureItem;
    public Material checkedMaterial;
    public Material unCheckedMaterial;
    public bool m_Checked;
    
    private FrontEndToggleGroup m_Group;

    void Awake()
    {
        textureItem = GetComponent<PlaneMesh>();

        setReleasedEvent( getOnUpMethod() );
        setPressedEvent( string.Empty );

        m_Group = FrontEndToggleGroup.AddToGroup(this);

        updateButton();
    }

    void updateButton()
    {
        if (!m_Checked)
        {
            if (textureItem != null)
            {
                textureItem.setMaterial(unCheckedMaterial);
            }
        }
        else if (m_Checked)
        {
            if (textureItem != null)
            {
                textureItem.setMaterial(checkedMaterial);
            }
        }
    }
    
    // getter which can be overridden
    public virtual bool getChecked()
    {
        return m_Checked;
    }

    // setter which can be overridden
    public virtual void setChecked(bool value)
    {
        m_Checked = value;
        updateButton();
    }
    
    public override void OnPressed()
    {
        if (!m_Checked)
        {
            if (m_Group != null)
            {
                m_Group.setChecked(this);
            }
            else
            {
                // Passes the component itself, which Unity's implicit conversion turns into true.
                setChecked(this);
            }
        }
        
        // call to the base class
        base.OnPressed();
    }
   
    public GameObject getGameObject()
    {
        return this.gameObject;
    }
}
