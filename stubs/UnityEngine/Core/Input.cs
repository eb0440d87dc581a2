// Stand-in for UnityEngine.Input, fed by the host through Engine.SetMouse / Engine.PressKey.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public sealed class Input
	{
		internal static Vector3 s_mousePosition;
		internal static bool s_mouseHeld;
		private static bool s_mouseHeldLastFrame;
		private static bool s_mouseDown;
		private static bool s_mouseUp;
		internal static HashSet<KeyCode> s_keysQueued = new HashSet<KeyCode>();
		private static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		private static string s_inputString = "";

		public static Vector3 mousePosition
		{
			get { return s_mousePosition; }
		}

		// Only the primary button (0) is fed.
		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_mouseHeld;
		}

		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && s_mouseDown;
		}

		public static bool GetMouseButtonUp(int button)
		{
			return button == 0 && s_mouseUp;
		}

		public static bool GetKey(KeyCode key)
		{
			// A press shows for one frame only, so GetKey acts like GetKeyDown; in Unity it stays
			// true while the key is held.
			return s_keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keys.Contains(key);
		}

		// Characters typed this frame: letters, digits, space, '\b' for Backspace, '\n' for Return.
		public static string inputString
		{
			get { return s_inputString; }
		}

		internal static void BeginFrame()
		{
			s_mouseDown = s_mouseHeld && !s_mouseHeldLastFrame;
			s_mouseUp = !s_mouseHeld && s_mouseHeldLastFrame;
			s_mouseHeldLastFrame = s_mouseHeld;
			s_keys = s_keysQueued;
			s_keysQueued = new HashSet<KeyCode>();
			StringBuilder typed = new StringBuilder();
			foreach (KeyCode k in s_keys)
			{
				if (k >= KeyCode.A && k <= KeyCode.Z)
				{
					// Always lowercase here, even with Shift held, unlike Unity.
					typed.Append((char)('a' + (k - KeyCode.A)));
				}
				else if (k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9)
				{
					typed.Append((char)('0' + (k - KeyCode.Alpha0)));
				}
				else if (k == KeyCode.Space)
				{
					typed.Append(' ');
				}
				else if (k == KeyCode.Backspace)
				{
					typed.Append('\b');
				}
				else if (k == KeyCode.Return)
				{
					typed.Append('\n');
				}
			}
			s_inputString = typed.ToString();
		}

		internal static void Reset()
		{
			s_mousePosition = Vector3.zero;
			s_mouseHeld = false;
			s_mouseHeldLastFrame = false;
			s_mouseDown = false;
			s_mouseUp = false;
			s_keysQueued = new HashSet<KeyCode>();
			s_keys = new HashSet<KeyCode>();
			s_inputString = "";
		}
	}

	// Unity's key codes (values as Unity's), the ones the code and the host use.
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		RightShift = 303,
		LeftShift = 304,
		Menu = 319,
		Mouse0 = 323
	}
}
