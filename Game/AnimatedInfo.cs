/*
 * Shows a short text popup that fades in, holds, then drifts and fades out before hiding itself.
 * Show sets the text and colour, activates the object and enters Spawn. Spawn, Display, FadeOut
 * and Dead then follow one another from the base class's per-frame update, sharing m_fTime as a
 * timer that each state resets on entry. The state objects are static and shared by every
 * AnimatedInfo, which works because the base class assigns Owner before each Enter and Execute.
 */
using UnityEngine;

public class AnimatedInfo : StateMachine<AnimatedInfo>
{
    public Vector3 startPos = new Vector3();
    public Vector3 endPos = new Vector3();
    public Color TargetColor = new Color(1.0f,1.0f,1.0f,1.0f);
    public float FadeInTime = 0.2f;
    public float DisplayTime = 1.0f;
    public float FadeOutTime = 0.5f;

    public Camera HudCamera { get; set; }
    private TextMesh m_text;
    private Color m_Color = new Color();

    private float m_fAlpha;
    private float m_fTime;
    /// <summary>
    /// Distance per second, applied only during FadeOut and scaled by Time.deltaTime.
    /// </summary>
    public Vector3 Velocity = new Vector3(0.0f, -200.0f, 0.0f);

    private void Awake() {
        m_text = GetComponent<TextMesh>();
        gameObject.SetActive (false);
    }

    private void Start() {
    }

    /// <summary>
    /// Clamps alpha into 0..1 and applies TargetColor with that alpha to the material. The clamped
    /// colour is kept in m_Color, and FadeOut's end check reads it.
    /// </summary>
    private void updateColor() {
        if (m_fAlpha < 0) {
            m_fAlpha = 0.0f;
        }
        if (m_fAlpha > 1.0f) {
            m_fAlpha = 1.0f;
        }
        m_Color = TargetColor;
        m_Color.a = m_fAlpha;
        if (renderer!=null)
            renderer.material.color = m_Color;
    }

    public void Show(string text, Color color, Camera hudCamera) {
        TargetColor = color;
        m_text.text = text;
        gameObject.SetActive (true);
        // HudCamera must be assigned before entering Spawn, because Spawn's Enter uses it to place
        // the text.
        HudCamera = hudCamera;
        ChangeState (Spawn);
    }
    // States
    public static state_Spawn Spawn = new state_Spawn();
    public static state_Display Display = new state_Display();
    public static state_FadeOut FadeOut = new state_FadeOut();
    public static state_Dead Dead = new state_Dead();

    public class state_Spawn : State<AnimatedInfo>
    {
        public override void Enter()
        {
            // Projects startPos to the screen through the main camera, then back to world space
            // through the HUD camera, reusing the screen z as depth, so the text appears over that
            // world point.
            Owner.transform.position = UnityEngine.Camera.mainCamera.WorldToScreenPoint(Owner.startPos);
            Owner.transform.position = Owner.HudCamera.ScreenToWorldPoint(Owner.transform.position);
            Owner.m_fAlpha = 0.0f;
            Owner.updateColor();
            Owner.m_fTime = 0.0f;
        }

        public override void Execute()
        {
            Owner.m_fTime += Time.deltaTime;
            // Alpha rises linearly to TargetColor.a over FadeInTime. With a = 1 and FadeInTime =
            // 0.2, alpha is 0.5 after 0.1 s and reaches 1 at 0.2 s, when Display starts.
            Owner.m_fAlpha = Owner.TargetColor.a * Owner.m_fTime / Owner.FadeInTime;
            Owner.updateColor();
            if (Owner.m_fAlpha >= Owner.TargetColor.a) {
                Owner.ChangeState(Display);
            }
        }

        public override void Exit()
        {
        }
    }

    public class state_Display : State<AnimatedInfo>
    {
        public override void Enter()
        {
            Owner.m_fTime = 0.0f;
        }

        public override void Execute()
        {
            Owner.m_fTime += Time.deltaTime;
            if (Owner.m_fTime > Owner.DisplayTime) {
                Owner.ChangeState(FadeOut);
            }
        }

        public override void Exit()
        {
        }
    }

    public class state_FadeOut : State<AnimatedInfo>
    {
        public override void Enter()
        {
            // The timer counts down in this state, so alpha falls from TargetColor.a towards zero
            // over FadeOutTime.
            Owner.m_fTime = Owner.FadeOutTime;
        }

        public override void Execute()
        {
            // prop is taken before the decrement, so the first frame keeps full alpha. With
            // FadeOutTime = 0.5, prop is 0.5 after 0.25 s. Once prop reaches zero or below,
            // updateColor clamps alpha to 0 and the check below moves to Dead.
            float prop = Owner.m_fTime / Owner.FadeOutTime;
            Owner.transform.position += Owner.Velocity * Time.deltaTime;
            Owner.m_fTime -= Time.deltaTime;
            Owner.m_fAlpha = Owner.TargetColor.a * prop;
            Owner.updateColor();
            if (Owner.m_Color.a <= 0) {
                Owner.ChangeState(Dead);
            }
        }

        public override void Exit()
        {
        }
    }

    public class state_Dead : State<AnimatedInfo>
    {
        public override void Enter()
        {
            Owner.gameObject.SetActive(false);
        }

        public override void Execute()
        {
        }

        public override void Exit()
        {
        }
    }
}
