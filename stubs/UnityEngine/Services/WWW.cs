// Stand-in for Unity 4's WWW and WWWForm: real HTTP through System.Net.Http on a background task.
using System;
using System.Collections;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Sends the request on a background task as soon as it is constructed, with a GET when
	/// postData is null and a POST otherwise. Send fills the bytes and error, then sets the
	/// volatile isDone flag last, so anything polling isDone sees the whole result. WWWForm builds
	/// the url-encoded body and the header table that its constructor passes on.
	/// </summary>
	public class WWW : IEngineWait
	{
		private static readonly HttpClient m_client = new HttpClient(new HttpClientHandler { UseProxy = false });

		private volatile bool m_isDone;
		private byte[] m_bytes = new byte[0];
		private string m_error;

		public WWW(string url, WWWForm form)
			: this(url, form.data, form.headers)
		{
		}

		public WWW(string url, byte[] postData)
			: this(url, postData, null)
		{
		}

		/// <summary>
		/// postData null = GET, else POST (form content type unless the headers give one).
		/// </summary>
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, MapHost(url));
			if (postData != null)
			{
				request.Content = new ByteArrayContent(postData);
				request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
			if (headers != null)
			{
				foreach (DictionaryEntry header in headers)
				{
					string name = header.Key.ToString();
					string value = header.Value == null ? "" : header.Value.ToString();
					if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
					{
						if (request.Content != null)
						{
							request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(value);
						}
					}
					else if (!request.Headers.TryAddWithoutValidation(name, value) && request.Content != null)
					{
						request.Content.Headers.TryAddWithoutValidation(name, value);
					}
				}
			}
			Task.Run(() => Send(request));
		}

		private async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await m_client.SendAsync(request))
				{
					m_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode)
					{
						m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
			finally
			{
				request.Dispose();
				m_isDone = true;
			}
		}

		/// <summary>
		/// Unlike Unity, which requests the URL as given, this sends a URL whose host is in
		/// Engine.HostMap to plain http at the mapped address, keeping the path and query.
		/// </summary>
		private static string MapHost(string url)
		{
			Uri uri;
			string address;
			if (Uri.TryCreate(url, UriKind.Absolute, out uri) && Engine.HostMap.TryGetValue(uri.Host, out address))
			{
				return "http://" + address + uri.PathAndQuery;
			}
			return url;
		}

		public bool isDone
		{
			get { return m_isDone; }
		}

		/// <summary>
		/// Null on success; "404 Not Found" style on an HTTP error status (text then holds the body); the failure otherwise.
		/// </summary>
		public string error
		{
			get { return m_isDone ? m_error : null; }
		}

		public byte[] bytes
		{
			get { return m_isDone ? m_bytes : new byte[0]; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(bytes); }
		}

		public bool keepWaiting
		{
			get { return !m_isDone; }
		}
	}

	public class WWWForm
	{
		private readonly StringBuilder m_fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (m_fields.Length > 0)
			{
				m_fields.Append('&');
			}
			m_fields.Append(System.Net.WebUtility.UrlEncode(fieldName)).Append('=').Append(System.Net.WebUtility.UrlEncode(value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}

		/// <summary>
		/// The fields url-encoded: "a=1&amp;b=x+y".
		/// </summary>
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(m_fields.ToString()); }
		}

		/// <summary>
		/// A new table on each read (Unity 4 returns Hashtable), holding the form's Content-Type.
		/// </summary>
		public Hashtable headers
		{
			get
			{
				Hashtable table = new Hashtable();
				table["Content-Type"] = "application/x-www-form-urlencoded";
				return table;
			}
		}
	}
}
