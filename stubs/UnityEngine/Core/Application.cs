// Stand-in for UnityEngine.Application (an Android build): level loads, URLs and quit are recorded.
namespace UnityEngine
{
	public sealed class Application
	{
		internal static string s_loadedLevelName = "";

		public static string loadedLevelName
		{
			get { return s_loadedLevelName; }
		}

		// Deferred to the end of the frame; Engine.SceneBuilder builds the scene.
		public static void LoadLevel(string name)
		{
			Engine.RequestLevel(name);
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.Android; }
		}

		public static NetworkReachability internetReachability
		{
			get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Engine.QuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
			Engine.LastUrl = url;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}
}
