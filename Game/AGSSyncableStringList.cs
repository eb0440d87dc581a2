/*
 * Wraps a Java syncable list of strings. GetValues copies the Java array into AGSSyncableString
 * wrappers between a JNI local frame push and pop, and returns null, not an empty array, when Java
 * gives none.
 */
using System;
using UnityEngine;

public class AGSSyncableStringList : AGSSyncableList
{
	public AGSSyncableStringList(AmazonJavaWrapper javaObject) : base(javaObject)
	{
	}

	public AGSSyncableStringList(AndroidJavaObject javaObject) : base(javaObject)
	{
	}

	public AGSSyncableString[] GetValues()
	{
		AndroidJNI.PushLocalFrame(10);
		AndroidJavaObject[] javaValues = javaObject.Call<AndroidJavaObject[]>("getValues", new object[0]);
		if (javaValues == null || javaValues.Length == 0)
		{
			AndroidJNI.PopLocalFrame(IntPtr.Zero);
			return null;
		}
		AGSSyncableString[] values = new AGSSyncableString[javaValues.Length];
		for (int i = 0; i < javaValues.Length; i++)
		{
			values[i] = new AGSSyncableString(javaValues[i]);
		}
		AndroidJNI.PopLocalFrame(IntPtr.Zero);
		return values;
	}
}
