/*
 * Drives a power bar made of three PlaneMesh parts and shows Power as a vertical slice of the
 * power mesh, starting at 0.25.
 */
using UnityEngine;

public class PowerBarScript : MonoBehaviour {
	private Vector3 v = new Vector3();

    [SerializeField] AnimationCurve m_speedCurve;
    [SerializeField] float m_duration = 2;

	public PlaneMesh	frame; 
	public PlaneMesh	target;
	public PlaneMesh	power;

	
	public float	Power { get; set; }		// actual value

	void Start () {
		setPower(0.25f);
	}

	void Update () {
	}

	public void setSize( float stroke_length )	{
		frame.setHeight(stroke_length);
		power.setHeight(stroke_length);
	}
	public void setPower( float fValue ) {
		if ( (power != null) && (frame != null)) {
			// Values outside 0–1 are clamped, so 1.4 shows a full bar; if power or frame is
			// unassigned, nothing changes, including Power.
			fValue = Mathf.Clamp01(fValue);
			power.verticalSlice(fValue);
			Power = fValue;
		}
	}
	public void setTarget( float fValue ) {
		if ( (target != null) && (frame != null) && (power != null) ) {
		}
	}

}
