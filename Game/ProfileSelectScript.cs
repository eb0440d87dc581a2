/*
 * Profile selection: Awake initialises UserProfile and resets panel history, and Start writes
 * every profile name into its TextMesh slot. Picking a free slot opens an on-screen keyboard.
 * Update copies the keyboard's text into the current profile each frame until entry is done. The
 * profile is then marked taken, saved and the MainMenu panel shown.
 */
using UnityEngine;

public class ProfileSelectScript : MonoBehaviour
{
	private iPhoneKeyboard keyboard;
	
	public TextMesh[] profileNames;
	
	private FrontEndPanel panel;

	// Use this for initialization
	void Awake()
	{
		UserProfile.initialise();
		panel = gameObject.GetComponent<FrontEndPanel>();
		if(panel != null && panel.PanelManager != null)
		{
			panel.PanelManager.resetHistory();
		}
	}
	
	void Start ()
	{
		foreach(UserProfile profile in UserProfile.profiles)
		{
			showProfileName(profile);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(keyboard != null)
		{
			UserProfile.current.name = keyboard.text;
			showProfileName(UserProfile.current);
			
			if(keyboard.done == true)
			{
				UserProfile.current.bAvailable = false;
				UserProfile.current.Save();
				if(panel != null)
				{
					panel.gotoPanel("MainMenu");
				}
				keyboard = null;
			}
		}
	}
	
	void showProfileName(UserProfile profile)
	{
		// Slots are indexed by profile id; an id past the array end or a missing slot is skipped.
		if(profileNames != null 
			&& profile.id < profileNames.Length
			&& profileNames[profile.id] != null)
		{
			profileNames[profile.id].text = profile.name;
		}
	}
	
	void OnProfile0(FrontEndItem item) {selectProfile(UserProfile.profiles[0],item);}
	void OnProfile1(FrontEndItem item) {selectProfile(UserProfile.profiles[1],item);}
	void OnProfile2(FrontEndItem item) {selectProfile(UserProfile.profiles[2],item);}
	void OnProfile3(FrontEndItem item) {selectProfile(UserProfile.profiles[3],item);}
	void OnProfile4(FrontEndItem item) {selectProfile(UserProfile.profiles[4],item);}
	
	void selectProfile(UserProfile profile,FrontEndItem item)
	{
		UserProfile.current = profile;
		
		// A free slot starts name entry with default text "Profile N", e.g. id 2 gives "Profile
		// 2"; a taken slot goes straight to MainMenu.
		if(UserProfile.current.bAvailable == true)
		{
			string base_profile_name = "Profile " + profile.id.ToString();
			keyboard = iPhoneKeyboard.Open(base_profile_name, iPhoneKeyboardType.Default, false, false);
		}
		else
		{
			item.gotoPanel("MainMenu");
		}		 
	}
}
