/*
 * Stores localized text rows as a ScriptableObject, each an id with one string per language, and
 * looks text up by id or by row index; the id lookup reuses the index lookup, which reads only the
 * English column.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizedTextAsset : ScriptableObject
{
	public enum Language
	{
		English,
		French,
		Italian,
		German,
		Spanish
	}
		
	//data
	[SerializeField]
	string m_csvFile;
	[SerializeField]
	List<LocalizedText> m_text;

	
	
	
	#region Custom Editor
	
	public string CSV
	{
		get
		{
			return m_csvFile;
		}
		set
		{
			m_csvFile = value;
		}
	}
	
	public List<LocalizedText> Text
	{
		get
		{
			return m_text;
		}
		set
		{
			m_text = value;
		}
	}

	#endregion	

	public string Translate(string id)
	{
		for(int i =0; i<m_text.Count; i++)
		{
			if(m_text[i].m_id == id)
			{
				return Translate(i);
			}
		}
		// An id that matches no row is returned unchanged.
		return id;
	}
	
	//query
	public string Translate(int index)
	{
		int lang = (int)Language.English;
		
		LocalizedText translation = null;
		
		if(m_text != null && m_text.Count > 0)
		{
			// Out-of-range indices are clamped, so -3 reads row 0 and 10 with five rows reads row
			// 4.
			index =  Mathf.Clamp(index, 0, m_text.Count-1);
			translation = m_text[index];
			return translation.m_values[lang].Replace("\\n","\n");
		}
		// Only reached when m_text is null or empty.
		return "out-of-range";
	}
	
	
	[System.Serializable]
	public class LocalizedText
	{
		public string m_id;
		public string[] m_values;
	}
}	
