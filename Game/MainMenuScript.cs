/*
 * Drives the main menu: button handlers log an analytics event and then switch panels through the
 * pressed FrontEndItem, load another scene or open an external page. Update keeps the awards label
 * in step with AchievementManager every frame.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour
{
	public	FrontEndButton likeButton;
	public TextMesh m_awardsButtonText;
	
	void Awake()
	{
		
	}
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Both null checks let the menu run without a label or an achievement manager; the label
		// is rewritten each frame, so it flips as soon as anyToView changes.
		if(m_awardsButtonText != null && AchievementManager.get() != null)
		{
			if(AchievementManager.get().anyToView())
			{
				m_awardsButtonText.text = "NEW\nAWARDS";
			}
			else
			{
				m_awardsButtonText.text = "AWARDS";
			}
		}
	}
	
	void OnOptions(FrontEndItem item)
	{
		item.gotoPanel("OptionsMenu");
	}
	
	
	void OnRate(FrontEndItem item)
	{
		AnalyticManager.logEvent("rate");

		// Globals.isFreeVersion chooses which of two store pages opens.
		if(Globals.isFreeVersion)
		{
			Application.OpenURL("https://market.android.com/details?id=cyrarelgames.com.dunkadelic_trial");
		}
		else
		{
			Application.OpenURL("https://market.android.com/details?id=cyrarelgames.com.dunkadelic");
		}
	}
	
	void OnQuit(FrontEndItem item)
	{
	}
	
	void OnTestPress(FrontEndItem item)
	{
	}
	
	void OnLike(FrontEndItem item)
	{
		AnalyticManager.logEvent("like");
		Application.OpenURL("http://m.facebook.com/pages/Basketball-Dunkadelic/148891921867852"); 
	}

	void OnExtras(FrontEndItem item)
	{
		// Delegates so that Extras and Store share the same "shop" event and scene load.
		OnStore(item);
	}

	void OnStore(FrontEndItem item)
	{
		AnalyticManager.logEvent("shop");
		Application.LoadLevel("Shop Scene");
	}

	void OnPlay(FrontEndItem item)
	{
		AnalyticManager.logEvent("play_menu");
		item.gotoPanel("PlayMenu");
	}
	
	void OnHiScores(FrontEndItem item)
	{
		AnalyticManager.logEvent("hiscores");
		
		if(GameSocial.Instance != null)
		{
			GameSocial.Instance.ShowLeaderboards();
		}
	}
	
	void OnQuartz(FrontEndItem item)
	{
		AnalyticManager.logEvent("quarts");
		Application.OpenURL("https://market.android.com/details?id=com.cyrarelgames.vajewel"); 
	}
	
	void OnAwards(FrontEndItem item)
	{
		AnalyticManager.logEvent("awards");
		Application.LoadLevel("Achievements Scene");
	}
	
	void OnHelp(FrontEndItem item)
	{
		item.gotoPanel("Help");
	}
	
	void OnBack(FrontEndItem item)
	{
		item.goBack();
	}
}
