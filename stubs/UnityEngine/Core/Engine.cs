// Stand-in for the Unity player loop: object registry, Awake/OnEnable/Start/Update..., destroys, level loads.
// Host-side API (not Unity API): Reset, SceneBuilder, BeginLoad/EndLoad, MakePrefab, Frame, Run, input feed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static partial class Engine
	{
		// Length of one frame in unscaled seconds.
		public static float FrameTime = 1f / 30f;

		// Builds a scene by name (objects, components, inspector values); false = unknown scene.
		// Application.LoadLevel calls it between BeginLoad() and EndLoad(), so builders only create
		// objects and set fields; Awake/OnEnable come after the builder returns.
		public static Func<string, bool> SceneBuilder;

		// Set by Application.Quit / Application.OpenURL.
		public static bool QuitRequested;
		public static string LastUrl;

		// PlayerPrefs file (env GAME_PREFS overrides the default).
		public static string PrefsPath = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_PREFS")) ? "playerprefs.json" : Environment.GetEnvironmentVariable("GAME_PREFS");

		// Folder that Resources.Load reads.
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

		private static List<GameObject> s_objects = new List<GameObject>();
		private static List<MonoBehaviour> s_pendingLoad = new List<MonoBehaviour>();
		private static int s_loadDepth;
		private static List<Object> s_destroyQueue = new List<Object>();
		private static string s_pendingLevel;
		private static List<Coroutine> s_coroutines = new List<Coroutine>();

		// Other engine files reset their own state here.
		static partial void OnResetServices();

		// Destroys every object (scene, DontDestroyOnLoad, prefabs) and sets the clock, input,
		// random sequence and level back to their start.
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.m_destroyed && !go.m_isPrefab && go.m_transform.m_parent == null)
				{
					DestroyTree(go);
				}
			}
			foreach (GameObject go in s_objects)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components)
				{
					c.m_destroyed = true;
				}
			}
			s_objects.Clear();
			s_pendingLoad.Clear();
			s_loadDepth = 0;
			s_destroyQueue.Clear();
			s_pendingLevel = null;
			s_coroutines.Clear();
			Time.Reset();
			Input.Reset();
			Random.seed = 0;
			Application.s_loadedLevelName = "";
			QuitRequested = false;
			LastUrl = null;
			PlayerPrefs.Unload();
			Resources.Unload();
			OnResetServices();
		}

		// While loading, new scripts get no Awake/OnEnable until EndLoad.
		public static void BeginLoad()
		{
			s_loadDepth++;
		}

		// Awake then OnEnable for each script created during the load (creation order) whose object
		// is active; inactive ones wake on their first activation.
		public static void EndLoad()
		{
			if (s_loadDepth > 0)
			{
				s_loadDepth--;
			}
			if (s_loadDepth > 0)
			{
				return;
			}
			List<MonoBehaviour> pending = Ordered(s_pendingLoad);
			s_pendingLoad.Clear();
			foreach (MonoBehaviour mb in pending)
			{
				mb.m_pendingLoad = false;
			}
			foreach (MonoBehaviour mb in pending)
			{
				if (mb.m_destroyed || mb.m_gameObject.m_isPrefab || mb.m_awoken || !mb.m_gameObject.activeInHierarchy)
				{
					continue;
				}
				Awake(mb);
				if (mb.m_enabled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
				{
					Enable(mb);
				}
			}
		}

		// Marks a tree as an asset: no messages, not found, not updated; Instantiate makes live copies.
		public static void MakePrefab(GameObject go)
		{
			foreach (Transform t in TreeOf(go))
			{
				t.m_gameObject.m_isPrefab = true;
			}
		}

		// One frame of FrameTime: Start, FixedUpdate steps, Update, engine components, coroutines,
		// LateUpdate, OnGUI, then deferred destroys and a pending level load.
		public static void Frame()
		{
			Input.BeginFrame();
			Time.BeginFrame(FrameTime);
			RunStarts();
			while (Time.NextFixedStep())
			{
				foreach (MonoBehaviour mb in ActiveBehaviours())
				{
					if (Runs(mb))
					{
						ScriptMessages.Call(mb, "FixedUpdate");
					}
				}
				foreach (Component c in ActiveEngineComponents())
				{
					c.EngineFixedUpdate();
				}
			}
			Time.EndFixedSteps();
			RunPhase("Update");
			foreach (Component c in ActiveEngineComponents())
			{
				c.EngineUpdate();
			}
			StepCoroutines();
			RunPhase("LateUpdate");
			RunPhase("OnGUI");
			ProcessDestroys();
			if (s_pendingLevel != null)
			{
				LoadPendingLevel();
			}
		}

		// Frames until that much unscaled time has passed.
		public static void Run(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / FrameTime - 0.0001);
			for (int i = 0; i < frames; i++)
			{
				Frame();
			}
		}

		// Screen pixels, origin bottom-left; button edges come from `held` changing between frames.
		public static void SetMouse(float x, float y, bool held)
		{
			Input.s_mousePosition = new Vector3(x, y, 0f);
			Input.s_mouseHeld = held;
		}

		// GetKeyDown(key)/GetKey(key) true for the next frame only.
		public static void PressKey(KeyCode key)
		{
			Input.s_keysQueued.Add(key);
		}

		// ---- registry ----

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		// Live scene objects (not prefabs, not destroyed), creation order.
		internal static IEnumerable<GameObject> LiveObjects()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.m_destroyed && !go.m_isPrefab)
				{
					yield return go;
				}
			}
		}

		// The object and its descendants, depth first (parent before children).
		internal static List<Transform> TreeOf(GameObject go)
		{
			List<Transform> list = new List<Transform>();
			AddTree(go.m_transform, list);
			return list;
		}

		private static void AddTree(Transform t, List<Transform> list)
		{
			list.Add(t);
			foreach (Transform child in t.m_children)
			{
				AddTree(child, list);
			}
		}

		// Active scene objects or components of that type, as an array of that type.
		internal static Object[] FindLive(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					found.Add(go);
				}
				foreach (Component c in go.m_components)
				{
					if (!c.m_destroyed && type.IsInstanceOfType(c))
					{
						found.Add(c);
					}
				}
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = found[i];
			}
			return result;
		}

		// ---- messages ----

		private static void Awake(MonoBehaviour mb)
		{
			mb.m_awoken = true;
			ScriptMessages.Call(mb, "Awake");
		}

		private static void Enable(MonoBehaviour mb)
		{
			mb.m_onEnableSent = true;
			ScriptMessages.Call(mb, "OnEnable");
		}

		private static void Disable(MonoBehaviour mb)
		{
			mb.m_onEnableSent = false;
			ScriptMessages.Call(mb, "OnDisable");
		}

		internal static void OnComponentAdded(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || c.m_gameObject.m_isPrefab)
			{
				return;
			}
			if (s_loadDepth > 0)
			{
				mb.m_pendingLoad = true;
				s_pendingLoad.Add(mb);
				return;
			}
			if (c.m_gameObject.activeInHierarchy)
			{
				Awake(mb);
				if (mb.m_enabled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
				{
					Enable(mb);
				}
			}
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null || mb.m_destroyed || mb.m_pendingLoad || !mb.m_awoken || mb.m_gameObject.m_isPrefab || !mb.m_gameObject.activeInHierarchy)
			{
				return;
			}
			if (mb.m_enabled && !mb.m_onEnableSent)
			{
				Enable(mb);
			}
			else if (!mb.m_enabled && mb.m_onEnableSent)
			{
				Disable(mb);
			}
		}

		// Activation wakes (first time) and enables the scripts below; deactivation disables them
		// and stops their coroutines.
		internal static void OnHierarchyActiveChanged(GameObject go, bool wasActive)
		{
			if (go.m_isPrefab || go.m_destroyed)
			{
				return;
			}
			bool active = go.activeInHierarchy;
			if (active == wasActive)
			{
				return;
			}
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			CollectActiveScripts(go.m_transform, scripts);
			scripts = Ordered(scripts);
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.m_destroyed || mb.m_pendingLoad)
				{
					continue;
				}
				if (active)
				{
					if (!mb.m_gameObject.activeInHierarchy)
					{
						continue;
					}
					if (!mb.m_awoken)
					{
						Awake(mb);
					}
					if (mb.m_enabled && !mb.m_onEnableSent && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
					{
						Enable(mb);
					}
				}
				else
				{
					if (mb.m_onEnableSent)
					{
						Disable(mb);
					}
					StopCoroutines(mb);
				}
			}
		}

		private static void CollectActiveScripts(Transform t, List<MonoBehaviour> scripts)
		{
			foreach (Component c in t.m_gameObject.m_components)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					scripts.Add(mb);
				}
			}
			foreach (Transform child in t.m_children)
			{
				if (child.m_gameObject.m_activeSelf)
				{
					CollectActiveScripts(child, scripts);
				}
			}
		}

		// ---- frame phases ----

		private static List<MonoBehaviour> ActiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.m_components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null)
					{
						list.Add(mb);
					}
				}
			}
			return Ordered(list);
		}

		private static List<Component> ActiveEngineComponents()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in LiveObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				foreach (Component c in go.m_components)
				{
					Behaviour b = c as Behaviour;
					if (!(c is MonoBehaviour) && !(c is Transform) && !c.m_destroyed && (b == null || b.m_enabled))
					{
						list.Add(c);
					}
				}
			}
			return list;
		}

		private static bool Runs(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_enabled && mb.m_started && mb.m_gameObject.activeInHierarchy;
		}

		private static void RunStarts()
		{
			foreach (MonoBehaviour mb in ActiveBehaviours())
			{
				if (!mb.m_started && mb.m_awoken && mb.m_enabled && !mb.m_destroyed && mb.m_gameObject.activeInHierarchy)
				{
					mb.m_started = true;
					ScriptMessages.Call(mb, "Start");
				}
			}
		}

		private static void RunPhase(string message)
		{
			foreach (MonoBehaviour mb in ActiveBehaviours())
			{
				if (Runs(mb))
				{
					ScriptMessages.Call(mb, message);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine();
			co.m_owner = owner;
			co.m_routine = routine;
			Advance(co);
			if (!co.m_done)
			{
				s_coroutines.Add(co);
			}
			return co;
		}

		private static void Advance(Coroutine co)
		{
			try
			{
				if (!co.m_routine.MoveNext())
				{
					co.m_done = true;
				}
			}
			catch (Exception e)
			{
				co.m_done = true;
				Debug.LogException(e);
			}
		}

		// `yield return null` (or any other value) resumes next frame; an IEngineWait is waited on.
		private static void StepCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToArray())
			{
				if (co.m_done)
				{
					continue;
				}
				if (co.m_owner.m_destroyed || !co.m_owner.m_gameObject.activeInHierarchy)
				{
					co.m_done = true;
					continue;
				}
				IEngineWait wait = co.m_routine.Current as IEngineWait;
				if (wait != null && wait.keepWaiting)
				{
					continue;
				}
				Advance(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		private static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_coroutines)
			{
				if (co.m_owner == (object)owner)
				{
					co.m_done = true;
				}
			}
		}

		// ---- destroy and level loads ----

		internal static void ScheduleDestroy(Object obj)
		{
			if (Object.IsNull(obj) || s_destroyQueue.Contains(obj))
			{
				return;
			}
			s_destroyQueue.Add(obj);
		}

		private static void ProcessDestroys()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object[] batch = s_destroyQueue.ToArray();
				s_destroyQueue.Clear();
				foreach (Object obj in batch)
				{
					DestroyNow(obj);
				}
			}
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				DestroyTree(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					if (mb.m_onEnableSent)
					{
						Disable(mb);
					}
					if (mb.m_awoken)
					{
						ScriptMessages.Call(mb, "OnDestroy");
					}
					StopCoroutines(mb);
				}
				c.m_destroyed = true;
				c.m_gameObject.m_components.Remove(c);
				return;
			}
			obj.m_destroyed = true;
		}

		// OnDisable for every enabled script of the tree, then OnDestroy for every woken one.
		private static void DestroyTree(GameObject go)
		{
			List<Transform> tree = TreeOf(go);
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (Transform t in tree)
			{
				foreach (Component c in t.m_gameObject.m_components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.m_destroyed)
					{
						scripts.Add(mb);
					}
				}
			}
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.m_onEnableSent)
				{
					Disable(mb);
				}
			}
			foreach (MonoBehaviour mb in scripts)
			{
				if (mb.m_awoken)
				{
					ScriptMessages.Call(mb, "OnDestroy");
				}
				StopCoroutines(mb);
			}
			go.m_transform.SetParentRaw(null);
			foreach (Transform t in tree)
			{
				t.m_gameObject.m_destroyed = true;
				foreach (Component c in t.m_gameObject.m_components)
				{
					c.m_destroyed = true;
				}
			}
			s_objects.RemoveAll(o => o.m_destroyed);
		}

		internal static void RequestLevel(string name)
		{
			s_pendingLevel = name;
		}

		// Destroys the scene roots not kept by DontDestroyOnLoad, then builds the new scene.
		private static void LoadPendingLevel()
		{
			string level = s_pendingLevel;
			s_pendingLevel = null;
			foreach (GameObject go in LiveObjects())
			{
				if (!go.m_destroyed && go.m_transform.m_parent == null && !go.m_dontDestroyOnLoad)
				{
					DestroyTree(go);
				}
			}
			ProcessDestroys();
			string previous = Application.s_loadedLevelName;
			Application.s_loadedLevelName = level;
			bool known = false;
			BeginLoad();
			try
			{
				known = SceneBuilder != null && SceneBuilder(level);
			}
			finally
			{
				EndLoad();
			}
			// What the new scene destroyed in Awake (a duplicate singleton) goes before any Start
			// or Update, as in Unity.
			ProcessDestroys();
			if (!known)
			{
				Application.s_loadedLevelName = previous;
				Debug.LogError("Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			}
		}
	}
}
