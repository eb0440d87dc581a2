/*
 * Shows the owned-ball count, kept current by the OwnedBalls OnUpdate event, and a whole-second
 * replenish countdown while the count is below MaxFreeBalls.
 */
using UnityEngine;

public class OwnedBallsUI : MonoBehaviour {

	[SerializeField]
	private StatValue m_stats = null;
	
	[SerializeField]
	private TextMesh m_replenish = null;
	
	// Use this for initialization
	void Start ()
	{
		m_stats.Value = BallManager.Instance.OwnedBalls.Value;
		
		BallManager.Instance.OwnedBalls.OnUpdate += OnOwnedBallsUpdated;
	}
	
	void OnDestroy()
	{
		// Skips unsubscribing when BallManager.Instance is null at destroy time.
		if(BallManager.Instance != null)
		{
			BallManager.Instance.OwnedBalls.OnUpdate -= OnOwnedBallsUpdated;	
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(BallManager.Instance.OwnedBalls.Value < BallManager.Instance.MaxFreeBalls)
		{
			// Adding 0.99 before truncating rounds most fractions up, e.g. 2.3 seconds shows 3 and
			// 0.5 seconds shows 1.
			m_replenish.text = ((int)(BallManager.Instance.ReplenishIn + 0.99f)).ToString();
			m_replenish.gameObject.SetActive(true);
		}
		else
		{
			m_replenish.gameObject.SetActive(false);
		}
	}


	private void OnOwnedBallsUpdated(IntProperty property)
	{
		m_stats.Value = property.Value;	
	}
}
