/*
 * Settable Java syncable string. Set passes the value, optionally with metadata through
 * DictionaryToAndroidHashMap, and reading comes from the inherited GetValue.
 */
using System.Collections.Generic;
using UnityEngine;

public class AGSSyncableString : AGSSyncableStringElement
{
	public AGSSyncableString(AmazonJavaWrapper javaObject) : base(javaObject)
	{
	}

	public AGSSyncableString(AndroidJavaObject javaObject) : base(javaObject)
	{
	}

	public void Set(string val)
	{
		javaObject.Call("set", new object[] { val });
	}

	public void Set(string val, Dictionary<string, string> metadata)
	{
		javaObject.Call("set", new object[] { val, DictionaryToAndroidHashMap(metadata) });
	}

	public bool IsSet()
	{
		return javaObject.Call<bool>("isSet", new object[0]);
	}
}
