using UnityEngine;

public static class StringExtensions
{
    public static string UnescapeXML (this string s ) {
		// Null or empty input is returned as is.
		if (string.IsNullOrEmpty(s)) return s;
		
		string s2 = s;

		s2 = s2.Replace ("&apos;", "'");
		s2 = s2.Replace ("&quot;", "\"");
		s2 = s2.Replace ("&gt;", ">");
		s2 = s2.Replace ("&lt;", "<");
		// &amp; is decoded last so that "&amp;lt;" becomes "&lt;" rather than "<"; moving this
		// line earlier would decode such text twice.
		s2 = s2.Replace ("&amp;", "&");

		return s2;

	}
}
