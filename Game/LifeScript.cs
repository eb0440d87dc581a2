/*
 * Plays a death clip on a life icon when it is removed, and reactivates the icon with an award
 * clip when it is awarded, playing each clip by name.
 */
using UnityEngine;

public class LifeScript : MonoBehaviour {
    [SerializeField] Animation m_life;
    [SerializeField] AnimationClip m_deathAnim;
    [SerializeField] AnimationClip m_awardAnim;

    public void Remove()
    {
        if (m_deathAnim != null && m_life != null)
        {
            m_life.Play(m_deathAnim.name);
        }
    }

    public void Award()
    {
        gameObject.SetActive(true);
        if (m_awardAnim != null && m_life != null)
        {
            m_life.Play(m_awardAnim.name);
        }
    }
}
