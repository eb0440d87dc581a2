/*
 * Drives the front-end menu scene. On load it picks the starting panel, shows the licence status
 * and total earnings, and sends Escape to back or quit navigation. Each frame it counts the
 * displayed gold toward Settings.TotalEarnings. The button handlers receive a FrontEndItem and
 * navigate through it.
 */
using UnityEngine;

public class FrontEndScript : MonoBehaviour
{
	/// <summary>
	/// Panel to open when the menu scene loads again. Awake consumes it by setting it back to null,
	/// so it applies once.
	/// </summary>
	public static string ReEnterAt;	
	public TextMesh licenceStatus = null;
	[SerializeField]
	private GoldValue m_gold = null;
	
	private FrontEndPanelManager panelManager = null;
	private FrontEndPanel quitPanel = null;
	
	/// <summary>
	/// The gold amount on screen, kept as a float so it can move by fractional steps each frame
	/// toward the real total.
	/// </summary>
	private float m_displayedGold = 0.0f;
	
	private void Awake()
	{
		panelManager = GetComponent<FrontEndPanelManager>();
		quitPanel = panelManager.getPanel("QuitMenu");
		
		// entered is static, so it counts Awake calls across scene loads. Only the first load
		// checks the licence; later loads start at ReEnterAt, or at PlayMenu.
		if(entered > 0)
		{
			if(panelManager != null)
			{
				if(ReEnterAt != null)
				{
					panelManager.setStartPanel(ReEnterAt);
					ReEnterAt = null;
					
				}
				else
				{
					panelManager.setStartPanel("PlayMenu");
				}
			}
		}
		else
		{
			Globals.checkLicenseState();
		}
		
		entered++;
	}
	
	private static int entered = 0;
	
	// Use this for initialization
	private void Start () 
	{
		if(licenceStatus != null)
		{
			licenceStatus.text = Globals.licenceStatus;
		}
		
		Settings.Initialise();
		// Seeding the displayed value with the real total means the first Update finds no gap and
		// shows no count-up.
		m_displayedGold = Settings.TotalEarnings;
		m_gold.Value = Settings.TotalEarnings;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Escape is ignored while the quit panel is current. Otherwise it steps back through
		// history, or opens the quit panel when there is no history.
		if(quitPanel != null && !quitPanel.isCurrentPanel() && Input.GetKeyDown(KeyCode.Escape) == true)
		{
			if(panelManager != null)
			{
				if(panelManager.hasHistory() == true)
				{
					panelManager.goBack();
			   }
				else
				{
					panelManager.gotoPanel("QuitMenu");
				}
			}
		}
		
		float diff = Settings.TotalEarnings - m_displayedGold;
		// The rate is half the remaining gap per second, clamped to between 10,000 and 10,000,000
		// per second. For example, a gap of 1,000,000 moves 500,000 per second, about 8,333 per
		// frame at 60 fps.
		float speed = Mathf.Clamp(Mathf.Abs(diff) * 0.5f, 10000.0f, 10000000.0f);
		
		speed *= Time.deltaTime;
		

		// Clamping the step to plus or minus speed lands the display exactly on the total instead
		// of overshooting.
		diff = Mathf.Clamp(diff, -speed, speed);
		m_displayedGold += diff;
		
		m_gold.Value = Mathf.RoundToInt(m_displayedGold);
	}
	
	void OnBack(FrontEndItem item)
	{
		item.goBack();
	}
	
	void OnQuitGame(FrontEndItem item)
	{
		Application.Quit();
	}
	
	void OnCyraRelLogo(FrontEndItem item)
	{
		item.gotoPanel("TitleMenu");
	}
	
	void OnTitleLogo(FrontEndItem item)
	{
		item.gotoPanel("MainMenu");
	}
	
	void OnProfiles(FrontEndItem item)
	{
		item.gotoPanel("ProfileSelect");
	}
}
