/*
 * A tutorial step in a journey: Show activates its prompt and linked objects, Hide deactivates
 * them, and Description gives its translated text. Below it are milestone queries of one shape,
 * each taking a JourneyItem it ignores and returning an int that is either a game counter or a 0/1
 * flag.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TutorialItemScript : JourneyItem
{
	#region SerializedFields
	
	[SerializeField] PromptScript		m_prompt;
	[SerializeField] List<GameObject>	m_objects;

	[HideInInspector][SerializeField] 
	string				m_textId = string.Empty;

	#endregion

	#region Properties
	
	public string TextID {
		get { return m_textId; }
		set { m_textId = value; }
	}

	public PromptScript Prompt {
		get { return m_prompt; }
		set { m_prompt = value; }
	}
	
	public List<GameObject> GameObjects {
		get { return m_objects; }
		set { m_objects = value; }
	}
	
	#endregion

	public override bool IsModal {
		get {
			// Always modal whatever was set; the setter still passes the value to the base.
			return true;
		}
		set {
			base.IsModal = value;
		}
	}

	public override void Hide() {
		if (m_prompt != null && m_prompt.gameObject.activeSelf) {
			m_prompt.gameObject.SetActive( false );
		}
		if (m_objects != null) {
			foreach (GameObject it in m_objects) {
				if (it.activeSelf) {
					it.SetActive( false );
				}
			}
		}
	}


	#region PublicMethods
	
	public override void Show() {
		if (m_prompt != null) {
			if (!m_prompt.gameObject.activeSelf) {
				m_prompt.gameObject.SetActive( true );
				// The text is set only when the prompt was hidden, so a prompt that is already
				// visible keeps its current text.
				m_prompt.TextID = m_textId;
				ScaleFromScript s = m_prompt.GetComponent<ScaleFromScript>();
				if (s != null) {
					s.Play();
				}
			}
		}

        // Reports the inherited Progress to the training achievement whenever it is positive, and
        // ignores the completion callback.
        if (Progress > 0 && GameSocial.Instance != null)
        {
            GameSocial.Instance.ReportAchievement("ach_training", Progress, (bool complete) => {});
		}

		if (m_objects != null) {
			foreach (GameObject it in m_objects) {
				if (!it.activeSelf) {
					it.SetActive( true );
				}
			}
		}
	}

	public override string Description {
		get {
			// Looks up m_textId in the Tutorials translation table.
			return TextTranslateScript.Translate(m_textId, "Tutorials");
		}
	}

    // tutorial milestone functions

    public int HoopsScored(JourneyItem item) {
		return Settings.Statistics.HoopsScored;
    }

    public int ShotsTaken(JourneyItem item) {
		return Settings.Statistics.ShotsTaken;
    }

    public int LastShotScored( JourneyItem item ) {
        // The boolean maps to 1 or 0 to fit the int signature.
        return ( ( Settings.Statistics.LastShotScored ) ? 1 : 0 );
    }

    public int LevelledUp( JourneyItem item ){
		return Game_Script.Instance.Multiplier.Level;
	}

    public int LevelProgress( JourneyItem item ) {
		// Progress in 0–1 becomes a truncated percent: 0.376 gives 37.
		int progressPercent = (int)(Game_Script.Instance.Multiplier.Progress * 100);
        return progressPercent;
    }
  
    public int SurvivalMode( JourneyItem item ){
		return ( (Settings.GameType == Settings.GameTypes.Survival) ? 1 : 0 );
	}

    public int ArcadeMode( JourneyItem item ) {
        return ( (Settings.GameType == Settings.GameTypes.Arcade) ? 1 : 0 );
    }

    public int TraditionalMode( JourneyItem item ) {
        return ( (Settings.GameType == Settings.GameTypes.Traditional) ? 1 : 0 );
    }

	public int SlowThrow( JourneyItem item ) {
		return 0;
	}

    public int NumSlamdunks( JourneyItem item ) {
        return Game_Script.Instance.NumSlamdunks;
    }

    public int BallPowerUp( JourneyItem item )
    {
		// Casts the ball's power-up enum to its underlying int.
		return (int)(Game_Script.Instance.Ball.PowerUp);
    }
	
	#endregion
}
