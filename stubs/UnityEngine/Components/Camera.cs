// Stand-in for Unity 4's UnityEngine.Camera: no drawing, but real orthographic and perspective projection on the 480x800 screen.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;

		// Unity 4's older names.
		public bool isOrthoGraphic { get { return orthographic; } }
		public float fov { get { return fieldOfView; } }

		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera cam in Object.FindObjectsOfType<Camera>())
				{
					if (cam.enabled && cam.gameObject.activeInHierarchy && cam.gameObject.tag == "MainCamera")
					{
						return cam;
					}
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		// The camera rendering right now: nothing renders here, so there is none.
		public static Camera current { get { return null; } }

		// Half width and height of the view at a distance along the camera's forward axis.
		void HalfExtents(float distance, out float halfWidth, out float halfHeight)
		{
			halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
			halfWidth = halfHeight * aspect;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfWidth;
			float halfHeight;
			HalfExtents(local.z, out halfWidth, out halfHeight);
			float vx = (local.x / halfWidth + 1f) * 0.5f;
			float vy = (local.y / halfHeight + 1f) * 0.5f;
			return new Vector3(vx * pixelWidth, vy * pixelHeight, local.z);
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float halfWidth;
			float halfHeight;
			HalfExtents(position.z, out halfWidth, out halfHeight);
			Vector3 local = new Vector3((position.x / pixelWidth * 2f - 1f) * halfWidth, (position.y / pixelHeight * 2f - 1f) * halfHeight, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		// Starts on the near plane; perspective rays spread from the camera's position.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 onNear = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : onNear - transform.position;
			return new Ray(onNear, direction);
		}
	}
}
