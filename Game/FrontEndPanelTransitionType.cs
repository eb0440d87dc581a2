/*
 * Four panel transitions, each entering or leaving, either forwards or backwards.
 */
using UnityEngine;

public enum FrontEndPanelTransitionType
{
    EnterForwards,
    LeaveForwards,
    EnterBackwards,
    LeaveBackwards
}
