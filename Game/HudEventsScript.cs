/*
 * Manages the in-game HUD as a scene-wide instance. Each frame it mirrors the left and right
 * groups to match the handedness setting and, when a debug label is assigned, prints swipe and
 * throw values from the thrown ball. It hides or shows the HUD by swapping the HUD camera's
 * culling mask, and shows coloured score notifications. Pause and throw button presses are
 * forwarded to Game_Script.
 */
using UnityEngine;

public class HudEventsScript : MonoBehaviour 
{
	public GameObject leftSide = null;
	public GameObject rightSide = null;
	
	public TextMesh m_swipeSpeedLbl = null;
	
	public Camera HudCamera = null;
	
	[SerializeField]
	private GameObject m_contents = null;
	
	[SerializeField]
	private LayerMask m_showLayerMask;
	
	[SerializeField]
	private LayerMask m_hideLayerMask;

	[SerializeField]
	private MessageScript m_message = null;
	
	[SerializeField]
	private CountDown m_countDown = null;
	
	[SerializeField]
	private AnimatedInfo m_scoreInfo = null;
	
	
	public PowerBarScript powerBar = null;
	
	[SerializeField]
	private FadeScript m_fader = null;
	

	

	/// <summary>
	/// Set in Awake to the most recently woken instance; other scripts reach the HUD through it.
	/// </summary>
	public static HudEventsScript Instance { get; private set; }
	
	private Game_Script game { get { return Game_Script.Instance; } }
	
	public FadeScript Fader { get { return m_fader; } }
	
	public GameObject Contents { get {return m_contents; } }
	
	public MessageScript Message { get {return m_message; } }
	
	public CountDown CountDown { get { return m_countDown; } }
		
	void Awake()
	{
		Instance = this;
		// The message starts hidden. m_message must be assigned, or this line throws.
		Message.gameObject.SetActive(false);
		
		
	}
	// Use this for initialization
	void Start () 
	{	
		UpdateHudPositions();
	}
	
	public void Reset()
	{
	}
	
	void Update () 
	{
		// Runs every frame, so a change of handedness takes effect without reloading the scene.
		UpdateHudPositions();
	
		
		
		if(m_swipeSpeedLbl != null && game.m_thrownBall != null)
		{
			m_swipeSpeedLbl.text = "spd " + game.m_thrownBall.LastSwipeSpeed.ToString() +
					   " : swp " + game.m_thrownBall.SwipeDistance.ToString() +
					   " : tm " + game.m_thrownBall.SwipeDuration.ToString() +
					   " : vel " + game.m_thrownBall.SwipeVelocity.ToString() +
					   " : act " + game.m_thrownBall.ThrowVelocity.ToString();
		}
	}
	
		
	private void OnPause(FrontEndItem item)
	{
		if(game != null)
		{
			game.Pause();
		}
	}
	
	private void OnThrowBall(FrontEndItem item)
	{
		if(game != null)
		{
			// Sent with SendMessage, so Game_Script handles it by the method name held in
			// Messages.StartThrow.
			game.SendMessage(Messages.StartThrow);
			
		}
	}
	
	public void UpdateHudPositions()
	{
		// update hud for handedness
		if(leftSide != null)
		{
			Vector3 pos = leftSide.transform.localPosition;
			
			// Right-handed places the left group at negative x and the right group at positive x;
			// left-handed swaps them. Only the sign of x flips, so distance from centre is kept,
			// and a group at x 0 never moves.
			if(Settings.GetHands() == Settings.Handedness.Right && pos.x > 0 ||
	   		   Settings.GetHands() == Settings.Handedness.Left && pos.x < 0)
			{
				pos.x = -(pos.x);
				leftSide.transform.localPosition = pos;
			}
		}
		
		if(rightSide != null)
		{
			Vector3 pos = rightSide.transform.localPosition;
	
			if(Settings.GetHands() == Settings.Handedness.Right && pos.x < 0 ||
	   		   Settings.GetHands() == Settings.Handedness.Left && pos.x > 0)
			{
				pos.x = -(pos.x);
				rightSide.transform.localPosition = pos;
			}
		}
	}
	
	public void SlowThrow()
	{
	}
	
	
	public void Hide()
	{
		// Only the camera's rendered layers change; the HUD objects stay active.
		HudCamera.cullingMask = m_hideLayerMask;
	}	
	
	public void Show()
	{
		HudCamera.cullingMask = m_showLayerMask;
	}
	
	public void ScoreNotification(string text, bool score)
	{
		// Yellow when score is true, red otherwise.
		m_scoreInfo.Show(text, (score == true ? Color.yellow : Color.red), HudCamera);
	}

}
