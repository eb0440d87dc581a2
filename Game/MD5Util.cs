/*
 * Stores ints, floats, bools and strings in PlayerPrefs together with an MD5 hex digest of a fixed
 * prefix plus the value, kept under the id with "key" appended. Each getter recomputes the digest
 * of the value it reads and returns the default when it differs from the stored digest. A value
 * changed outside these setters therefore reads as the default.
 */
using System;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;
public class MD5Util
{
	private static MD5CryptoServiceProvider md5;
	private static string key_hash="09lp12ZX";
	static MD5Util()
	{
		md5= new MD5CryptoServiceProvider();
	}

	/// <summary>
	/// Returns the lowercase hex of the MD5 of the text's ASCII bytes, two characters per byte. The
	/// text comes back unchanged only when the provider is null.
	/// </summary>
	public static string encrypt(string text)
	{
		if(md5 != null)
		{
			byte[] texts= UTF8Encoding.ASCII.GetBytes(text);
			byte[]  md5Data= md5.ComputeHash(texts);
			StringBuilder hash= new StringBuilder();
			
			for(int i=0;i<md5Data.Length;i++)
			{
				hash.Append(md5Data[i].ToString("x2"));
			}
			return hash.ToString();
		}
		
		return text;
	}

	private static string getHash(int val)
	{
		return encrypt (key_hash + val.ToString ());
	}
	private static string getHash(string val)
	{
		return encrypt (key_hash + val);
	}
	private static string getHash(float val)
	{
		return encrypt (key_hash + val.GetHashCode().ToString());

	}
	public static void SetInt(string id, int val)
	{
		PlayerPrefs.SetString (id + "key", getHash (val));
		PlayerPrefs.SetInt (id, val);
	}

	public static int GetInt(string id, int default_val)
	{
		int val = PlayerPrefs.GetInt (id, default_val);
		string key = PlayerPrefs.GetString (id + "key", string.Empty);
		// A missing key reads as the empty string, which never equals a hex digest, so an id that
		// was never set yields default_val.
		if (!key.Equals (getHash (val)))
			val = default_val;
		return val;
	}

	public static void SetFloat(string id, float val)
	{
		PlayerPrefs.SetString (id + "key", getHash (val));
		PlayerPrefs.SetFloat (id, val);
	}

	public static float GetFloat(string id, float default_val)
	{
		float val = PlayerPrefs.GetFloat (id, default_val);
		string key = PlayerPrefs.GetString (id + "key", string.Empty);
		if (!key.Equals (getHash (val)))
			val = default_val;
		return val;
	}

	public static void SetBool(string id, bool val)
	{
		SetInt (id, val ? 1 : 0);
	}

	public static bool GetBool(string id, bool default_val)
	{
		// Bools are stored through the int path as 0 or 1, and any nonzero stored int reads as
		// true.
		int val = GetInt (id, default_val ? 1 : 0);
		return val == 0 ? false : true;
	}

	public static void SetString(string id, string val)
	{
		PlayerPrefs.SetString (id + "key", getHash (val));
		PlayerPrefs.SetString (id, val);
	}

	public static string GetString(string id, string default_val)
	{
		string val = PlayerPrefs.GetString (id, default_val);
		string key = PlayerPrefs.GetString (id + "key", string.Empty);
		if (!key.Equals (getHash (val)))
			val = default_val;
		return val;
	}
}
