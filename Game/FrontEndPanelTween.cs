/*
 * Runs a panel's open and close transitions with four optional tween components, one each for
 * entering or leaving while going forwards or backwards. runTransition picks the tween for the
 * transition type, clears the finished flag and plays it. isTransitionFinished then reports false
 * until OnTweenComplete sets the flag again. Entering transitions first restore the transform
 * captured in InitialisePanel. When the matching tween is null the flag is left as it was, so the
 * transition reads as finished unless an earlier tween is still running.
 */
using UnityEngine;

[AddComponentMenu("CyraRel/Frontend/Panel Tweened")]
public class FrontEndPanelTween : FrontEndPanel
{
    [SerializeField]
    private TweenBase m_enterForwards;
    
    [SerializeField]
    private TweenBase m_leaveForwards;
    
    [SerializeField]
    private TweenBase m_enterBackwards;
    
    [SerializeField]
    private TweenBase m_leaveBackwards;
    
    /// <summary>
    /// Captured once in InitialisePanel; entering transitions snap back to it, so each enter tween
    /// starts from the same pose however the last leave tween left the panel.
    /// </summary>
    Vector3 m_defaultPosition;
    Vector3 m_defaultScale;
    Quaternion m_defaultRotation;
    
    /// <summary>
    /// Starts true, so a panel that has played no tween counts as finished.
    /// </summary>
    bool m_transitionFinished = true;

    protected override void InitialisePanel()
    {
        base.InitialisePanel();
        
        m_defaultScale      = transform.localScale;
        m_defaultPosition   = transform.localPosition;
        m_defaultRotation   = transform.localRotation;
    }
    
    void RestoreToDefaultPosition()
    {
        transform.localScale        = m_defaultScale;
        transform.localRotation     = m_defaultRotation;
        transform.localPosition     = m_defaultPosition;        
    }

    void OnTweenComplete()
    {
        m_transitionFinished = true;
    }

    protected override void runTransition(FrontEndPanelTransitionType transition)
    {    
        switch (transition) 
        {
        case FrontEndPanelTransitionType.EnterForwards:
            if (m_enterForwards != null)
            {
                RestoreToDefaultPosition();
                
                m_transitionFinished = false;
                m_enterForwards.Play();
            }
            break;
            
        case FrontEndPanelTransitionType.LeaveForwards:
            if (m_leaveForwards != null)
            {
                m_transitionFinished = false;
                m_leaveForwards.Play();
            }
            break;
            
        case FrontEndPanelTransitionType.EnterBackwards:
            if (m_enterBackwards != null)
            {
                RestoreToDefaultPosition();
                
                m_transitionFinished = false;
                m_enterBackwards.Play();
            }
            break;
            
        case FrontEndPanelTransitionType.LeaveBackwards:
            if (m_leaveBackwards != null)
            {
                m_transitionFinished = false;
                m_leaveBackwards.Play();
            }
            break;
        }   
    }
    
    protected override bool isTransitionFinished()
    {
        return m_transitionFinished;
    }
    
    protected override void setTransition(FrontEndPanelTransitionType transition, float fValue)
    {       
        base.setTransition(transition, fValue);
    }
}
