/*
 * Decides when a power-up drops and which one, from a weighted list per game mode built in Awake.
 * SelectPowerUp() rolls against a shrinking countdown, then ChoosePowerUp picks by weight and
 * reweights the list so unpicked types grow likelier. A non-None m_test replaces the pick.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpSelectScript : MonoBehaviour {
    [SerializeField] PowerUpType    m_test;

	Dictionary<Settings.GameTypes, List<PowerUp>>	m_powerUps;
    int                                             m_chances;
    [SerializeField] int    m_powerUpFrequency = 5;

	public class PowerUp {
		public PowerUpType	m_Type;
		public int 			m_bias;
		public int 			m_count;

		public PowerUp( PowerUpType type ) {
			m_Type = type;
			// Weights stay 0 until Reset; with all of them 0, Random.Range(0, 0) returns 0 and the
			// first entry is picked.
			m_bias = 0;
			m_count = 0;
		}
	}

	public int	Frequency { get { return m_powerUpFrequency; } }

	void	Awake () {
		m_powerUps = new Dictionary<Settings.GameTypes, List<PowerUp>>();
		List<PowerUp>	newPowerUpList = new List<PowerUp>();
		newPowerUpList.Add( new PowerUp( PowerUpType.Fire ));
		newPowerUpList.Add( new PowerUp( PowerUpType.Magic ));
		newPowerUpList.Add( new PowerUp( PowerUpType.TimeExtend ));
		newPowerUpList.Add( new PowerUp( PowerUpType.Simplify ));
		m_powerUps.Add( Settings.GameTypes.Arcade, newPowerUpList);	// arcade mode elements

		newPowerUpList = new List<PowerUp>();
		newPowerUpList.Add( new PowerUp( PowerUpType.Fire ));
		newPowerUpList.Add( new PowerUp( PowerUpType.Magic ));
		newPowerUpList.Add( new PowerUp( PowerUpType.ExtraLife ));
		newPowerUpList.Add( new PowerUp( PowerUpType.Simplify ));
        newPowerUpList.Add(new PowerUp(PowerUpType.Amnesty));
		// A mode with no entry here, such as Traditional, makes ChoosePowerUp return None.
		m_powerUps.Add( Settings.GameTypes.Survival, newPowerUpList);	// survival mode elements

        m_chances = m_powerUpFrequency;
	}

	public void Reset() {
		List<PowerUp>	list;
		if ( m_powerUps.TryGetValue( Settings.GameType, out list ) ) {
			foreach( PowerUp p in list ) {
				p.m_bias = 1;
				p.m_count = 0;
			}
		}
        m_chances = m_powerUpFrequency;
	}

    public PowerUpType SelectPowerUp()
    {
        // Hits with chance 1 / m_chances: a frequency of 5 gives 1/5, then 1/4, 1/3 and 1/2 after
        // misses, and stays at 1/2 because the count stops falling at 2.
        int chance = UnityEngine.Random.Range(0, m_chances);
        if (chance == 0)
        {
            if (m_test != PowerUpType.None) {
                return m_test;
            }

            m_chances = m_powerUpFrequency;		// reset counter
            return ChoosePowerUp();
        }

        if (m_chances > 2)
        {
            m_chances--;
        }
        return PowerUpType.None;
    }

    /// <summary>
    /// Skips the countdown: true goes straight to the weighted pick (or to m_test), and false gives
    /// None.
    /// </summary>
    public PowerUpType SelectPowerUp( bool forcePowerUp ) {
		if (forcePowerUp) {
			if (m_test != PowerUpType.None) {
				return m_test;
			}
			return ChoosePowerUp();
		}
		return PowerUpType.None;
	}

    PowerUpType ChoosePowerUp()
    {
        List<PowerUp> list;
        if (m_powerUps.TryGetValue(Settings.GameType, out list))
        {
            int sumOfDivisor = 0;

            // Stays true only if no weight is exactly 1 before the draw.
            bool flip = true;
            // The extra-life entry (Survival's) has its weight zeroed only for this draw and put
            // back after the pick.
            PowerUp extraLife = list.Find(p => p.m_Type == PowerUpType.ExtraLife);
            int extraLifeBias = extraLife != null ? extraLife.m_bias : 0;
	        if (extraLife != null && LivesScript.Instance.NumLives >= 10) {
                // no more extra life power-ups after 10
		        extraLife.m_bias = 0;
	        }
            for (int i = 0; i < list.Count; i++)
            {
				sumOfDivisor += list[i].m_bias;
                if (list[i].m_bias == 1)
                {
                    flip = false;
                }
            }
            

			// Weights [1,2,1] give a pick in 0–3; boundaries 1, 3 and 4 map 0 to index 0, 1–2 to
			// index 1 and 3 to index 2.
			int DivisorPick = UnityEngine.Random.Range(0, sumOfDivisor );
            int boundary = 0;
            int chosen = 0;
		    for (int i = 0; i < list.Count; i++) {
				boundary += list[i].m_bias;
                if (DivisorPick < boundary )
                {
				    chosen = i;
				    break;
			    }
            }
            if (extraLife != null) extraLife.m_bias = extraLifeBias;
		    // Unpicked weights double, and under flip all weights then halve, so unpicked ones
		    // keep their value and the picked one halves. With index 2 picked, [1,1,1,1] becomes
		    // [2,2,1,2].
		    for (int i = 0; i < list.Count; i++) {
                if (i != chosen) {
				    list[ i ].m_bias <<= 1;
                }

                if (flip)
                {
                    list[i].m_bias >>= 1;
                }
			}
            
            list[chosen].m_count++;
			return list[chosen].m_Type;
        }
        return PowerUpType.None;
    }
}
