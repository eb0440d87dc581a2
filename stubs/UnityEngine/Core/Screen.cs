// Stand-in for UnityEngine.Screen: a 480x800 portrait screen of unknown dpi.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width
		{
			get { return 480; }
		}

		public static int height
		{
			get { return 800; }
		}

		public static float dpi
		{
			get { return 0f; }
		}
	}
}
