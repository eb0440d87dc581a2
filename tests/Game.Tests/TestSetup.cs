using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine is one world per process, as on the device: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts from a fresh engine and an empty prefs file of its own.</summary>
	public abstract class GameTest : IDisposable
	{
		readonly string m_prefs;

		protected GameTest()
		{
			m_prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
			Engine.PrefsPath = m_prefs;
			Engine.Reset();
		}

		public virtual void Dispose()
		{
			Engine.Reset();
			File.Delete(m_prefs);
		}
	}
}
