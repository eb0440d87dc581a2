using UnityEngine;

/// <summary>
/// A full-screen flash drawn by this object's renderer: the alpha of its material colour rises to
/// opaque (faded out), then falls back to clear (faded in). OnFadedOut is raised at the opaque
/// point, so whatever changes behind the flash is not seen; OnFadedIn when clear again.
/// </summary>
public class FadeScript : MonoBehaviour
{
	private enum FadeState
	{
		Idle,
		FadingOut,
		FadingIn
	}

	// Seconds FadeIn takes from opaque to clear.
	[SerializeField]
	private float m_fadeInTime = 0.25f;

	private FadeState m_state = FadeState.Idle;
	private float m_alpha = 0.0f;
	private float m_outTime;
	private float m_inTime;

	public System.Action OnFadedOut;
	public System.Action OnFadedIn;

	/// <summary>
	/// True while no fade runs and the screen is clear.
	/// </summary>
	public bool Finished
	{
		get { return m_state == FadeState.Idle; }
	}

	private void Awake()
	{
		SetAlpha(0.0f);
	}

	/// <summary>
	/// Flashes: opaque in flashTime seconds, then clear again over burnTime seconds.
	/// </summary>
	public void Play(float flashTime, float burnTime)
	{
		m_outTime = flashTime;
		m_inTime = burnTime;
		m_state = FadeState.FadingOut;
	}

	/// <summary>
	/// Clears the screen from wherever the fade is, over m_fadeInTime seconds.
	/// </summary>
	public void FadeIn()
	{
		m_inTime = m_fadeInTime;
		m_state = FadeState.FadingIn;
	}

	private void Update()
	{
		switch (m_state)
		{
		case FadeState.FadingOut:
			SetAlpha(Step(m_alpha, 1.0f, m_outTime));
			if (m_alpha >= 1.0f)
			{
				m_state = FadeState.FadingIn;
				if (OnFadedOut != null)
				{
					OnFadedOut();
				}
			}
			break;

		case FadeState.FadingIn:
			SetAlpha(Step(m_alpha, 0.0f, m_inTime));
			if (m_alpha <= 0.0f)
			{
				m_state = FadeState.Idle;
				if (OnFadedIn != null)
				{
					OnFadedIn();
				}
			}
			break;
		}
	}

	/// <summary>
	/// Moves alpha towards target at the rate of a full fade in the given time; no time at all
	/// gets there at once.
	/// </summary>
	private float Step(float alpha, float target, float time)
	{
		if (time <= 0.0f)
		{
			return target;
		}
		float step = Time.deltaTime / time;
		return (target > alpha) ? Mathf.Clamp(alpha + step, alpha, target) : Mathf.Clamp(alpha - step, target, alpha);
	}

	private void SetAlpha(float alpha)
	{
		m_alpha = alpha;
		Color color = renderer.material.color;
		color.a = alpha;
		renderer.material.color = color;
		renderer.enabled = alpha > 0.0f;
	}
}
