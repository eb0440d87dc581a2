using UnityEngine;

public class IntroScript : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	/// <summary>
	/// Tapping the studio logo moves to the title, and tapping the title loads the front end.
	/// </summary>
	void OnCyraRelLogo(FrontEndItem item)
	{
		item.gotoPanel("TitleMenu");
	}
	
	void OnTitleLogo(FrontEndItem item)
	{
		FrontendLoader.Load();
	}
}
