/*
 * HUD bar that shows the swipe strength and accuracy of the current ball's throw. Start converts
 * inches to pixels using the screen DPI, capped at 30% of screen height. Each LateUpdate reads the
 * ball's state. During Throw it captures the swipe distance and error; while idle it tracks the
 * desired distance and clears the bar once the reset delay runs out. It then colours and sizes the
 * bar and places the sweet-spot marker.
 */
using UnityEngine;

public class ThrowIndicatorScript : MonoBehaviour
{
	[SerializeField]
	private PlaneMesh m_plane;

	[SerializeField]
	private Gradient m_gradient;

	[SerializeField]
	private float m_resetDelay = 1f;

	[SerializeField]
	private Game_Script m_game;

	[SerializeField]
	private PlaneMesh m_sweetSpot;

	[SerializeField]
	private PlaneMesh m_background;

	[SerializeField]
	private PlaneMesh m_foreground;

	[SerializeField]
	private Camera m_hudCamera;

	[SerializeField]
	private TextMesh m_status;

	private float m_error;

	private float m_multiplier = 20f;

	private float m_deadZone = 0.15f;

	private float m_width_inches = 0.3f;

	private float m_swipeSpeed;

	private float m_timer;

	private float m_desiredDistance;

	private float m_sweetSpotSize;

	private float m_pixelsWidth = 1f;

	private float m_barSize = 0f;

	private float m_pixelsHeight = 1f;

	public static ThrowIndicatorScript Instance
	{
		get;
		private set;
	}

	public BasketBall_Script Ball
	{
		get
		{
			return (!(this.m_game != null)) ? null : this.m_game.Ball;
		}
	}

	private float MaxSwipeDistance
	{
		get
		{
			return BasketBall_Script.MaxSwipeDistance;
		}
	}

	public string Status
	{
		set
		{
			if (this.m_status != null)
			{
				if (string.IsNullOrEmpty(value))
				{
					this.m_status.text = string.Empty;
				}
				else
				{
					this.m_status.text = Language.Get(value);
				}
			}
		}
	}

	private void Awake()
	{
		ThrowIndicatorScript.Instance = this;
	}

	private void Start()
	{
		this.m_multiplier = Globals.Dpi;
		// Example: if the max swipe were 2 with DPI 160, the height is 2.3 * 160 = 368. On an
		// 800-pixel screen that is capped to 240, and the multiplier drops to 240 / 2.3, about
		// 104.
		this.m_pixelsHeight = (this.MaxSwipeDistance + this.m_deadZone + this.m_deadZone) * this.m_multiplier;
		if (this.m_pixelsHeight > (float)Screen.height * 0.3f)
		{
			this.m_pixelsHeight = (float)Screen.height * 0.3f;
			this.m_multiplier = this.m_pixelsHeight / (this.MaxSwipeDistance + this.m_deadZone + this.m_deadZone);
		}
		// Adds 60 pixels of margin to the height and makes the width 0.3 inch plus 20 pixels.
		this.m_pixelsHeight += 60f;
		this.m_pixelsWidth = this.m_width_inches * this.m_multiplier + 20f;
		if (this.m_background != null)
		{
			this.m_background.setSize(this.m_pixelsWidth, this.m_pixelsHeight);
		}
		if (this.m_foreground != null)
		{
			this.m_foreground.setSize(this.m_pixelsWidth, this.m_pixelsHeight);
		}
	}

	private void LateUpdate()
	{
		if (this.Ball != null && this.m_plane != null)
		{
			// The timer counts down every frame, so the last throw stays on the bar for
			// m_resetDelay seconds after the ball returns to idle.
			this.m_timer -= Time.deltaTime;
			if (this.Ball.m_currentState == BasketBall_Script.Idle)
			{
				this.m_desiredDistance = this.Ball.DesiredSwipeDistance;
				if (this.m_timer < 0f)
				{
					this.m_error = 0f;
					this.m_swipeSpeed = 0f;
				}
			}
			else if (this.Ball.m_currentState == BasketBall_Script.Throw)
			{
				this.m_error = this.Ball.SwipeDistanceError / 1f;
				this.m_swipeSpeed = this.Ball.SwipeDistance;
				this.m_timer = this.m_resetDelay;
			}
		}
		if (this.m_plane == null)
		{
			return;
		}
		float t = 0f;
		// Maps an error in -1..1 to 0..1 on the gradient, so zero error picks the gradient's
		// middle colour.
		t = Mathf.Clamp01(this.m_error * 0.5f + 0.5f);
		Color color = this.m_gradient.Evaluate(t);
		this.m_plane.renderer.sharedMaterial.color = color;
		// The bar is at least 30 pixels tall and is resized only when its size changes.
		float size = (this.m_swipeSpeed + this.m_deadZone) * this.m_multiplier;
		if (size < 30f)
		{
			size = 30f;
		}
		if (size != this.m_barSize)
		{
			this.m_plane.setSize(this.m_pixelsWidth, size);
			this.m_barSize = size;
		}
		if (this.m_sweetSpot == null)
		{
			return;
		}
		// These defaults apply only when there is no ball.
		float sweetSpotPercent = 20f;
		float desiredDistance = 1.5f;
		if (this.m_sweetSpot != null && this.Ball != null)
		{
			desiredDistance = this.m_desiredDistance;
			sweetSpotPercent = Game_Script.Instance.SweetSpot;
		}
		Vector3 localPosition = this.m_sweetSpot.transform.localPosition;
		// The marker sits at the desired distance plus the dead zone, converted to pixels and then
		// to the plane's world units.
		localPosition.y = this.m_plane.desiredToWorld((desiredDistance + this.m_deadZone) * this.m_multiplier);
		this.m_sweetSpot.transform.localPosition = localPosition;
		// Example: a 20% sweet spot with a max swipe of 2 gives 0.4 times the multiplier, never
		// below 28 pixels.
		size = sweetSpotPercent * this.MaxSwipeDistance / 100f;
		size *= this.m_multiplier;
		if (size < 28f)
		{
			size = 28f;
		}
		if (this.m_sweetSpotSize != size)
		{
			this.m_sweetSpot.setSize(this.m_pixelsWidth, size);
			this.m_sweetSpotSize = size;
		}
	}
}
