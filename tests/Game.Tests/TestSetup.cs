using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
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
