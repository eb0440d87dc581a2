/*
 * Packs sender, receiver, message hash and optional data into a Message and delivers it through
 * Unity's SendMessage to the receiver object's ProcessMessage.
 */
using UnityEngine;

public class Dispatcher {
	public static void SendMessage(MonoBehaviour from, MonoBehaviour to, Hash msg)
	{
		SendMessage(from, to, msg, null);
	}
	
	
	
	public static void SendMessage(MonoBehaviour from, MonoBehaviour to, Hash msg, Object data)
	{
		Message message = new Message();
		message.m_Data = data;
		message.m_Sender = from;
		message.m_Receiver = to;
		message.m_Hash = msg;
		
		to.gameObject.SendMessage("ProcessMessage", message);
	}
}
