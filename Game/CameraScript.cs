/*
 * Aims the camera from fixed rotations toward two targets. Each late update, a look point moves
 * 20% of the way toward the ball's position predicted 0.25 s ahead under gravity, or toward the
 * first target when there is no ball. The look point's height between the two targets picks an
 * eased blend of the two rotations.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
	[SerializeField]
	private Game_Script m_game;
	[SerializeField]
	private Transform m_target1;
	[SerializeField]
	private Transform m_target2;

	private CameraFrame m_frame1;
	private CameraFrame m_frame2;
	private Vector3 m_lookAt = Vector3.zero;

	#region Unity

	void Awake()
	{
		m_frame1 = new CameraFrame();
		m_frame1.camera = camera;
		m_lookAt = m_target1.transform.position;

		m_frame2 = new CameraFrame();
		m_frame2.camera = camera;

		UpdateFrames();
	}

	void UpdateFrames()
	{
		m_frame1.Location = transform.position;
		m_frame1.Target = m_target1.transform.position;
		m_frame1.BuildQuat();

		m_frame2.Location = transform.position;
		m_frame2.Target = m_target2.transform.position;
		m_frame2.BuildQuat();
	}

	// Use this for initialization
	void Start ()
	{
	
	}


	void LateUpdate()
	{
		UpdateFrames();

		if(m_game.Ball != null)
		{
			Vector3 pos = m_game.Ball.transform.position;
			Vector3 velocity = m_game.Ball.rigidbody.velocity;
			const float time = 0.25f;

			if(velocity.magnitude > 0.0f)
			{
				// look ahead at predicted ball path
				pos += velocity * time + 0.5f * Physics.gravity * time * time;
			}

			m_lookAt += (pos - m_lookAt) * 0.2f;
		}
		else
		{
			m_lookAt += (m_target1.transform.position - m_lookAt) * 0.2f;
		}

		float y1 = m_target1.transform.position.y;
		float y2 = m_target2.transform.position.y + 1.5f;
		// The blend is 0 at the first target's height and 1 at 1.5 above the second target's
		// height. It is clamped and eased before the slerp.
		float blend = (m_lookAt.y - y1) / (y2 - y1);

		blend = Utils.EaseInOut(Mathf.Clamp01(blend));

		transform.rotation =
			Quaternion.Slerp(
				m_frame1.m_Quat,
				m_frame2.m_Quat,
				blend);
	}
	#endregion
}
