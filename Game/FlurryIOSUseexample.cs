/*
 * Demo screen that connects to Flurry on start and draws one centred 100 by 50 button; pressing it
 * logs plain, timed and parameterised events and ends a timed event three ways.
 */
using UnityEngine;

public class FlurryIOSUseexample : MonoBehaviour {
	
	Rect btnRect;
	
	void Start () {
		btnRect.x = (Screen.width - 100f) / 2f;
		btnRect.y = (Screen.height - 50f) / 2f;
		btnRect.width = 100;
		btnRect.height = 50;
		FlurryManager.FlurryConnect("YOUR_FLURRY_API_KEY");
	}
	
	void OnGUI () {
		if(GUI.Button(btnRect, "Report Events")) {
			reportEvents();
		}
	}
	
	//report some events
	void reportEvents() {
		// This is only a warning; the calls still run, and FlurryManager skips the native side off
		// iOS.
		if(Application.platform != RuntimePlatform.IPhonePlayer) {
			Debug.LogWarning("Note: events will be reported only from device");
		}
		
		FlurryManager.logEvent("helloWorldEvent");
		FlurryManager.logEvent("helloWorldEventTimed", true);
		FlurryManager.logTimedEventWihParams("MyParamsEvent", "who","me", "why", "test");
		FlurryManager.endTimedEvent("MyParamsEvent");
		FlurryManager.endTimedEvent("MyParamsEvent","hello","params");
		FlurryManager.endTimedEvent("MyParamsEvent","hello","params","sdds","sdsds");
	}
}
