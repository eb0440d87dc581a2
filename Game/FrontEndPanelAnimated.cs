/*
 * Drives a panel's four transitions with legacy Animation clips. Awake registers each assigned
 * clip on the Animation component under a fixed name before the base initialisation. runTransition
 * and setTransition play the clip for the requested transition. A transition counts as done once
 * nothing is playing.
 */
using UnityEngine;

[AddComponentMenu("Bluefield/Frontend/Panel Animated")]
[RequireComponent(typeof(Animation))]
public class FrontEndPanelAnimated : FrontEndPanel {

    public AnimationClip enterForwards;
    public AnimationClip leaveForwards;
    public AnimationClip enterBackwards;
    public AnimationClip leaveBackwards;

    private AnimationClip[] clips;
    private string[] clipName;

    void Awake()
    {
        addAnimations();
        InitialisePanel();
    }

    void addAnimations()
    {
        // Slot order must match the integer values of FrontEndPanelTransitionType, because the
        // transition is cast to an index into both arrays; unassigned slots are not added or
        // played.
        clips = new AnimationClip[4];
        clips[0] = enterForwards;
        clips[1] = leaveForwards;
        clips[2] = enterBackwards;
        clips[3] = leaveBackwards;
        clipName = new string[4];
        clipName[0] = "enterF";
        clipName[1] = "leaveF";
        clipName[2] = "enterB";
        clipName[3] = "leaveB";

        if (gameObject.animation != null)
        {
            // Keeps the component from starting a clip by itself when the object becomes active.
            gameObject.animation.playAutomatically = false;
            for (int i = 0; i < 4; i++)
            {
                if (clips[i] != null)
                {
                    gameObject.animation.AddClip(clips[i], clipName[i]);
                }
            }
        }
    }

    protected override void runTransition(FrontEndPanelTransitionType transition)
    {
        int i = (int)transition;
        if (clips != null && clips.Length > i && clips[i] != null)
        {
            gameObject.animation.Play(clipName[i]);
        }
    }

    protected override void setTransition(FrontEndPanelTransitionType transition, float fValue)
    {
        int i = (int)transition;
        if (clips != null && clips.Length > i && clips[i] != null)
        {
            gameObject.animation.Play(clipName[i]);
        }
    }

    protected override bool isTransitionFinished() { 
        if (gameObject.animation != null && gameObject.animation.isPlaying)
        {
            return false;
        }
        return true;
    }
}
