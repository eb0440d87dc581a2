/*
 * Wraps a Java syncable list. Each call goes to the Java method of the same lowercased name, and
 * subclasses add typed Add overloads and GetValues.
 */
using System.Collections.Generic;
using UnityEngine;

public class AGSSyncableList : AGSSyncable
{
	public AGSSyncableList(AmazonJavaWrapper javaObject) : base(javaObject)
	{
	}

	public AGSSyncableList(AndroidJavaObject javaObject) : base(javaObject)
	{
	}

	public void SetMaxSize(int size)
	{
		javaObject.Call("setMaxSize", new object[] { size });
	}

	public int GetMaxSize()
	{
		return javaObject.Call<int>("getMaxSize", new object[0]);
	}

	public bool IsSet()
	{
		return javaObject.Call<bool>("isSet", new object[0]);
	}

	/// <summary>
	/// The metadata goes through the inherited DictionaryToAndroidHashMap before the call, so Java
	/// gets its result and not the C# dictionary.
	/// </summary>
	public void Add(string val, Dictionary<string, string> metadata)
	{
		javaObject.Call("add", new object[] { val, DictionaryToAndroidHashMap(metadata) });
	}

	public void Add(string val)
	{
		javaObject.Call("add", new object[] { val });
	}
}
