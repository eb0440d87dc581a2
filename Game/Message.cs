/*
 * Carries one message from Dispatcher.SendMessage, which fills the hash, sender, receiver and
 * data, to the receiver's ProcessMessage; the getters and properties only read those fields.
 */
using UnityEngine;

public class Message
{
    public Hash m_Hash;

    public float m_fDispatchTime;

    public MonoBehaviour m_Sender;
    public MonoBehaviour m_Receiver;

    /// <summary>
    /// The three-argument Dispatcher overload leaves this payload null.
    /// </summary>
    public Object m_Data;

	public MonoBehaviour getSender() { return m_Sender; }
	public MonoBehaviour getReceiver() { return m_Receiver; }
	public Hash getMessage() { return m_Hash; }

    public MonoBehaviour Sender
    {
        get { return m_Sender; }
    }

    public MonoBehaviour Receiver
    {
        get { return m_Receiver; }
    }

    public Hash Msg
    {
        get { return m_Hash; }
    }
}
