using UnityEngine;

public static class StringExtensions
{
    public static string UnescapeXML (this string s ) {
		// Null or empty input is returned as is.
		if (string.IsNullOrEmpty(s)) return s;
		
		s = s.Replace ("&apos;", "'");
		s = s.Replace ("&quot;", "\"");
		s = s.Replace ("&gt;", ">");
		s = s.Replace ("&lt;", "<");
		// &amp; is decoded last so that "&amp;lt;" becomes "&lt;" rather than "<"; moving this
		// line earlier would decode such text twice.
		s = s.Replace ("&amp;", "&");

		return s;

	}
}
