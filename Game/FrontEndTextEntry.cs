/*
 * Single-line text field that takes keyboard input only while checked, and joins the nearest
 * toggle group so that checking one field unchecks the others. Each frame, while checked, Update
 * moves the caret with the arrow keys, with a pause before auto-repeat, and inserts or deletes
 * characters from Input.inputString at the caret. It then redraws the text, masked when m_Password
 * is set, and places a pulsing cursor after the caret. updateState keeps the checked box,
 * unchecked box and cursor visibility in line with m_Checked.
 */
using UnityEngine;

[AddComponentMenu("CyraRel/Frontend/Text Entry")]
public class FrontEndTextEntry : FrontEndItem, IFrontEndTogglable
{
    public LocalizedTextAsset m_localization;
    public GameObject checkedBox;
    public GameObject unCheckedBox;
    public TextMesh m_titleMesh;
    public TextMesh m_textMesh;
    public TextMesh m_errorMesh;
    public PlaneMesh m_cursor;
    public bool m_Checked;
    public bool m_Password = false;

    private FrontEndToggleGroup m_Group;

    /// <summary>
    /// Caret index into m_string, kept between 0 and the string length by each edit and move.
    /// </summary>
    private int       c_pos = 0;
    private string    m_string = string.Empty;
    
    public string Entry
    {   
        get { return m_string; }
        // Setting the text puts the caret at its end.
        set { m_string = value; c_pos = m_string.Length; }
    }

    public bool ShowError
    {
        get
        {
            return (m_errorMesh != null) ? m_errorMesh.renderer.enabled : false;
        }
        set
        {
            if (m_errorMesh != null)
                m_errorMesh.renderer.enabled = value;
        }
    }

    void Awake()
    {
        m_Group = FrontEndToggleGroup.AddToGroup(this);

        c_pos = m_string.Length;
        ShowError = false;
    }

    public override void itemStart()
    {
        base.itemStart();

        ShowError = false;
    }
    
    float pulse = 0.0f;
    float repeat = 0.0f;
    float button_delay = 0.0f;
    
    /// <summary>
    /// The first repeat waits 0.2 s after a press and later ones 0.075 s, so holding an arrow moves
    /// about 13 places a second once the pause is over.
    /// </summary>
    float pause_delay = 0.2f;
    float repeat_delay = 0.075f;
    
    void Update()
    {
        bool bBlocked = false;
        
        if (!bBlocked)
        {
            // Time since the last press or repeat; each caret move resets it.
            repeat += Time.deltaTime;

            // handle the dpad left and right
            if (m_Checked)
            {
                // left dpad pressed here we move back a space
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    if (c_pos > 0) 
                    {
                        c_pos --;
                    }
                    repeat = 0;
                    button_delay = pause_delay;
                }
                
                // left dpad hold here we move back a space
                else if (Input.GetKey(KeyCode.LeftArrow) && repeat > button_delay)
                {
                    if (c_pos > 0) 
                    {
                        c_pos --;
                    }
                    repeat = 0;
                    button_delay = repeat_delay;
                }
                
                // right dpad pressed here we move forward a space
                else if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    if (c_pos < m_string.Length) 
                    {
                        c_pos ++;
                    }
                    repeat = 0;
                    button_delay = pause_delay;
                }
                
                // right dpad hold here we move forward a space
                else if (Input.GetKey(KeyCode.RightArrow) && repeat > button_delay)
                {
                    if (c_pos < m_string.Length) 
                    {
                        c_pos ++;
                    }
                    repeat = 0;
                    button_delay = repeat_delay;
                }
            }
            
            // scan the input string
            if (m_Checked)
            {
                foreach(char c in Input.inputString)
                {
                    // backspace removes a char
                    if (c == 8)
                    {
                        if (c_pos > 0) 
                        {
                            m_string = m_string.Remove(c_pos - 1, 1);
                            c_pos--;
                        }
                    }
                    else
                    {
                        // ignore return keys
                        if ((c == '\n') || (c == '\r')) 
                            continue;
                        
                        // add the character at the current pos
                        m_string = m_string.Insert(c_pos, c.ToString());
                        c_pos++;
                    }
                }
            }
            
            if (m_textMesh != null)
            {
                string st = string.Empty;
                
                // normal string
                if (!m_Password)
                {
                    st = m_string;
                }
                else 
                {
                    // password
                    string stps = string.Empty;
                    // One asterisk per character keeps the masked text the same length, so the
                    // caret index still fits it.
                    foreach(char c in m_string)
                    {
                        stps += "*";
                    }
                    
                    st = stps;
                }   
                
                // move the char cursor and pulse it
                if (m_cursor != null && m_Checked)
                {
                    Vector3 cursorPos = m_cursor.transform.position;
                
                    // Sets the mesh to the text before the caret, with spaces swapped for dots,
                    // and uses its rendered width to place the cursor; the full text is written
                    // back below in the same frame.
                    m_textMesh.text = st.Substring(0, c_pos).Replace( " ", ".");
                    cursorPos.x = m_textMesh.transform.position.x + m_textMesh.renderer.bounds.size.x;
                    
                    m_cursor.transform.position = cursorPos;
                                    
                    // pulse our cursor
                    float fSine = (Mathf.Sin(pulse) + 1.0f) * 0.5f;

                    // Advances 2π a second, so the alpha pulses from 0 to 1 and back once a
                    // second; writing to the shared material changes it for every renderer that
                    // uses that material.
                    pulse += Mathf.PI * Time.deltaTime * 2.0f;
                    
                    // perform the adjustment in color
                    Color c = m_cursor.renderer.sharedMaterial.color;
                    c.a = fSine;
                    
                    // assign back to the material
                    m_cursor.renderer.sharedMaterial.color = c;
                }

                m_textMesh.text = st;
            }
        }

        // Runs every frame as well as from setChecked, so visibility follows m_Checked whoever
        // changes it.
        updateState();
    }
    
    public virtual bool getChecked()
    {
        return m_Checked;
    }
    
    public virtual void setChecked(bool value)
    {
        m_Checked = value;
        updateState();
    }

    void updateState()
    {
        if (checkedBox != null)
        {
            checkedBox.renderer.enabled = m_Checked;
        }
        
        if (unCheckedBox != null)
        {
            unCheckedBox.renderer.enabled = !m_Checked;
        }
        
        if (m_cursor != null)
        {
            m_cursor.renderer.enabled = m_Checked;
        }
    }
        
    public GameObject getGameObject()
    {
        return this.gameObject;
    }

    public override void OnPressed()
    {
        if (!m_Checked)
        {
            if (m_Group != null)
            {
                // The group checks this field and unchecks all others in it, so only one field
                // takes typing.
                m_Group.setChecked(this);
            }
            else
            {
                // Passes the component itself; Unity objects convert to true while alive, so the
                // field becomes checked.
                setChecked(this);
            }
        }

        // call to the base class
        base.OnPressed();
    }
}
