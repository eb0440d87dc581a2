/*
 * Wraps a Java syncable developer string. Each method calls the Java method of the same name on
 * the inherited javaObject, so the cloud value, local value and conflict flag are read from Java
 * fresh on every call.
 */
using UnityEngine;

public class AGSSyncableDeveloperString : AGSSyncable
{
	public AGSSyncableDeveloperString(AmazonJavaWrapper javaObject) : base(javaObject)
	{
	}

	public AGSSyncableDeveloperString(AndroidJavaObject javaObject) : base(javaObject)
	{
	}

	public string getCloudValue()
	{
		return javaObject.Call<string>("getCloudValue", new object[0]);
	}

	public string getValue()
	{
		return javaObject.Call<string>("getValue", new object[0]);
	}

	public bool inConflict()
	{
		return javaObject.Call<bool>("inConflict", new object[0]);
	}

	public bool isSet()
	{
		return javaObject.Call<bool>("isSet", new object[0]);
	}

	public void markAsResolved()
	{
		javaObject.Call("markAsResolved", new object[0]);
	}

	/// <summary>
	/// The string is passed as the only argument to Java setValue, and nothing is checked on the C#
	/// side.
	/// </summary>
	public void setValue(string val)
	{
		javaObject.Call("setValue", new object[] { val });
	}
}
