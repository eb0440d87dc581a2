using UnityEngine;
using System;
using System.Collections.Generic;
#if !UNITY_METRO
using System.Net.NetworkInformation;
#endif


public class Globals {

	//Enum for build type
	enum AppTypes {Free_App, Paid_App, Review_App};
	//Enum for build target
	enum BuildTargets {Android_Google, Android_Amazon, Android_Synapsy, Android_Ubinuri, iOS_Apple};

	/// <summary>
	/// Global Variables
	/// </summary>
	//Change these as appropriate
	public static string FBId = "YOUR_FACEBOOK_APP_ID";
	public static string FBSecret = "YOUR_FACEBOOK_APP_SECRET";
	
	private static bool licensePassed;

	public static bool GamePaused = false;
	public static bool enablePauseMenu = true;
	public static string licenceStatus="licence : unchecked";
	public static string GameName = "Dunkadelic2"; //This must mach your GameObjects folder e.g. (MyGame25 or MyGame25Pro)
	public static string userName = "Enter Name"; //Default users name - This can be blank or Enter Name
	public static bool enableAdverts = true; //removes adds
	
	private static AppTypes appType = AppTypes.Free_App; //Set to Paid_App if you're building the paid version
	private static BuildTargets buildTarget = BuildTargets.Android_Google; //Sets the target platform
	
	public static bool reviewBuild = false; //Used for review stuff etc. (False for standard build)
	private static AndroidJavaObject _activity = null;
	#region SpecialFeatures
	//SPECIAL FEATURES
	//Determine if these special features are enabled or not


	//Returns true if its a paid app (look at the inspector options above)
	public static bool isPaidVersion { get { return (appType == AppTypes.Free_App) ? false : true; } }
	//Returns true if its a free app (look at the inspector options above)
	public static bool isFreeVersion { get { return (isPaidVersion) ? false : true; } }
	//Returns true if its for Amazon (look at the inspector options above)
	public static bool isForAmazon { get { return (buildTarget == BuildTargets.Android_Amazon) ? true : false ; } }
	public static bool isForSynapys { get { return (buildTarget == BuildTargets.Android_Synapsy) ? true : false ; } }
	public static bool isForUbiNuri { get { return (buildTarget == BuildTargets.Android_Ubinuri) ? true : false ; } }
	
	public static bool isForGoogle {get { return (buildTarget == BuildTargets.Android_Google) ? true : false ; } }
	
	public static bool isForiOS { get { return (buildTarget == BuildTargets.iOS_Apple) ? true : false; } }

	//Check if scores are stored online via facebook
	public static bool FacebookScores 
	{ 
		get {return false;}
	}
	
	#endregion

	public static bool checkPurchases {get { return true; } } //Determines if we are checking for purchases (for review builds etc.)

	/// <summary>
	/// License Checking and Tamper Ensuring stuff
	/// </summary>
	
	public static bool checkLicenseState()
	{

		if (licensePassed)
			return true;
	  	licensePassed = true;
	  	licenceStatus = string.Empty;
	  	return true;
	}
	
	public static Dictionary<string, string> getTokens (string response)
	{	
		Dictionary<string, string> strReturn = new Dictionary<string, string>();
		string[] toks = response.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
		foreach (string t in toks)
		{
			string[] tok = t.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
			strReturn[tok[0]] = tok.Length > 1 ? tok[1] : string.Empty;
		}
		return strReturn;
	}
	
	public static AndroidJavaObject currentActivity {
		get {
			if (_activity == null)
			{
			   var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			   _activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			}
			return _activity;
		}
	}
	
	#region this is just for games listing
	public static void saveUserName()
	{
		PlayerPrefs.SetString("username", Globals.userName);
	}
	public static void loadUserName()
	{
		Globals.userName = PlayerPrefs.GetString("username", Globals.userName);	
	}
	#endregion

	public static float Dpi
	{
	    get
	    {
	        if (Screen.dpi > 0)
	            return Screen.dpi;

	        return 108f;
	    }
	}

	public static float GetInches(float pixels)
	{
	    return pixels/Dpi;
	}

}
