/*
 * Wraps a settable Java syncable number; reading comes from AGSSyncableNumberElement. Each Set
 * overload passes the value boxed as its own C# type, so the overload picked at compile time
 * decides which Java set signature is called (int, long, double or String). The metadata forms add
 * the dictionary after DictionaryToAndroidHashMap.
 */
using System.Collections.Generic;
using UnityEngine;

public class AGSSyncableNumber : AGSSyncableNumberElement
{
	public AGSSyncableNumber(AmazonJavaWrapper javaObject) : base(javaObject)
	{
	}

	public AGSSyncableNumber(AndroidJavaObject javaObject) : base(javaObject)
	{
	}

	public void Set(long val)
	{
		javaObject.Call("set", new object[] { val });
	}

	public void Set(double val)
	{
		javaObject.Call("set", new object[] { val });
	}

	/// <summary>
	/// Set(5) binds here, so Java's set receives an int argument, not a long; cast to long to reach
	/// the long form.
	/// </summary>
	public void Set(int val)
	{
		javaObject.Call("set", new object[] { val });
	}

	public void Set(string val)
	{
		javaObject.Call("set", new object[] { val });
	}

	public void Set(long val, Dictionary<string, string> metadata)
	{
		javaObject.Call("set", new object[] { val, DictionaryToAndroidHashMap(metadata) });
	}

	public void Set(double val, Dictionary<string, string> metadata)
	{
		javaObject.Call("set", new object[] { val, DictionaryToAndroidHashMap(metadata) });
	}

	public void Set(int val, Dictionary<string, string> metadata)
	{
		javaObject.Call("set", new object[] { val, DictionaryToAndroidHashMap(metadata) });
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
