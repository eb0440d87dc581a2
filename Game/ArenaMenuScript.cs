using UnityEngine;

/// <summary>
/// Each handler stores the chosen court in Settings and then opens the pre-game panel.
/// </summary>
public class ArenaMenuScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	void OnPark(FrontEndItem item)
	{
		Settings.Court = Settings.Courts.Park;
		item.gotoPanel("PreGameMenu");
	}
	
	void OnGym(FrontEndItem item)
	{
		Settings.Court = Settings.Courts.Gym;
		item.gotoPanel("PreGameMenu");
	}
	
	void OnYard(FrontEndItem item)
	{
		Settings.Court = Settings.Courts.Yard;
		item.gotoPanel("PreGameMenu");
	}
}
