// Stand-in for the Amazon GameCircle Whispersync base wrappers (AmazonJavaWrapper, AGSSyncable,
// AGSSyncableElement) that the AGSSyncable* classes build on.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds a Java object for the syncable wrappers.
/// </summary>
public class AmazonJavaWrapper
{
	private AndroidJavaObject m_javaObject;

	public AmazonJavaWrapper(AndroidJavaObject javaObject)
	{
		m_javaObject = javaObject;
	}

	public AndroidJavaObject getJavaObject()
	{
		return m_javaObject;
	}
}

/// <summary>
/// Base of the syncable wrappers: calls go by name to the Java object.
/// </summary>
public class AGSSyncable
{
	/// <summary>Java methods that return another syncable, by name.</summary>
	public enum SyncableMethod
	{
		getStringSet
	}

	protected AndroidJavaObject javaObject;

	public AGSSyncable(AmazonJavaWrapper javaObject) : this(javaObject.getJavaObject())
	{
	}

	public AGSSyncable(AndroidJavaObject javaObject)
	{
		this.javaObject = javaObject;
	}

	/// <summary>
	/// A copy of the metadata as the Java map handed to the Java methods.
	/// </summary>
	protected AndroidJavaObject DictionaryToAndroidHashMap(Dictionary<string, string> dictionary)
	{
		return AndroidJavaObject.Wrap(new Dictionary<string, string>(dictionary));
	}

	/// <summary>
	/// Calls the Java method named by method with name and wraps what it returns as T (null for
	/// null).
	/// </summary>
	protected T GetAGSSyncable<T>(SyncableMethod method, string name) where T : AGSSyncable
	{
		AndroidJavaObject result = javaObject.Call<AndroidJavaObject>(method.ToString(), name);
		if (result == null)
		{
			return null;
		}
		return (T)Activator.CreateInstance(typeof(T), result);
	}
}

/// <summary>
/// Base of the single-value syncables (numbers, strings).
/// </summary>
public class AGSSyncableElement : AGSSyncable
{
	public AGSSyncableElement(AmazonJavaWrapper javaObject) : base(javaObject)
	{
	}

	public AGSSyncableElement(AndroidJavaObject javaObject) : base(javaObject)
	{
	}
}
