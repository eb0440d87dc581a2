/*
 * Thin static wrapper over native Flurry functions linked into the iOS player through __Internal.
 * Every public method checks for RuntimePlatform.IPhonePlayer first and otherwise returns without
 * calling native code, so the same calls can be made in the editor and on other platforms. The
 * parameter methods flatten alternating key and value arguments into two comma-separated strings
 * before passing them across.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class FlurryManager : MonoBehaviour {

	#region native methods
	[DllImport ("__Internal")]
	private static extern void _connect(string appId);
	
	[DllImport ("__Internal")]
	private static extern void _setUserId(string uid);

	[DllImport ("__Internal")]
	private static extern void _setAge(int age);	

	[DllImport ("__Internal")]
	private static extern void _setGender(string gender);

	[DllImport ("__Internal")]
	private static extern void _logEvent(string eventName, bool isTimed);
	
	[DllImport ("__Internal")]
	private static extern void _logEventWihParams(string eventName, string keys, string values, bool isTimed);
	
	[DllImport ("__Internal")]
	private static extern void _endTimedEvent(string eventName, string keys, string values);
	#endregion

	public static void FlurryConnect(string appId) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			Debug.Log("FLURRY INITIALIZING");
			_connect(appId);
		}
	}
	
	public static void setUserId(string uid) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_setUserId(uid);
		}
	}

	public static void setAge(int age) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_setAge(age);
		}
	}

	public static void setGender(FlurryGender gender) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {	
			// FEMALE maps to "f" and every other value maps to "m".
			if(gender == FlurryGender.FEMALE) _setGender("f");
			else _setGender("m");
		}
	}

	public static void logEvent(string eventName) {
		logEvent(eventName, false);
	}

	public static void logEvent(string eventName, bool isTimed) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_logEvent(eventName, isTimed);
		}
	}
	
	public static void logTimedEventWihParams(string eventName, params string[] values) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {	
			string valueList = string.Empty;
			string keyList = string.Empty;
			bool awaitingValue = false;
			// Even indices are keys and odd indices are values: ("who","me","why","test") gives
			// keys "who,why" and values "me,test". No comma goes before the first key (index 0) or
			// the first value (index 1); with an odd count the last key has no value.
			for(int i = 0; i < values.Length; i++) {
				if(!awaitingValue) {
					if(i != 0) {
						keyList += ",";
					}
					keyList += values[i];
					awaitingValue = true;
				} else {
					if(i !=1) {
						valueList += ",";	
					}
					valueList += values[i];
					awaitingValue = false;
				}
			}
		
			// Passes isTimed as true, unlike logEventWihParams, which passes false.
			_logEventWihParams(eventName, keyList, valueList, true);
		}
	}

	public static void logEventWihParams(string eventName, params string[] values) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			string valueList = string.Empty;
			string keyList = string.Empty;
			bool awaitingValue = false;
			for(int i = 0; i < values.Length; i++) {
				if(!awaitingValue) {

					if(i != 0) {
						keyList += ",";
					}
					keyList += values[i];
					awaitingValue = true;
				} else {
					if(i !=1) {
						valueList += ",";	
					}
					valueList += values[i];
					awaitingValue = false;
				}
			}
			_logEventWihParams(eventName, keyList, valueList, false);
		}
	}
	
	public static void endTimedEvent(string eventName,params string[] values) {
		if(Application.platform == RuntimePlatform.IPhonePlayer) {	
			string valueList = string.Empty;
			string keyList = string.Empty;
			bool awaitingValue = false;
			// Uses the same pairing as logTimedEventWihParams, so
			// endTimedEvent("E","hello","params") sends the key "hello" and the value "params".
			for(int i = 0; i < values.Length; i++) {
				if(!awaitingValue) {
					if(i != 0) {
						keyList += ",";
					}
					keyList += values[i];
					awaitingValue = true;
				} else {
					if(i !=1) {
						valueList += ",";	
					}
					valueList += values[i];
					awaitingValue = false;
				}
			}
			// With no extra arguments, both lists are empty strings.
			_endTimedEvent(eventName,keyList, valueList);
		}
	}
}
