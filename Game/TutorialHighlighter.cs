/*
 * Fades a highlight renderer in and out and moves it in x and y toward a target. Show activates
 * the object, sets the target and starts fading in, and Hide starts fading out. Each frame Update
 * steps alpha so a full fade takes 0.2 seconds, tints the material, and disables the renderer at
 * zero alpha. When already visible, Show glides from the current position with an eased curve
 * instead of jumping.
 */
using UnityEngine;

public class TutorialHighlighter : MonoBehaviour
{
	enum FadeMode
	{
		Off,
		On
	}
	
	FadeMode m_mode = FadeMode.Off;
	float m_alpha = 0;
	float m_interpTime = 0f;
	float m_t = 0f;
	Color m_defaultColor = Color.white;
	float m_defaultAlpha = 1.0f;
	Vector3 m_fromPos = Vector3.zero;
	Vector3 m_targetPos = Vector3.zero;

	void Awake()
	{
		// The material's own alpha becomes the peak that m_alpha scales.
		m_defaultColor = renderer.sharedMaterial.color;
		m_defaultAlpha = m_defaultColor.a;
		m_targetPos = transform.position;
		m_interpTime = 0;
		m_t = 0;
		renderer.enabled = false;
	}

	public void Reset()
	{
		// After this the tint's alpha stays 0, because only Awake restores the peak.
		m_defaultAlpha = 0f;
		renderer.enabled = false;
	}

	void Update()
	{
		// update alpha
		switch(m_mode)
		{
		case FadeMode.On:
			m_alpha += Time.deltaTime/0.2f; // fade ins are always fast
			break;
		case FadeMode.Off:
			m_alpha -= Time.deltaTime/0.2f;
			break;
		}
		m_alpha = Mathf.Clamp01(m_alpha);
		// update graphics
		if(m_alpha <= 0)
		{
			renderer.enabled = false;
		}
		else
		{
			renderer.enabled = true;
			m_defaultColor.a = m_defaultAlpha * m_alpha;
			renderer.material.color = m_defaultColor;
			
			// Clamp xy and continue
			if(m_interpTime > 0)
			{
				m_t += Time.deltaTime;
				float t = Utils.EaseInOut(Mathf.Clamp01(m_t/m_interpTime));
				transform.position = Vector3.Lerp(m_fromPos, m_targetPos, t);
			}
			else
			{
				transform.position = m_targetPos;
			}
		}
	}
	
	public void Show(Vector3 targetPos)
	{
		gameObject.SetActive(true);
		m_fromPos = transform.position;
		// When fully faded out, the highlighter jumps straight to the target.
		if(m_alpha <= 0)
		{
			TargetPos = targetPos;
			transform.position = targetPos;
			m_interpTime = 0;
		}
		else
		{
			TargetPos = targetPos;
			// The glide time grows with distance; for example, 500 units away gives 0.5 seconds.
			m_interpTime = (transform.position-targetPos).magnitude/1000f;
			m_t = 0;
		}
		m_mode = FadeMode.On;
	}
	
	public Vector3 TargetPos
	{
		// Only x and y are copied, so z keeps the value it took in Awake.
		set { m_targetPos.x = value.x; m_targetPos.y = value.y; }
	}
	
	public void Hide()
	{
		m_mode = FadeMode.Off;
	}
}
