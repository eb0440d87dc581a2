// Stand-in for the game's servers on loopback: HTTP listener, application key check, routing by path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;

namespace Server
{
	public sealed class StubServer : IDisposable
	{
		public string Url;

		private HttpListener m_listener;
		private string m_key;
		private TextWriter m_log;
		private readonly Store m_store = new Store();

		public static StubServer Start(int port, string key)
		{
			return Start(port, key, null);
		}

		internal static StubServer Start(int port, string key, TextWriter log)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			StubServer server = new StubServer();
			server.m_key = key;
			server.m_log = log;
			server.Url = "http://127.0.0.1:" + port + "/";
			server.m_listener = new HttpListener();
			server.m_listener.Prefixes.Add(server.Url);
			server.m_listener.Start();
			Task.Run(server.Serve);
			return server;
		}

		public void Dispose()
		{
			m_listener.Close();
		}

		private async Task Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = await m_listener.GetContextAsync();
				}
				catch (Exception)
				{
					return;
				}
				_ = Task.Run(() => Handle(context));
			}
		}

		private void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			string body;
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			// Fields come from the query string (GET) and the url-encoded body (POST) alike.
			Dictionary<string, string> fields = ParseForm(request.Url.Query.TrimStart('?'));
			foreach (KeyValuePair<string, string> pair in ParseForm(body))
			{
				fields[pair.Key] = pair.Value;
			}
			string path = request.Url.AbsolutePath;
			Reply reply;
			try
			{
				reply = Route(request.HttpMethod, path, request.Headers["X-ZUMO-APPLICATION"], fields);
			}
			catch (Exception e) when (e is FormatException || e is OverflowException)
			{
				reply = Reply.Error(400, e.Message);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(reply.Body);
			context.Response.StatusCode = reply.Status;
			context.Response.ContentType = reply.ContentType;
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
			if (m_log != null)
			{
				m_log.WriteLine(request.HttpMethod + " " + path + " -> " + reply.Status);
			}
		}

		private Reply Route(string method, string path, string key, Dictionary<string, string> f)
		{
			// The hiscore host is fixed in the game and sends no application key.
			if (path.Equals("/HiScores.aspx", StringComparison.OrdinalIgnoreCase))
			{
				return m_store.HiScore(f);
			}
			if (key != m_key)
			{
				return Reply.Error(401, "Unauthorized: missing or wrong X-ZUMO-APPLICATION key");
			}
			bool post = method == "POST";
			switch (path)
			{
				case "/api/numscores":
					return m_store.NumScores(f);
				case "/api/scores":
					return m_store.Scores(f);
				case "/api/userscore":
					return m_store.UserScore(f);
				case "/tables/score":
					return post ? m_store.InsertScore(f) : Reply.Error(405, "POST only");
				case "/api/profiles":
					return post ? m_store.UpdateProfile(f) : m_store.GetProfile(f);
				case "/tables/profile":
					return post ? m_store.InsertProfile(f) : Reply.Error(405, "POST only");
				case "/api/games":
					return Store.Games(f);
				case "/login/facebook":
					return post ? Store.LoginFacebook(f) : Reply.Error(405, "POST only");
			}
			return Reply.Error(404, "No route for " + path);
		}

		private static Dictionary<string, string> ParseForm(string text)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (string part in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = part.IndexOf('=');
				string name = eq < 0 ? part : part.Substring(0, eq);
				string value = eq < 0 ? "" : part.Substring(eq + 1);
				fields[WebUtility.UrlDecode(name)] = WebUtility.UrlDecode(value);
			}
			return fields;
		}
	}

	internal sealed class Reply
	{
		public int Status;
		public string ContentType;
		public string Body;

		// Plain UTF-8 text, no \u escapes for quotes or accents.
		private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public static Reply Json(int status, object value)
		{
			return new Reply { Status = status, ContentType = "application/json", Body = JsonSerializer.Serialize(value, s_options) };
		}

		public static Reply Text(int status, string body)
		{
			return new Reply { Status = status, ContentType = "text/plain", Body = body };
		}

		public static Reply Error(int status, string message)
		{
			return Json(status, new Dictionary<string, object> { { "code", status }, { "error", message } });
		}
	}
}
