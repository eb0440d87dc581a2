using UnityEngine;

public class LoadingMenuScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	// loads the main game
	private void OnIntroComplete()
	{
		// Called by message when the intro finishes.
		Settings.LoadVenue();
	}
}
