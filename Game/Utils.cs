using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public static class Utils
{
	
	public static void FaceCamera(GameObject obj, Camera cam)
	{
		Vector3 camForward = cam.transform.position - obj.transform.position;
		camForward.Normalize();
		obj.transform.rotation = Quaternion.LookRotation(camForward);
	}
	
	public static void FaceAwayFromCamera(GameObject obj, Camera cam)
	{
		Vector3 camForward = obj.transform.position - cam.transform.position;
		camForward.Normalize();
		obj.transform.rotation = Quaternion.LookRotation(camForward);
	}
	
	// Searches through the heirarchy for all cameras, and returns
	// the first one to match the Layermask, or the first camera (if none of the layermasks match)
	public static Camera FindCamera(Transform transform)
	{
		return FindCamera(transform, 0);
	}
	
	// Searches for a camera with a matching culling mask
	public static Camera FindCamera(Transform transform, int layerMask)
	{
		Transform parent = transform.parent;
		Camera camera = null;
		for(; parent != null; parent = parent.transform.parent)
		{
			Camera[] camsarray = parent.GetComponentsInChildren<Camera>(true);
			if(camsarray != null)
			{
				foreach(Camera cam in camsarray)
				{
					if(camera == null) 
						camera = cam; // gets the first camera if we need it.
					if((cam.cullingMask & layerMask) != 0)
					{
						return cam;	
					}
				}	
			}
		}
		// Last, drop down to the first camera we can find as a last resort.
		if(layerMask != 0)
		{
			UnityEngine.Object[] cams = GameObject.FindObjectsOfType(typeof(UnityEngine.Camera));
			if(cams != null)
			{
				foreach(UnityEngine.Object obj in cams)
				{
					if(obj is Camera)
					{
						Camera cam = obj as Camera;
						if((cam.cullingMask & layerMask) != 0)
						{
							return cam;	
						}
					}
				}
			}
		}
		if(camera != null) // the first camera we found
			return camera;
		return Camera.mainCamera;
	}

    public static bool HasComponent<T>(GameObject obj) where T : Component
    {
        if (obj != null)
        {
            UnityEngine.Object component = obj.GetComponent<T>();
            if (component != null)
                return true;
            return false;
        }
        return false;
    }

	// requires .Net 3.5 or above
	public static T GetInterface<T>(GameObject gameObject) where T : class
	{
		Component[] components = gameObject.GetComponents<Component>();
		foreach(Component component in components)
		{
			T obj = component as T;
			if(obj != null)
			return obj;
		}
		return default(T);
	}
	
	public static string FormatDistance(float distance)
	{
		// Above 10 whole metres, 1 to 10 at most two decimals, below 1 in truncated centimetres:
		// 0.456 gives "45cm". Values from 10.0 to 10 inclusive take the second branch.
		if(distance > 10)
		{
			return string.Format("{0}m", (int)distance);
		}
		else if(distance >= 1)
		{
			return string.Format("{0:#.##}m", distance);
		}
		else
		{
			return string.Format("{0}cm", (int)(distance*100));
		}
	}
	
	// ease in/out function that accentuates values around 0.5 (by a factor of 0 - 1 - 0)
	public static float EaseInOut(float t)
	{
		t = 3*(t*t) - 2*(t*t*t);
		return t;
	}
	
	// Generalised ease in/out which is both continuous in the range 0 to 1, inclusive.
	// auto-increments time
	public static float EaseInOut(ref float time, float duration)
	{
		float t;
		// Default case - don't want transition
		if(duration <= 0)
		{
			return 1.0f;
		}
		// Update time
		time += Time.deltaTime;
		if(time > duration)
			time = duration; // Catch time period, auto-set to max so we don't have lots of incrementing
		
		t = time/duration;	// ease the in/out
		// -2*t^3 + 3*t^2 is an ease-in/out function that
		// is 0 < t < 1, 0 < s < 1
		// is smooth and C1 (tangent matches when comparing section ends)
		// is near linear between t=0.4 and t=0.6
		t = 3*(t*t) - 2*(t*t*t);
		return t;
	}

	// Set the layer recursively on all game objects.
	public static void SetLayer(LayerMask newLayer, GameObject obj)
	{
		obj.layer = (int)newLayer;
		for(int i = 0; i < obj.transform.GetChildCount(); i++)
		{
			Utils.SetLayer(newLayer, obj.transform.GetChild(i).gameObject);
		}
	}
	
	// Sets layer recursively when a game object matches a given layer
	public static void SetLayer(LayerMask newLayer, GameObject obj, LayerMask oldLayer)
	{
		// Only change the layer if it matches the old layer
		if(obj.layer == (int)oldLayer) obj.layer = newLayer;
		
		// Recursive call
		for(int i = 0; i < obj.transform.GetChildCount(); i++)
		{
			Utils.SetLayer(newLayer, obj.transform.GetChild(i).gameObject, oldLayer);
		}
	}
	
	// This method gets immediate children of a gameobject.
	public static List<T> GetImmediateChildren<T>(GameObject parent) where T : Component
	{
		return GetImmediateChildren<T>(parent, true);
	}
	
	// This method gets immediate children of a gameobject.
	public static List<T> GetImmediateChildren<T>(GameObject parent, bool includeInactive) where T : Component
	{
		T[] components = parent.GetComponentsInChildren<T>(includeInactive);
		List<T> temp = new List<T>();
		foreach(T component in components)
		{
			if(component.transform.parent == parent.transform)
			{
				temp.Add(component);
			}
		}
		return temp;
	}

	// Tweening functions
	public static void TweenPosition(GameObject gobj, Vector3 dest, float time, iTween.EaseType easeType, bool isLocal, GameObject completetarget, string completemethod)
	{
		Hashtable parameters = new Hashtable();
		parameters["position"] = dest;
		parameters["islocal"] = isLocal;
		parameters["time"] = time;
		parameters["easetype"] = easeType;
		parameters["looptype"] = iTween.LoopType.none;
		parameters["oncomplete"] = completemethod;
		parameters["oncompletetarget"] = completetarget;
		iTween.MoveTo(gobj, parameters);
	}
	
	public static void TweenRotation(GameObject gobj, Vector3 dest, float time, iTween.EaseType easeType, bool isLocal, GameObject completetarget, string completemethod)
	{
		Hashtable parameters = new Hashtable();
		parameters["rotation"] = dest;
		parameters["islocal"] = isLocal;
		parameters["time"] = time;
		parameters["easetype"] = easeType;
		parameters["looptype"] = iTween.LoopType.none;
		parameters["oncomplete"] = completemethod;
		parameters["oncompletetarget"] = completetarget;
		iTween.RotateTo(gobj, parameters);
	}

	// A variant on standard find component - this one ascends upwards to find it.
	public static T FindParentComponent<T> ( this GameObject obj ) where T : MonoBehaviour
	{
		for (Transform check = obj.transform; check != null; check = check.parent)
		{
			T component = check.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return null;
	}
}
