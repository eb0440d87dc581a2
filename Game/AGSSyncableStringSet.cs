/*
 * Wraps a Java syncable set of strings. Add and Contains pass the string straight to Java, and
 * GetValues walks the Java collection with its iterator to build a C# HashSet of element wrappers
 * inside a JNI local frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AGSSyncableStringSet : AGSSyncable
{
	public AGSSyncableStringSet(AmazonJavaWrapper javaObject) : base(javaObject)
	{
	}

	public AGSSyncableStringSet(AndroidJavaObject javaObject) : base(javaObject)
	{
	}

	public void Add(string val)
	{
		javaObject.Call("add", new object[] { val });
	}

	public void Add(string val, Dictionary<string, string> metadata)
	{
		javaObject.Call("add", new object[] { val, DictionaryToAndroidHashMap(metadata) });
	}

	public AGSSyncableStringElement Get(string val)
	{
		// Unlike the other members, Get does not call javaObject directly; it goes through the
		// inherited GetAGSSyncable with SyncableMethod.getStringSet and the given string.
		return this.GetAGSSyncable<AGSSyncableStringElement>(AGSSyncable.SyncableMethod.getStringSet, val);
	}

	public bool Contains(string val)
	{
		return javaObject.Call<bool>("contains", new object[] { val });
	}

	public bool IsSet()
	{
		return javaObject.Call<bool>("isSet", new object[0]);
	}

	public HashSet<AGSSyncableStringElement> GetValues()
	{
		// Unlike the list wrappers, a missing Java collection or iterator yields an empty HashSet,
		// never null; every exit pops the frame pushed here.
		AndroidJNI.PushLocalFrame(10);
		HashSet<AGSSyncableStringElement> values = new HashSet<AGSSyncableStringElement>();
		AndroidJavaObject javaValues = javaObject.Call<AndroidJavaObject>("getValues", new object[0]);
		if (javaValues == null)
		{
			AndroidJNI.PopLocalFrame(IntPtr.Zero);
			return values;
		}
		AndroidJavaObject iterator = javaValues.Call<AndroidJavaObject>("iterator", new object[0]);
		if (iterator == null)
		{
			AndroidJNI.PopLocalFrame(IntPtr.Zero);
			return values;
		}
		while (iterator.Call<bool>("hasNext", new object[0]))
		{
			AndroidJavaObject element = iterator.Call<AndroidJavaObject>("next", new object[0]);
			// Null entries from the Java iterator are skipped, so the result can be smaller than
			// the Java set.
			if (element != null)
			{
				values.Add(new AGSSyncableStringElement(element));
			}
		}
		AndroidJNI.PopLocalFrame(IntPtr.Zero);
		return values;
	}
}
