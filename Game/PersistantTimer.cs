/*
 * Keeps one timer that survives scene loads. It shows, on optional TextMesh labels, the seconds
 * since the last StartTimer and two recorded lap times. Times come from Time.realtimeSinceStartup,
 * so they keep running while Time.timeScale is zero.
 */
using UnityEngine;

public class PersistantTimer : MonoBehaviour {
    [SerializeField]
    private TextMesh m_timeLbl;
    [SerializeField]
    private TextMesh m_elapsedLbl0;
    [SerializeField]
    private TextMesh m_elapsedLbl1;

    private float m_start;
    private float m_elapsed0;
    private float m_elapsed1;

    private static PersistantTimer m_timer = null;

    public static PersistantTimer Instance {
        get { return m_timer; }
    }

    private void Awake() {
        // A second copy destroys itself, so Instance keeps referring to the first one.
        if (m_timer == null) {
            m_timer = this;
            DontDestroyOnLoad(gameObject);
        } else
            Destroy(gameObject);
    }

	private void Start () {
        StartTimer();
	}
	
	private void Update () {
        if (m_timeLbl != null) {
            m_timeLbl.text = string.Format("{0:0.00}", (getTime() - m_start));
        }

        if (m_elapsedLbl0 != null) {
            m_elapsedLbl0.text = string.Format("{0:0.00}", m_elapsed0);
        }

        if (m_elapsedLbl1 != null) {
            m_elapsedLbl1.text = string.Format("{0:0.00}", m_elapsed1);
        }
	}

    public float getTime() {
        return Time.realtimeSinceStartup;
    }

    public void StartTimer() {
        m_start = getTime();
    }

    /// <summary>
    /// Index 0 records into the first slot. Any other index, including a negative one, records into
    /// the second.
    /// </summary>
    public void EndTimer(int index) {
        if (index == 0) {
            m_elapsed0 = getTime() - m_start;
        }else {
            m_elapsed1 = getTime() - m_start;
        }
    }
}
