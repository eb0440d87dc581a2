// Stand-in for Unity 4's UnityEngine.Graphics, Gizmos and GUI: nothing is drawn; immediate-mode GUI is never clicked.
namespace UnityEngine
{
	public class Graphics
	{
		public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
		{
		}
	}

	public class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}
	}

	public class GUI
	{
		// No pointer reaches OnGUI here, so a button is never pressed.
		public static bool Button(Rect position, string text)
		{
			return false;
		}
	}
}
