using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Plays the player's part: taps, swipes, keys and typing, fed to the engine's input, and a
	/// reading of what is on screen.
	/// </summary>
	public static class Driver
	{
		/// <summary>Starts the program as the device would: the first scene, then its frames.</summary>
		public static void Start()
		{
			Engine.Reset();
			Engine.SceneBuilder = Scenes.Build;
			Application.LoadLevel(Scenes.First);
			Engine.Frame();
		}

		public static void Wait(float seconds)
		{
			Engine.Run(seconds);
		}

		public static void Tap(float x, float y)
		{
			Engine.SetMouse(x, y, true);
			Engine.Frame();
			Engine.SetMouse(x, y, false);
			Engine.Frame();
			// The finger is off the screen a moment before the next touch.
			Engine.Frame();
		}

		/// <summary>Taps an active object by name at its screen point; false when none is shown.</summary>
		public static bool Tap(string name)
		{
			Vector3 point;
			if(!ScreenPoint(name, out point))
			{
				return false;
			}
			Tap(point.x, point.y);
			return true;
		}

		public static void Swipe(float x1, float y1, float x2, float y2, float seconds)
		{
			Engine.SetMouse(x1, y1, true);
			Engine.Frame();
			int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
			for(int i = 1; i <= frames; i++)
			{
				float t = (float)i / frames;
				Engine.SetMouse(x1 + (x2 - x1) * t, y1 + (y2 - y1) * t, true);
				Engine.Frame();
			}
			Engine.SetMouse(x2, y2, false);
			Engine.Frame();
			Engine.Frame();
		}

		public static void Key(KeyCode key)
		{
			Engine.PressKey(key);
			Engine.Frame();
		}

		/// <summary>Types into the open on-screen keyboard and closes it; false when none is open.</summary>
		public static bool Type(string text)
		{
			if(Engine.Keyboard == null || !Engine.Keyboard.active)
			{
				return false;
			}
			Engine.Keyboard.text = text;
			Engine.Keyboard.done = true;
			Engine.Frame();
			return true;
		}

		public static GameObject Find(string name)
		{
			return GameObject.Find(name);
		}

		public static bool ScreenPoint(string name, out Vector3 point)
		{
			point = Vector3.zero;
			GameObject go = Find(name);
			if(go == null)
			{
				return false;
			}
			Camera cam = CameraFor(go);
			Vector3 pos = go.collider != null ? go.collider.bounds.center : go.transform.position;
			point = cam.WorldToScreenPoint(pos);
			return true;
		}

		static Camera CameraFor(GameObject go)
		{
			Camera found = null;
			foreach(Camera cam in UnityEngine.Object.FindObjectsOfType<Camera>())
			{
				if(cam.enabled && (cam.cullingMask & (1 << go.layer)) != 0 && (found == null || cam.depth > found.depth))
				{
					found = cam;
				}
			}
			return found;
		}

		/// <summary>The scene, each panel manager's current panel, and the texts on screen.</summary>
		public static string Show()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("scene: ").Append(Application.loadedLevelName).Append('\n');
			foreach(FrontEndPanelManager manager in UnityEngine.Object.FindObjectsOfType<FrontEndPanelManager>())
			{
				if(manager.GoingToPanel != null)
				{
					sb.Append("panel: ").Append(manager.GoingToPanel.name).Append('\n');
				}
			}
			foreach(TextMesh mesh in Texts())
			{
				sb.Append("  ").Append(mesh.name).Append(": ").Append(mesh.text.Replace("\n", " / ")).Append('\n');
			}
			return sb.ToString();
		}

		public static List<TextMesh> Texts()
		{
			List<TextMesh> list = new List<TextMesh>();
			foreach(TextMesh mesh in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			{
				if(mesh.gameObject.activeInHierarchy && !string.IsNullOrEmpty(mesh.text) && (mesh.renderer == null || mesh.renderer.enabled))
				{
					list.Add(mesh);
				}
			}
			return list;
		}

		/// <summary>The text shown by the object of that name, or null.</summary>
		public static string TextOf(string name)
		{
			foreach(TextMesh mesh in Texts())
			{
				if(mesh.name == name)
				{
					return mesh.text;
				}
			}
			return null;
		}

		/// <summary>Runs one host command line; returns what it prints.</summary>
		public static string Command(string line)
		{
			string[] words = line.Trim().Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if(words.Length == 0 || words[0].StartsWith("#"))
			{
				return string.Empty;
			}
			float[] v;
			switch(words[0])
			{
			case "wait":
				if(!Numbers(words, 1, out v))
				{
					return "usage: wait <seconds>\n";
				}
				Wait(v[0]);
				return string.Empty;
			case "frame":
				Engine.Frame();
				return string.Empty;
			case "tap":
				if(words.Length == 1)
				{
					return "usage: tap <object name> | tap <x> <y>\n";
				}
				if(words.Length == 3 && Numbers(words, 2, out v))
				{
					Tap(v[0], v[1]);
					return string.Empty;
				}
				string name = line.Trim().Substring(4).Trim();
				return Tap(name) ? string.Empty : "no object '" + name + "' on screen\n";
			case "swipe":
				if(!Numbers(words, 5, out v))
				{
					return "usage: swipe <x1> <y1> <x2> <y2> <seconds>\n";
				}
				Swipe(v[0], v[1], v[2], v[3], v[4]);
				return string.Empty;
			case "key":
				if(words.Length < 2 || !Enum.TryParse(words[1], true, out KeyCode key))
				{
					return "usage: key <KeyCode>\n";
				}
				Key(key);
				return string.Empty;
			case "type":
				return Type(line.Trim().Substring(4).Trim()) ? string.Empty : "no keyboard open\n";
			case "show":
				return Show();
			case "ball":
				return Scenes.Aim();
			default:
				return "unknown command '" + words[0] + "'\n";
			}
		}

		/// <summary>The count numbers after the command; false when one is missing or unreadable.</summary>
		static bool Numbers(string[] words, int count, out float[] values)
		{
			values = new float[count];
			for(int i = 0; i < count; i++)
			{
				if(i + 1 >= words.Length || !float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
				{
					return false;
				}
			}
			return true;
		}
	}
}
