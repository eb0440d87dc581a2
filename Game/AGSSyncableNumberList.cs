/*
 * Wraps a Java syncable list of numbers. Typed Add overloads pass the value with its own type, and
 * GetValues copies the Java array into C# wrappers inside a JNI local frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AGSSyncableNumberList : AGSSyncableList
{
	public AGSSyncableNumberList(AmazonJavaWrapper javaObject) : base(javaObject)
	{
	}

	public AGSSyncableNumberList(AndroidJavaObject javaObject) : base(javaObject)
	{
	}

	public void Add(long val)
	{
		javaObject.Call("add", new object[] { val });
	}

	public void Add(double val)
	{
		javaObject.Call("add", new object[] { val });
	}

	public void Add(int val)
	{
		javaObject.Call("add", new object[] { val });
	}

	public void Add(long val, Dictionary<string, string> metadata)
	{
		javaObject.Call("add", new object[] { val, DictionaryToAndroidHashMap(metadata) });
	}

	public void Add(double val, Dictionary<string, string> metadata)
	{
		javaObject.Call("add", new object[] { val, DictionaryToAndroidHashMap(metadata) });
	}

	public void Add(int val, Dictionary<string, string> metadata)
	{
		javaObject.Call("add", new object[] { val, DictionaryToAndroidHashMap(metadata) });
	}

	public AGSSyncableNumberElement[] GetValues()
	{
		// The frame is popped on both return paths below, so every exit from this method must keep
		// its PopLocalFrame.
		AndroidJNI.PushLocalFrame(10);
		AndroidJavaObject[] javaValues = javaObject.Call<AndroidJavaObject[]>("getValues", new object[0]);
		// A missing or empty Java array gives null rather than an empty array, so callers must
		// check for null before indexing.
		if (javaValues == null || javaValues.Length == 0)
		{
			AndroidJNI.PopLocalFrame(IntPtr.Zero);
			return null;
		}
		AGSSyncableNumberElement[] values = new AGSSyncableNumberElement[javaValues.Length];
		for (int i = 0; i < javaValues.Length; i++)
		{
			// Each element is wrapped as the settable AGSSyncableNumber, though the array is typed
			// as the read-only base.
			values[i] = new AGSSyncableNumber(javaValues[i]);
		}
		AndroidJNI.PopLocalFrame(IntPtr.Zero);
		return values;
	}
}
