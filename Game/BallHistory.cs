/*
 * Records the object's position and rotation into a fixed buffer of 300 samples, and later replays
 * them by interpolating between the recorded frames. Each LateUpdate stores one sample while
 * recording is on, stamped with a running time, and stops silently once the buffer is full.
 * StartRecording clears the buffer and starts capture. StartPlayback saves the rigidbody's
 * velocity and spin, makes the body kinematic and stops capture. PlayTime then drives the pose,
 * and EndPlayback places the ball at the newest sample, restores its motion and resumes recording.
 */
using UnityEngine;

public class BallHistory : MonoBehaviour
{
	private int m_recordIndex;

	private int m_playIndex;

	private const int c_sampleSize = 300;

	private bool m_recording;

	private float m_time;

	private Vector3 m_velocity;

	private Vector3 m_spin;

	private float m_playTime;

	public BallHistory.BallTransform[] Samples
	{
		get;
		private set;
	}

	public float PlayTime
	{
		get
		{
			return this.m_playTime;
		}
		set
		{
			// The cursor walks back and then forward from where it last stopped, so nearby
			// successive times cost only a few steps. Example: with samples at 0, 0.02 and 0.04
			// and a value of 0.03, the index lands on 1, giving t = (0.03 - 0.02) / 0.02 = 0.5.
			while (this.m_playIndex > 0 && this.Samples[this.m_playIndex].m_time > value)
			{
				this.m_playIndex--;
			}
			while (this.m_playIndex + 1 < this.m_recordIndex && this.Samples[this.m_playIndex + 1].m_time < value)
			{
				this.m_playIndex++;
			}
			// At the newest sample there is no next sample to blend toward, so the pose snaps to
			// it.
			if (this.m_playIndex == this.m_recordIndex - 1)
			{
				base.transform.position = this.Samples[this.m_playIndex].m_position;
				base.transform.rotation = this.Samples[this.m_playIndex].m_rotation;
			}
			else
			{
				float t = (value - this.Samples[this.m_playIndex].m_time) / (this.Samples[this.m_playIndex + 1].m_time - this.Samples[this.m_playIndex].m_time);
				base.transform.position = Vector3.Lerp(this.Samples[this.m_playIndex].m_position, this.Samples[this.m_playIndex + 1].m_position, t);
				base.transform.rotation = Quaternion.Slerp(this.Samples[this.m_playIndex].m_rotation, this.Samples[this.m_playIndex + 1].m_rotation, t);
			}
			this.m_playTime = value;
		}
	}

	public float RecordTime
	{
		get
		{
			// This is the timestamp of the newest sample, or 0 when nothing is recorded.
			return (this.m_recordIndex <= 0) ? 0f : this.Samples[this.m_recordIndex - 1].m_time;
		}
	}

	public float ReplayStartTime
	{
		get;
		set;
	}

	private void Start()
	{
		// Samples stays null until Start runs.
		this.Samples = new BallHistory.BallTransform[c_sampleSize];
		for (int i = 0; i < c_sampleSize; i++)
		{
			this.Samples[i] = default(BallHistory.BallTransform);
		}
	}

	public void Reset()
	{
		// m_time keeps running across resets, so the replay of the next recording starts from the
		// newest sample of the last one.
		this.ReplayStartTime = this.RecordTime;
		this.m_playIndex = 0;
		this.m_recordIndex = 0;
	}

	public void StartRecording()
	{
		this.Reset();
		this.m_recording = true;
	}

	private void LateUpdate()
	{
		if (this.m_recordIndex < c_sampleSize && this.m_recording)
		{
			this.Samples[this.m_recordIndex].m_position = base.transform.position;
			this.Samples[this.m_recordIndex].m_rotation = base.transform.rotation;
			this.Samples[this.m_recordIndex].m_time = this.m_time;
			// The sample takes the time before it advances, so the first sample after a Reset
			// carries the time left by the previous recording.
			this.m_time += Time.deltaTime;
			this.m_recordIndex++;
		}
	}

	public void StartPlayback(bool auto)
	{
		// The velocity and spin are captured here so EndPlayback can resume the throw after the
		// kinematic replay.
		this.m_velocity = base.rigidbody.velocity;
		this.m_spin = base.rigidbody.angularVelocity;
		base.rigidbody.isKinematic = true;
		this.m_recording = false;
	}

	public void EndPlayback()
	{
		// With no samples the ball is not moved, but recording is still switched back on.
		if (this.m_recordIndex > 0)
		{
			base.transform.position = this.Samples[this.m_recordIndex - 1].m_position;
			base.transform.rotation = this.Samples[this.m_recordIndex - 1].m_rotation;
			base.rigidbody.isKinematic = false;
			// Zeroing the velocity first makes the VelocityChange force set the velocity to
			// exactly the saved value.
			base.rigidbody.velocity = Vector3.zero;
			base.rigidbody.AddForce(this.m_velocity, ForceMode.VelocityChange);
			base.rigidbody.angularVelocity = this.m_spin;
		}
		this.m_recording = true;
	}

	public struct BallTransform
	{
		public Vector3 m_position;

		public Quaternion m_rotation;

		public float m_time;
	}
}
