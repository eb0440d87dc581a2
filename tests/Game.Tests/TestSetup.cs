using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Host;
using UnityEngine;
using Xunit;

// The engine is one world per process, as on the device: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// Each test starts as a fresh start of the program would: a fresh engine, the game's static
	/// state as it was at load, and an empty prefs file of its own.
	/// </summary>
	public abstract class GameTest : IDisposable
	{
		static List<KeyValuePair<FieldInfo, object>> s_statics;
		readonly string m_prefs;

		protected GameTest()
		{
			m_prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
			Engine.PrefsPath = m_prefs;
			Engine.Reset();
			ResetStatics();
			AndroidStandIns.GoogleBilling.TestReset();
			TapjoyPlugin.TestReset();
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			File.Delete(m_prefs);
		}

		/// <summary>
		/// The server stand-in on the port the settings asset names; another test run on this
		/// machine may hold that port a moment.
		/// </summary>
		protected static Server.StubServer StartServer(string key = "local-dev-key")
		{
			for(int tries = 0; ; tries++)
			{
				try
				{
					return Server.StubServer.Start(5080, key);
				}
				catch(System.Net.HttpListenerException) when(tries < 240)
				{
					System.Threading.Thread.Sleep(250);
				}
			}
		}

		/// <summary>GET (no form) or POST (name, value, ...) to the server stand-in with the settings' key.</summary>
		protected static string Send(string path, params string[] form)
		{
			using(HttpClient client = new HttpClient())
			{
				client.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", "local-dev-key");
				string url = "http://127.0.0.1:5080/" + path;
				if(form.Length == 0)
				{
					return client.GetStringAsync(url).Result;
				}
				Dictionary<string, string> fields = new Dictionary<string, string>();
				for(int i = 0; i < form.Length; i += 2)
				{
					fields[form[i]] = form[i + 1];
				}
				return client.PostAsync(url, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
			}
		}

		/// <summary>Another player with a name and a score on the board.</summary>
		protected static void Player(string id, string name, string board, int score)
		{
			Send("api/profiles", "id", id, "name", name);
			Send("tables/score", "userid", id, "leaderboardid", board, "value", score.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>Runs frames until the condition holds (server answers come in real time), at most 10 s.</summary>
		protected static void Until(Func<bool> condition)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while(!condition())
			{
				Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
				Thread.Sleep(5);
				Engine.Frame();
			}
		}

		/// <summary>Runs action and returns what it logged.</summary>
		protected static string Logged(Action action)
		{
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(console);
			}
			return log.ToString();
		}

		/// <summary>Swipes up from the waiting ball: the length its throw wants times scale, plus extra
		/// pixels (as the host's "ball" command shows); false when no ball waits.</summary>
		protected static bool Throw(float scale, float extra = 0)
		{
			string[] aim = Scenes.Aim().Split(' ');
			if(aim[0] != "ball:")
			{
				return false;
			}
			float x = float.Parse(aim[1], CultureInfo.InvariantCulture);
			float y = float.Parse(aim[2], CultureInfo.InvariantCulture);
			float length = float.Parse(aim[4], CultureInfo.InvariantCulture);
			Driver.Swipe(x, y, x, y + length * scale + extra, 0.1f);
			return true;
		}

		/// <summary>Puts back every static field of the game and its plugins to its value at load.</summary>
		protected static void ResetStatics()
		{
			if(s_statics == null)
			{
				s_statics = new List<KeyValuePair<FieldInfo, object>>();
				foreach(Assembly assembly in new Assembly[] { typeof(Settings).Assembly, typeof(iTween).Assembly })
				{
					foreach(Type type in assembly.GetTypes())
					{
						if(type.IsGenericTypeDefinition)
						{
							continue;
						}
						RuntimeHelpers.RunClassConstructor(type.TypeHandle);
						foreach(FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						{
							if(!field.IsLiteral && !field.IsInitOnly)
							{
								s_statics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
							}
						}
					}
				}
			}
			foreach(KeyValuePair<FieldInfo, object> saved in s_statics)
			{
				saved.Key.SetValue(null, saved.Value);
			}
		}
	}
}
