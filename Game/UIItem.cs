/*
 * Forwards pointer events to the message named in the matching handler, sent to m_receiver when
 * one is set and otherwise up this object's hierarchy, with this item as the argument.
 */
using UnityEngine;

public class UIItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_receiver = null;
    [SerializeField]
    private FrontEndEventHandler onPressedEvent = null;
    [SerializeField]
    private FrontEndEventHandler onReleasedEvent = null;
    [SerializeField]
    private FrontEndEventHandler onEnterEvent = null;
    [SerializeField]
    private FrontEndEventHandler onExitEvent = null;


    private bool m_hasFocus = false;
    public bool HasFocus
    {
        get
        {
            return this.m_hasFocus;
        }
        // Each assignment copies the old value into HadFocus, even when the value is unchanged.
        set
        {
            this.HadFocus = this.m_hasFocus;
            this.m_hasFocus = value;
        }
    }
    public bool HadFocus { get; set; }

	
	/// <summary>
	/// A null handler or an empty function name sends nothing, and DontRequireReceiver means a
	/// missing method causes no error.
	/// </summary>
	public virtual void handleEvent(FrontEndEventHandler handler)
    {
        if (handler != null && handler.Function != null && handler.Function != string.Empty)
        { 
            if (m_receiver != null)
            {
                m_receiver.SendMessage(handler.Function, this, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                SendMessageUpwards(handler.Function, this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public virtual void OnPressed()
    {
        handleEvent(onPressedEvent);
    }
    public virtual void OnReleased()
    {
        handleEvent(onReleasedEvent);
    }
    public virtual void OnEnter()
    {
        handleEvent(onEnterEvent);
    }
    public virtual void OnLeave()
    {
        handleEvent(onExitEvent);
    }
}
