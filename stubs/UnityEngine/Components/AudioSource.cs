// Stand-in for Unity 4's UnityEngine.AudioSource and AudioClip: no sound; playing is logged.
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play()
		{
			Debug.Log("[audio] play " + ClipName(clip) + " on " + name);
		}

		public void Stop()
		{
			Debug.Log("[audio] stop " + ClipName(clip) + " on " + name);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
		{
			PlayClipAtPoint(clip, position, 1f);
		}

		/// <summary>
		/// Volume is ignored and no object is made here, unlike Unity, which spawns a temporary
		/// audio object at the position.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			Debug.Log("[audio] play " + ClipName(clip) + " at " + position);
		}

		static string ClipName(AudioClip clip)
		{
			return clip != null ? clip.name : "(no clip)";
		}
	}
}
