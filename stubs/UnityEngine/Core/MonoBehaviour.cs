// Stand-in for UnityEngine.MonoBehaviour, Coroutine and the engine's wait hook for yielded objects.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Message state, kept by Engine.
		internal bool m_awoken;
		internal bool m_started;
		internal bool m_onEnableSent;
		internal bool m_pendingLoad;

		// Runs the routine to its first yield now; the frame loop resumes it after Update.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}

	// Returned by StartCoroutine; yielding it waits for that routine to end.
	public sealed class Coroutine : IEngineWait
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal bool m_done;

		internal Coroutine()
		{
		}

		bool IEngineWait.keepWaiting
		{
			get { return !m_done; }
		}
	}

	// A yielded object implementing this is waited on until keepWaiting is false (WWW implements it).
	public interface IEngineWait
	{
		bool keepWaiting { get; }
	}
}
