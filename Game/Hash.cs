using UnityEngine;
using System.Collections.Generic;

public class Hash
{
	/// <summary>
	/// Hashes without a parent start from zero.
	/// </summary>
	private static Hash NullHash = null;

    public int m_uHash;

	private static Dictionary<string, Hash> m_Map = new Dictionary<string, Hash>();

	/// <summary>
	/// Results are cached by exact name, so differently cased names hash alike but are stored
	/// apart.
	/// </summary>
	public static Hash MakeHash(string name)
    {
        return MakeHash(name, NullHash);
    }
	
	public static Hash MakeHash(string name, Hash parentHash)
    {
		//first check to see if it's already in the map, under its parent's hash
		string key = (parentHash == null ? 0 : parentHash.m_uHash) + ":" + name;
		if (m_Map.ContainsKey(key)) 
		{
			return m_Map[key];
		}
		
		Hash newHash = new Hash(parentHash);
		
		//otherwise go ahead and hash it!
        char[] str = name.ToCharArray();
        int i;
        for (i = 0; i < str.Length; i++)
		{
			int v = str[i];

            //make it upper case
			if (v >= 97 && v <= 122)
			{
				v -= 32;	
			}

            // This is a rotate-left by 5 with XOR. The >> is arithmetic on int, so for negative
            // values the high bits are filled with ones.
            newHash.m_uHash = ((newHash.m_uHash << 5) ^ (newHash.m_uHash >> 27)) ^ v;
        }
		
		//add it to the hash
		m_Map[key] = newHash;
		return newHash;
    }
	
	public Hash(Hash parent) {
		if (parent != null)
		{
			m_uHash = parent.m_uHash;
		}
	}
}
