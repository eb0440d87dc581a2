// Stand-in for Unity 4's on-screen keyboards (TouchScreenKeyboard and the obsolete iPhoneKeyboard): the host types into Engine.Keyboard.
namespace UnityEngine
{
	/// <summary>
	/// Open makes the keyboard Engine.Keyboard; the host sets text, then done (which also closes it).
	/// </summary>
	public class TouchScreenKeyboard
	{
		private bool m_done;

		protected TouchScreenKeyboard(string text)
		{
			this.text = text;
			active = true;
		}

		public static TouchScreenKeyboard Open(string text)
		{
			Engine.Keyboard = new TouchScreenKeyboard(text);
			return Engine.Keyboard;
		}

		public string text { get; set; }

		public bool active { get; set; }

		public bool done
		{
			get { return m_done; }
			set
			{
				m_done = value;
				if (value)
				{
					active = false;
				}
			}
		}
	}

	public class iPhoneKeyboard : TouchScreenKeyboard
	{
		private iPhoneKeyboard(string text)
			: base(text)
		{
		}

		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection, bool multiline)
		{
			iPhoneKeyboard keyboard = new iPhoneKeyboard(text);
			Engine.Keyboard = keyboard;
			return keyboard;
		}
	}

	public enum iPhoneKeyboardType
	{
		Default = 0
	}
}
