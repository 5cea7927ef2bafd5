// Stand-in for Unity's Camera and Screen: a 1280 x 720 screen and the real projection math (perspective and orthographic) between world, viewport and screen points; nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}
	}

	/// <summary>
	/// As in Unity: the camera looks along its transform's forward (scale is ignored), viewport and screen
	/// origins are bottom-left, and the z of a viewport or screen point is the distance along forward.
	/// </summary>
	public class Camera : Behaviour
	{
		[SerializeField] private float m_FieldOfView = 60f;
		[SerializeField] private bool m_Orthographic;
		[SerializeField] private float m_OrthographicSize = 5f;
		[SerializeField] private float m_NearClipPlane = 0.3f;
		[SerializeField] private float m_FarClipPlane = 1000f;
		[SerializeField] private Rect m_Rect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] private float m_Depth;
		[SerializeField] private int m_CullingMask = -1;
		// A set aspect; 0 means the aspect of the pixel rect.
		[SerializeField] private float m_Aspect;

		/// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
		}

		/// <summary>The enabled cameras of active objects, by depth.</summary>
		public static Camera[] allCameras
		{
			get { return Object.FindObjectsOfType<Camera>().OrderBy(c => c.depth).ToArray(); }
		}

		/// <summary>The vertical field of view in degrees.</summary>
		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public bool orthographic
		{
			get { return m_Orthographic; }
			set { m_Orthographic = value; }
		}

		/// <summary>Half the view's height in world units, when orthographic.</summary>
		public float orthographicSize
		{
			get { return m_OrthographicSize; }
			set { m_OrthographicSize = value; }
		}

		public float nearClipPlane
		{
			get { return m_NearClipPlane; }
			set { m_NearClipPlane = value; }
		}

		public float farClipPlane
		{
			get { return m_FarClipPlane; }
			set { m_FarClipPlane = value; }
		}

		/// <summary>The part of the screen drawn on, in 0..1 of the screen.</summary>
		public Rect rect
		{
			get { return m_Rect; }
			set { m_Rect = value; }
		}

		public float depth
		{
			get { return m_Depth; }
			set { m_Depth = value; }
		}

		public int cullingMask
		{
			get { return m_CullingMask; }
			set { m_CullingMask = value; }
		}

		/// <summary>Width over height: the pixel rect's unless set.</summary>
		public float aspect
		{
			get
			{
				if (m_Aspect > 0f)
				{
					return m_Aspect;
				}
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { m_Aspect = value; }
		}

		/// <summary>The rect in screen pixels.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = Screen.width, h = Screen.height;
				return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
			}
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = HalfHeight(local.z);
			float halfWidth = halfHeight * aspect;
			return new Vector3(0.5f + local.x / (2f * halfWidth), 0.5f + local.y / (2f * halfHeight), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = HalfHeight(position.z);
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * halfWidth, (position.y - 0.5f) * 2f * halfHeight, position.z);
			return transform.rotation * local + transform.position;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreen(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewport(position));
		}

		/// <summary>
		/// The ray from the near plane through the screen point: from the camera's position outwards when
		/// perspective, along forward when orthographic.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Vector3 direction = m_Orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction);
		}

		// Half the view's height at distance z along forward.
		float HalfHeight(float z)
		{
			float h = m_Orthographic ? m_OrthographicSize : z * (float)Math.Tan(m_FieldOfView * 0.5f * Math.PI / 180.0);
			if (Math.Abs(h) < 1e-7f)
			{
				h = h < 0f ? -1e-7f : 1e-7f;
			}
			return h;
		}

		Vector3 ViewportToScreen(Vector3 v)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
		}

		Vector3 ScreenToViewport(Vector3 s)
		{
			Rect r = pixelRect;
			return new Vector3(r.width != 0f ? (s.x - r.x) / r.width : 0f, r.height != 0f ? (s.y - r.y) / r.height : 0f, s.z);
		}
	}
}
