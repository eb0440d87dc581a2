/*
 * Pre-game summary panel: on entering, it shows icons for the chosen game type, court and skill
 * level by indexing material arrays with each enum's integer value; Play then moves to the loading
 * panel.
 */
using UnityEngine;

public class PreGameMenuScript : MonoBehaviour
{
	public GameObject loading;
	public PlaneMesh gameModeIcon;
	public PlaneMesh skillIcon;
	public PlaneMesh venueIcon;

	public Material[] gameModeMaterials;
	public Material[] skillMaterials;
	public Material[] venueMaterials;

	void Start ()
	{
		// The loading object starts hidden.
		if(loading != null)
		{
			loading.SetActive(false);
		}
	}	
	
	void Update ()
	{
	}
	
	void OnEnterPanel()
	{
		// Range checks leave an icon unchanged when its enum value has no material, e.g. Court
		// value 2 with two venue materials.
		if(gameModeIcon != null && (int)Settings.GameType >= 0 && (int)Settings.GameType < gameModeMaterials.Length)
		{
			gameModeIcon.renderer.material = gameModeMaterials[(int)Settings.GameType];
		}
		
		if(venueIcon != null && (int)Settings.Court >= 0 && (int)Settings.Court < venueMaterials.Length)
		{
			venueIcon.renderer.material = venueMaterials[(int)Settings.Court];
		}
		
		if(skillIcon != null && (int)Settings.SkillLevel >= 0 && (int)Settings.SkillLevel < skillMaterials.Length)
		{
			skillIcon.renderer.material = skillMaterials[(int)Settings.SkillLevel];
		}
	}
	
	void OnPlay(FrontEndItem item)
	{
		item.gotoPanel("LoadingMenu");
	}
}
