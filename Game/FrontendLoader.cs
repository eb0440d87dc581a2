using UnityEngine;

/// <summary>
/// Every way back to the menus goes through here, so the front-end scene name lives in one place.
/// </summary>
public static class FrontendLoader
{
	private const string c_frontendScene = "Frontend Scene";

	public static void Load()
	{
		Application.LoadLevel(c_frontendScene);
	}
}
