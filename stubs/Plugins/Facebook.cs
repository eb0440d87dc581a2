// Stand-in for the Facebook SDK (FB calls, FBResult, FacebookDelegate): nobody is logged in.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	private string m_text;
	private string m_error;

	public FBResult(string text, string error)
	{
		m_text = text;
		m_error = error;
	}

	public string Text { get { return m_text; } }
	public string Error { get { return m_error; } }
}

/// <summary>
/// The share and request dialogs answer at once through the callback. A feed post always goes
/// out; a request reaches the friends a test picked (TestRecipients) or is cancelled.
/// </summary>
public static class FB
{
	/// <summary>Stand-in only: the friends picked in the next request dialog (used once).</summary>
	public static string[] TestRecipients;

	private static int m_posts;
	private static int m_requests;
	private static JsonSerializerOptions m_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	// No call of the game logs in.
	public static bool IsLoggedIn { get { return false; } }

	public static void Feed(string link, string linkName, string linkCaption, string linkDescription, FacebookDelegate callback)
	{
		m_posts++;
		Debug.Log("[facebook] feed \"" + linkName + "\" " + link);
		string text = JsonSerializer.Serialize(new Dictionary<string, object> { { "id", "post_" + m_posts } }, m_json);
		if (callback != null)
		{
			callback(new FBResult(text, null));
		}
	}

	public static void AppRequest(string message, string title, FacebookDelegate callback)
	{
		string[] recipients = TestRecipients;
		TestRecipients = null;
		string text;
		if (recipients == null || recipients.Length == 0)
		{
			Debug.Log("[facebook] request \"" + title + "\" cancelled");
			text = JsonSerializer.Serialize(new Dictionary<string, object> { { "cancelled", true } }, m_json);
		}
		else
		{
			m_requests++;
			Debug.Log("[facebook] request \"" + title + "\" to " + string.Join(",", recipients));
			text = JsonSerializer.Serialize(new Dictionary<string, object> { { "request", m_requests.ToString() }, { "to", recipients } }, m_json);
		}
		if (callback != null)
		{
			callback(new FBResult(text, null));
		}
	}
}
