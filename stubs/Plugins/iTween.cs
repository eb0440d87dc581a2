// Stand-in for the iTween tweening library (MoveTo / RotateTo driven by a Hashtable of arguments).
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// MoveTo / RotateTo add one of these to the target; it moves or turns the target over "time"
/// seconds of Time.deltaTime with the chosen easing, then sends "oncomplete" to
/// "oncompletetarget" (or the target itself) and removes itself. Argument names ignore case.
/// Keys read: position / rotation (Vector3, or a Transform to copy), time, easetype, islocal,
/// oncomplete, oncompletetarget; looptype can only be none (one pass).
/// </summary>
public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutQuad
	}

	public enum LoopType
	{
		none
	}

	private enum Kind
	{
		Move,
		Rotate
	}

	private Kind m_kind;
	private Vector3 m_fromPosition;
	private Vector3 m_toPosition;
	private Quaternion m_fromRotation;
	private Quaternion m_toRotation;
	private float m_time;
	private float m_elapsed;
	private EaseType m_easeType;
	private bool m_isLocal;
	private string m_onComplete;
	private GameObject m_onCompleteTarget;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Move);
		Transform transform = target.transform;
		tween.m_fromPosition = tween.m_isLocal ? transform.localPosition : transform.position;
		object position = Argument(args, "position");
		if (position is Transform)
		{
			Transform goal = (Transform)position;
			tween.m_toPosition = tween.m_isLocal ? goal.localPosition : goal.position;
		}
		else
		{
			tween.m_toPosition = (Vector3)position;
		}
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		iTween tween = Launch(target, args, Kind.Rotate);
		Transform transform = target.transform;
		tween.m_fromRotation = tween.m_isLocal ? transform.localRotation : transform.rotation;
		object rotation = Argument(args, "rotation");
		if (rotation is Transform)
		{
			Transform goal = (Transform)rotation;
			tween.m_toRotation = tween.m_isLocal ? goal.localRotation : goal.rotation;
		}
		else
		{
			tween.m_toRotation = FromEuler((Vector3)rotation);
		}
	}

	private static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_kind = kind;
		tween.m_time = Convert.ToSingle(Argument(args, "time") ?? 1f);
		tween.m_easeType = (EaseType)(Argument(args, "easetype") ?? EaseType.linear);
		tween.m_isLocal = Convert.ToBoolean(Argument(args, "islocal") ?? false);
		tween.m_onComplete = (string)Argument(args, "oncomplete");
		tween.m_onCompleteTarget = (GameObject)Argument(args, "oncompletetarget") ?? target;
		return tween;
	}

	private static object Argument(Hashtable args, string key)
	{
		foreach (DictionaryEntry entry in args)
		{
			if (string.Equals((string)entry.Key, key, StringComparison.OrdinalIgnoreCase))
			{
				return entry.Value;
			}
		}
		return null;
	}

	// Unity's Euler order: z, then x, then y.
	private static Quaternion FromEuler(Vector3 euler)
	{
		return Quaternion.AngleAxis(euler.y, new Vector3(0f, 1f, 0f))
			* Quaternion.AngleAxis(euler.x, new Vector3(1f, 0f, 0f))
			* Quaternion.AngleAxis(euler.z, new Vector3(0f, 0f, 1f));
	}

	private float Ease(float t)
	{
		switch (m_easeType)
		{
		case EaseType.easeInOutQuad:
			return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
		default:
			return t;
		}
	}

	private void Update()
	{
		m_elapsed += Time.deltaTime;
		float t = m_time > 0f ? Mathf.Clamp01(m_elapsed / m_time) : 1f;
		float eased = Ease(t);

		if (m_kind == Kind.Move)
		{
			Vector3 position = m_fromPosition + (m_toPosition - m_fromPosition) * eased;
			if (m_isLocal)
			{
				transform.localPosition = position;
			}
			else
			{
				transform.position = position;
			}
		}
		else
		{
			Quaternion rotation = Quaternion.Slerp(m_fromRotation, m_toRotation, eased);
			if (m_isLocal)
			{
				transform.localRotation = rotation;
			}
			else
			{
				transform.rotation = rotation;
			}
		}

		if (t >= 1f)
		{
			if (!string.IsNullOrEmpty(m_onComplete))
			{
				m_onCompleteTarget.SendMessage(m_onComplete);
			}
			Destroy(this);
		}
	}
}
