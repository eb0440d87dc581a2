/*
 * Draws billboards from one shared mesh whose UVs point into an atlas holding m_numRotations views
 * per elevation. Each Update turns the camera's forward vector into a yaw. It loads the two
 * neighbouring views into the mesh's two UV sets, passes the blend fraction to the material, and
 * draws the mesh at every stored position facing the camera's flattened heading.
 */
using UnityEngine;
using System.Collections.Generic;


public class BillboardScript : MonoBehaviour 
{
	public Rect[] m_uvs;
	public int m_numRotations;
	public int m_numElevations;
	public Texture2D m_atlas;
	
	public List<Mesh> m_meshes;		// shared mesh, custom uvs
	public GameObject m_source;		// direction target
	public Material m_material;		// same for all
	public Camera m_camera;

	private Vector3[] m_instances;		// instance transforms
	private float m_rotationStep = 0.0f;

	private void Awake()
	{
		int instanceCount = 0;

		// random instances
		m_instances = new Vector3[instanceCount];
		for(int i = 0; i < instanceCount;i++)
		{
			Vector3 vInstance = new Vector3 ();
			vInstance.x = Random.Range(0,200) - 100;
			vInstance.z = Random.Range(0,200) - 100;

			m_instances[i] = vInstance; 
		}

		// Degrees covered by one atlas view; 8 rotations gives 45, and m_numRotations must be
		// above zero.
		m_rotationStep = 360.0f / m_numRotations;

		// set default camera
		if (m_camera == null)
			m_camera = Camera.mainCamera;
	}

	public Vector2[] getUVs(int rotation, int elevation)
	{
		// Atlas rects are stored row by row, so rotation 2 of elevation 1 with 8 rotations is
		// index 10; vertices go top-left, top-right, bottom-left, bottom-right.
		Rect uv = m_uvs [elevation * m_numRotations + rotation];

		Vector2[] uvs = new Vector2[4];
		uvs [0] = new Vector2 (uv.x, uv.y+uv.height);
		uvs [1] = new Vector2 (uv.x+uv.width, uv.y+uv.height);
		uvs [2] = new Vector2 (uv.x, uv.y);
		uvs [3] = new Vector2 (uv.x+uv.width, uv.y);

		return uvs;
	}

	public void setDirection(Vector3 vDirection)
	{
		// determine Y rotation around source
		float yAngle = Mathf.Atan2(vDirection.x, vDirection.z) * Mathf.Rad2Deg;
		if (yAngle < 0)
			yAngle = 360 + yAngle;

		// offset from base index
		int baseIndex = (int)(yAngle / m_rotationStep);
		baseIndex = Mathf.Clamp (baseIndex, 0, m_numRotations-1);			// safety
		float offset = (yAngle - (baseIndex * m_rotationStep)) / m_rotationStep;

		m_meshes [0].uv = getUVs (baseIndex, 0);

		baseIndex += 1;
		// Wraps so the last view blends into view 0.
		if (baseIndex >= m_numRotations)
			baseIndex = 0;

		m_meshes [0].uv1 = getUVs (baseIndex, 0);

		if (m_material != null)
			m_material.SetFloat ("_BlendValue", offset);
	}

	void Update()
	{
		Vector3 vCamForward = m_camera.transform.forward;
		setDirection (vCamForward);

		vCamForward.y = 0.0f;
		vCamForward.Normalize ();
		Quaternion quat = Quaternion.LookRotation (vCamForward);

		foreach(Vector3 instance in m_instances)
		{
			Graphics.DrawMesh(m_meshes[0], instance, quat, m_material,0);
		}
	}
}
