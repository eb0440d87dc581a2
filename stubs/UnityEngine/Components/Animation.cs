// Stand-in for Unity 4's UnityEngine.Animation and its clips: no curves are sampled; a clip plays for its length and fires its events by SendMessage.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8
	}

	public sealed class AnimationEvent
	{
		public string functionName = "";
		public float time;
		public string stringParameter;
	}

	public sealed class AnimationClip : Object
	{
		List<AnimationEvent> m_events = new List<AnimationEvent>();

		// Seconds; in Unity it comes from the clip's curves, here whoever builds the clip sets it.
		public float length;
		public WrapMode wrapMode;

		public AnimationEvent[] events
		{
			get { return m_events.ToArray(); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			m_events.Add(evt);
		}
	}

	public sealed class AnimationState
	{
		internal AnimationState(string name, AnimationClip clip)
		{
			this.name = name;
			this.clip = clip;
		}

		public string name { get; private set; }
		public AnimationClip clip { get; private set; }
		public float time;
		public float speed = 1f;
		public bool enabled;
		public WrapMode wrapMode;

		public float length { get { return clip.length; } }
	}

	public sealed class Animation : Behaviour
	{
		// The default clip, which Play() plays and which starts by itself when playAutomatically is set.
		public AnimationClip clip;
		public bool playAutomatically = true;

		List<AnimationState> m_states = new List<AnimationState>();
		int m_statesOwner;
		bool m_started;

		// A copy made by Instantiate gets its own states (its fields arrive copied from the original).
		List<AnimationState> States
		{
			get
			{
				if (m_statesOwner != GetInstanceID())
				{
					List<AnimationState> own = new List<AnimationState>();
					foreach (AnimationState s in m_states)
					{
						own.Add(new AnimationState(s.name, s.clip) { speed = s.speed, wrapMode = s.wrapMode });
					}
					m_states = own;
					m_statesOwner = GetInstanceID();
				}
				return m_states;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States)
				{
					if (s.enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in States)
			{
				if (s.name == name)
				{
					return s;
				}
			}
			return null;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			RemoveClip(newName);
			States.Add(new AnimationState(newName, clip) { wrapMode = clip.wrapMode });
		}

		public void RemoveClip(string clipName)
		{
			States.RemoveAll(s => s.name == clipName);
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		public bool Play()
		{
			if (clip == null)
			{
				return false;
			}
			if (Find(clip.name) == null)
			{
				AddClip(clip, clip.name);
			}
			return Play(clip.name);
		}

		// Stops the others; a clip already playing carries on from where it is.
		public bool Play(string animation)
		{
			AnimationState state = Find(animation);
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in States)
			{
				if (s != state)
				{
					s.enabled = false;
					s.time = 0f;
				}
			}
			if (!state.enabled)
			{
				state.enabled = true;
				state.time = 0f;
			}
			return true;
		}

		// No blending here: the fade is instant.
		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		// Called by the frame loop once per frame while the component is enabled on an active object.
		internal override void EngineUpdate()
		{
			if (!m_started)
			{
				m_started = true;
				if (playAutomatically && clip != null && !isPlaying)
				{
					Play();
				}
			}
			foreach (AnimationState s in States.ToArray())
			{
				if (s.enabled)
				{
					Advance(s, Time.deltaTime * s.speed);
				}
			}
		}

		void Advance(AnimationState s, float step)
		{
			float length = s.length;
			float from = s.time;
			float to = from + step;
			if ((s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong) && length > 0f)
			{
				while (to >= length)
				{
					Fire(s, from, length, false);
					to -= length;
					from = 0f;
				}
				Fire(s, from, to, false);
				s.time = to;
				return;
			}
			if (to < length)
			{
				Fire(s, from, to, false);
				s.time = to;
				return;
			}
			if (from < length || length == 0f && from == 0f)
			{
				Fire(s, from, length, true);
			}
			if (s.wrapMode == WrapMode.ClampForever)
			{
				s.time = length;
			}
			else
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		// Sends the events timed in [from, to) (or [from, to] at the end of the clip).
		void Fire(AnimationState s, float from, float to, bool includeEnd)
		{
			foreach (AnimationEvent e in s.clip.events)
			{
				if (e.time >= from && (e.time < to || includeEnd && e.time <= to))
				{
					if (e.stringParameter == null)
					{
						gameObject.SendMessage(e.functionName);
					}
					else
					{
						gameObject.SendMessage(e.functionName, e.stringParameter);
					}
				}
			}
		}
	}
}
