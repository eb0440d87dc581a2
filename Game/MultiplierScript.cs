/*
 * Tracks a multiplier level plus a 0–1 progress bar that drains each frame unless Paused and fills
 * on each Boost. A full bar raises Level and fires OnLevelUp until the last m_scoreBoosts entry is
 * reached, and ScoreBoost returns the entry for the current level.
 */
using System;
using UnityEngine;

public class MultiplierScript : MonoBehaviour {
	[SerializeField] AnimationCurve	m_depletionTime;	// Level required for depletion to take x seconds
    [SerializeField] AnimationCurve m_boostCurve;       // Level required for being boostet is x
	[SerializeField] float[]		m_scoreBoosts;		// the multiplier, x100

	/// <summary>
	/// The curves are sampled at Level / m_scoreBoosts.Length, so level 2 of 4 entries samples at
	/// 0.5.
	/// </summary>
	float DecreaseTime { get { float time = ((float)Level / m_scoreBoosts.Length); return m_depletionTime.Evaluate( time ); } }
    float BoostValue { get { float time = ((float)Level / m_scoreBoosts.Length); return m_boostCurve.Evaluate(time); } }

	public System.Action OnLevelUp;
	public System.Action OnLevelDown;

	public int			Level		{ get; private set; }	// current level
    public float        Progress    { get; private set; }   // Progress until level down
	public float		ScoreBoost	{ get { if (Level < m_scoreBoosts.Length) { return m_scoreBoosts[Level]; } return m_scoreBoosts[m_scoreBoosts.Length - 1]; } }
    public bool         Paused      { get; set; }

	void Start() {
		Reset( 0 );
	}

	public void	Reset( float startLevel ) {
		// The whole part picks the level and the fraction is the starting progress: Reset(2.5f)
		// gives Level 2 and Progress 0.5.
		Level = (int)startLevel;
		Progress = (startLevel - Level);

		if (OnLevelDown != null) {
			OnLevelDown();
		}
	}

	void Update() {
        if (!Paused)
        {
            Progress -= Time.deltaTime / DecreaseTime;
            if (Progress < 0)
            {
                Progress = 0;
            }
        }
	}

    public void	Boost() {
        Progress += BoostValue / 100;
		if (Progress >= 1) {
			LevelUp();
		}
	}

	public void	LevelUp() {
		if (Level < m_scoreBoosts.Length - 1) {
			Level++;
		    Progress = 0;
			if (OnLevelUp != null) {
				OnLevelUp();
			}
		}
        else
        {
            // On the last level the bar is held full instead of advancing.
            Progress = 1;
        }
	}
}
