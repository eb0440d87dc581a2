/*
 * Pause overlay: Resume and Quit clear Globals.GamePaused and hide this object, and Quit also
 * charges lost balls and returns to the frontend; the hand button swaps handedness.
 */
using UnityEngine;

public class PauseMenuScript : MonoBehaviour
{
	public PlaneMesh m_handIcon;
	public Texture[] m_handTextures;
	
	void OnResume(FrontEndItem item)
	{
		Globals.GamePaused = false;
		gameObject.SetActive(false);
	}
	
	void OnQuit(FrontEndItem item)
	{
		BallManager.Instance.OwnedBalls.Value -= Settings.Statistics.LostBalls;
		BallManager.Instance.BallReplenishTime.Reset();

		Globals.GamePaused = false;
		gameObject.SetActive(false);
		Time.timeScale = 1.0f;
		FrontendLoader.Load();
	}

	void OnHand(FrontEndItem item)
	{
		Settings.SwapHands();
		UpdateHandsButton();
	}

	void Update()
	{
		// Polled every frame so the icon follows hand changes made anywhere, not just here.
		UpdateHandsButton();
	}
	
	void UpdateHandsButton()
	{
		int hand = (int)Settings.GetHands();
		// Exactly two textures are required, indexed by the hand's integer value.
		if(m_handIcon != null && m_handTextures != null && m_handTextures.Length == 2)
		{
			m_handIcon.renderer.material.mainTexture = m_handTextures[hand];
		}
	}
}
