using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[Serializable]
public class StateTransition
{
    [SerializeField]
    public string EventID;

    [SerializeField]
    public string StateID;
}
