/*
 * Runs an instant replay of the ball from up to m_numCamerasToShow random child CameraPos views.
 * Play saves the main camera pose and starts a flash on the shared HUD fader. Each fade-out moves
 * the camera to an unused view and rewinds the ball history, and Update then plays the history in
 * slow motion until a click, the watch timer or the end of the recording. The Finished state
 * restores the camera, sets Finished and fades back in.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReplayScript : MonoBehaviour {
    public enum ReplayState
    {
        Idle,
        SwitchCamera,
        WatchBall,
        Finished
    }

    [SerializeField] CameraScript   m_camera;
    [SerializeField] AudioClip      m_cameraShutter;

    ReplayState                 m_state = ReplayState.Finished;
    CameraPos[]			        m_positions;
    List<CameraPos>             m_cameraPos;
    float                       m_timer;
    int                         m_count;
    Vector3                     m_camPos;
    Quaternion                  m_camRot;

    [SerializeField] float      m_flashTime = 0.1f;

    [SerializeField] float      m_burnTime = 0.8f;          // time camera is 'bright'
    [SerializeField] float      m_watchTimer = 0.5f;
    [SerializeField] float      m_slowMoSpeed = 0.5f;
    [SerializeField] int        m_numCamerasToShow = 2;
    
    public bool Finished { get; private set; }
    public BasketBall_Script Ball { get { return Game_Script.Instance.Ball; } }

	void Start () {

        HudEventsScript.Instance.Fader.OnFadedOut += OnFadedOut;
        HudEventsScript.Instance.Fader.OnFadedIn += OnFadedIn;

        // Collected once; Play copies them into m_cameraPos so that views removed during one
        // replay are available again the next time.
        m_positions = GetComponentsInChildren<CameraPos>();
        m_state = ReplayState.Idle;
	}

    void ChangeState(ReplayState newState)
    {
        switch (newState)
        {
            case ReplayState.SwitchCamera :
                HudEventsScript.Instance.Fader.Play(m_flashTime, m_burnTime);
                AudioSource.PlayClipAtPoint(m_cameraShutter, Vector3.zero);
                break;

            case ReplayState.WatchBall :
                m_timer = m_watchTimer;
                break;
        }
        m_state = newState;
    }

    void Update()
    {
        switch (m_state)
        {
            case ReplayState.SwitchCamera:  // let events handle state
                break;

            case ReplayState.WatchBall :
                if (HudEventsScript.Instance.Fader.Finished)
                {
                    // Counts only once the flash is over; 0.5 s of watching at speed 0.5 replays
                    // 0.25 s of recorded history.
                    Ball.History.PlayTime += Time.deltaTime * m_slowMoSpeed;
                    m_timer -= Time.deltaTime;
                }

                // A click ends the replay at once and skips any remaining views.
                if (Input.GetMouseButtonUp(0))
                {
                    ChangeState(ReplayState.Finished);
                }
                else if (m_timer < 0 || Ball.History.PlayTime >= Ball.History.RecordTime)
                {
                    m_count++;
                    // With 2 views to show, the first view ends at count 1 and switches, and the
                    // second ends at 2 and finishes; Count > 0 keeps a position available for the
                    // next fade-out.
                    if (m_cameraPos.Count > 0 && m_count < m_numCamerasToShow) {
                        ChangeState(ReplayState.SwitchCamera);
                    }
                    else {
                        ChangeState(ReplayState.Finished);
                    }
                }
                break;

            case ReplayState.Finished :
                m_camera.transform.position = m_camPos;
                m_camera.transform.rotation = m_camRot;
                m_camera.enabled = true;
                Finished = true;
                HudEventsScript.Instance.Fader.FadeIn();
                ChangeState(ReplayState.Idle);
                break;
        }
    }

    public void Play()
    {
        Finished = false;
        m_cameraPos = new List<CameraPos>(m_positions);
        // The pose is saved before the camera is disabled so the Finished state can put it back.
        m_camPos = m_camera.transform.position;
        m_camRot = m_camera.transform.rotation;
        m_camera.enabled = false;
        m_count = 0;

        ChangeState(ReplayState.SwitchCamera);
    }

	// fader has faded out, update camera position and start the replay
    void OnFadedOut()
    {
	    int index = UnityEngine.Random.Range( 0, m_cameraPos.Count ) ;
	    CameraPos cameraPos = m_cameraPos[ index ];
	    // Removing the chosen position keeps a view from repeating within one replay.
	    m_cameraPos.RemoveAt(index);

        m_camera.transform.position = cameraPos.transform.position;
        m_camera.transform.rotation = cameraPos.transform.rotation;
        Ball.History.PlayTime = Ball.History.ReplayStartTime;

        ChangeState(ReplayState.WatchBall);
    }

    void OnFadedIn()
    {
    }
}
