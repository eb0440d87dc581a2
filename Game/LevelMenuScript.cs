/*
 * Skill-level menu: each handler stores the chosen Settings.SkillLevel and then moves to the
 * ArenaMenu panel, so the arena choice always follows the skill choice.
 */
using UnityEngine;

public class LevelMenuScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// The level is set before navigating so that the next panels read the new value.
	/// </summary>
	void OnBeginner(FrontEndItem item)
	{
		Settings.SkillLevel = Settings.SkillLevels.Beginner;
		item.gotoPanel("ArenaMenu");
	}
	
	void OnAmateur(FrontEndItem item)
	{
		Settings.SkillLevel = Settings.SkillLevels.Amateur;
		item.gotoPanel("ArenaMenu");
	}
	
	void OnPro(FrontEndItem item)
	{
		Settings.SkillLevel = Settings.SkillLevels.Pro;
		item.gotoPanel("ArenaMenu");
	}
	
	void OnNBAStar(FrontEndItem item)
	{
		Settings.SkillLevel = Settings.SkillLevels.NBAStar;
		item.gotoPanel("ArenaMenu");
	}
}
