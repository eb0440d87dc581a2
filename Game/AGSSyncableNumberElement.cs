/*
 * Read-only view of a Java syncable number. Each As method asks Java for the value in the
 * requested type, so any conversion between types happens on the Java side.
 */
using UnityEngine;

public class AGSSyncableNumberElement : AGSSyncableElement
{
	public AGSSyncableNumberElement(AmazonJavaWrapper javaObject) : base(javaObject)
	{
	}

	public AGSSyncableNumberElement(AndroidJavaObject javaObject) : base(javaObject)
	{
	}

	public long AsLong()
	{
		return javaObject.Call<long>("asLong", new object[0]);
	}

	public double AsDouble()
	{
		return javaObject.Call<double>("asDouble", new object[0]);
	}

	public int AsInt()
	{
		return javaObject.Call<int>("asInt", new object[0]);
	}

	public string AsString()
	{
		return javaObject.Call<string>("asString", new object[0]);
	}
}
