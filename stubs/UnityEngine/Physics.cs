// Stand-in for Unity's physics: colliders as world boxes, rigidbodies moved by velocity and gravity, raycasts against the boxes, trigger messages; no collision response.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>Layer names and masks from a fixed table (Unity's built-in layers, then the layers the game names).</summary>
	[Serializable]
	public struct LayerMask
	{
		// Unity's built-in layers 0..5, then the game's layers from 8 on.
		static readonly string[] names =
		{
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"3DUI", "Terrain", "Wall", "Player", "Enemy", "Object", "Effects", "Obstacle",
			"Bullet", "", "", "", "", "", "", "", "", "", "", "", "", "", "", ""
		};

		[SerializeField] private int m_Mask;

		public int value
		{
			get { return m_Mask; }
			set { m_Mask = value; }
		}

		public static implicit operator int(LayerMask mask)
		{
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask = new LayerMask();
			mask.m_Mask = intVal;
			return mask;
		}

		/// <summary>The layer's number, or -1 for a name not in the table.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			return Array.IndexOf(names, layerName);
		}

		public static string LayerToName(int layer)
		{
			return layer >= 0 && layer < names.Length ? names[layer] : "";
		}

		/// <summary>The mask of the named layers; unknown names are left out.</summary>
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			if (layerNames == null)
			{
				return 0;
			}
			foreach (string layerName in layerNames)
			{
				int layer = NameToLayer(layerName);
				if (layer >= 0)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}

	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	/// <summary>A collider is a box in its transform's space; its world bounds are the box of the eight transformed corners.</summary>
	public class Collider : Component
	{
		[SerializeField] private bool m_Enabled = true;
		[SerializeField] private bool m_IsTrigger;

		public bool enabled
		{
			get { return m_Enabled; }
			set { m_Enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_IsTrigger; }
			set { m_IsTrigger = value; }
		}

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get { return gameObject.GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>The world axis-aligned box around the collider.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 min, max;
				GetWorldBox(out min, out max);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		// The box in the transform's local space; a plain Collider is a unit box.
		internal virtual void GetLocalBox(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.one;
		}

		internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 center, size;
			GetLocalBox(out center, out size);
			Transform t = transform;
			Vector3 half = size * 0.5f;
			min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
			max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = new Vector3(
					center.x + ((i & 1) == 0 ? -half.x : half.x),
					center.y + ((i & 2) == 0 ? -half.y : half.y),
					center.z + ((i & 4) == 0 ? -half.z : half.z));
				Vector3 p = t.TransformPoint(corner);
				min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
				max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
			}
		}
	}

	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 m_Center = Vector3.zero;
		[SerializeField] private Vector3 m_Size = Vector3.one;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Size; }
			set { m_Size = value; }
		}

		internal override void GetLocalBox(out Vector3 c, out Vector3 s)
		{
			c = m_Center;
			s = new Vector3(Math.Abs(m_Size.x), Math.Abs(m_Size.y), Math.Abs(m_Size.z));
		}
	}

	public class SphereCollider : Collider
	{
		[SerializeField] private Vector3 m_Center = Vector3.zero;
		[SerializeField] private float m_Radius = 0.5f;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		// Like Unity, the radius scales by the largest axis of the world scale.
		internal override void GetWorldBox(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(m_Center);
			Vector3 s = transform.lossyScale;
			float r = Math.Abs(m_Radius) * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			Vector3 e = new Vector3(r, r, r);
			min = c - e;
			max = c + e;
		}
	}

	public class CapsuleCollider : Collider
	{
		[SerializeField] private Vector3 m_Center = Vector3.zero;
		[SerializeField] private float m_Radius = 0.5f;
		[SerializeField] private float m_Height = 2f;
		[SerializeField] private int m_Direction = 1;

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public float radius
		{
			get { return m_Radius; }
			set { m_Radius = value; }
		}

		public float height
		{
			get { return m_Height; }
			set { m_Height = value; }
		}

		/// <summary>The capsule's axis: 0 x, 1 y, 2 z.</summary>
		public int direction
		{
			get { return m_Direction; }
			set { m_Direction = value; }
		}

		// The box around the capsule: the height along its axis (at least the diameter), the diameter across.
		internal override void GetLocalBox(out Vector3 c, out Vector3 s)
		{
			float d = Math.Abs(m_Radius) * 2f;
			float h = Math.Max(Math.Abs(m_Height), d);
			c = m_Center;
			s = new Vector3(m_Direction == 0 ? h : d, m_Direction == 1 ? h : d, m_Direction == 2 ? h : d);
		}
	}

	/// <summary>Meshes are art and are not here: a mesh collider is the unit box of its transform.</summary>
	public class MeshCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
		[SerializeField] private Vector3 m_Velocity = Vector3.zero;
		[SerializeField] private float m_Mass = 1f;
		[SerializeField] private float m_Drag;
		[SerializeField] private bool m_UseGravity = true;
		[SerializeField] private bool m_IsKinematic;
		[SerializeField] private RigidbodyConstraints m_Constraints = RigidbodyConstraints.None;
		// Forces added since the last step.
		private Vector3 m_Force = Vector3.zero;

		public Vector3 velocity
		{
			get { return m_Velocity; }
			set { m_Velocity = value; }
		}

		public float mass
		{
			get { return m_Mass; }
			set { m_Mass = value; }
		}

		public float drag
		{
			get { return m_Drag; }
			set { m_Drag = value; }
		}

		public bool useGravity
		{
			get { return m_UseGravity; }
			set { m_UseGravity = value; }
		}

		public bool isKinematic
		{
			get { return m_IsKinematic; }
			set { m_IsKinematic = value; }
		}

		public RigidbodyConstraints constraints
		{
			get { return m_Constraints; }
			set { m_Constraints = value; }
		}

		/// <summary>A continuous force, as Unity applies it: over one physics step (Time.fixedDeltaTime) at the next step.</summary>
		public void AddForce(Vector3 force)
		{
			m_Force += force;
		}

		// One step: forces and gravity change the velocity, drag slows it, frozen axes stay, the object moves.
		internal void Simulate(float dt)
		{
			if (m_IsKinematic)
			{
				m_Force = Vector3.zero;
				return;
			}
			Vector3 v = m_Velocity;
			if (m_Force != Vector3.zero)
			{
				if (m_Mass > 0f)
				{
					v += m_Force * (Time.fixedDeltaTime / m_Mass);
				}
				m_Force = Vector3.zero;
			}
			if (m_UseGravity)
			{
				v += Physics.gravity * dt;
			}
			if (m_Drag > 0f)
			{
				v *= 1f / (1f + m_Drag * dt);
			}
			if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0)
			{
				v.x = 0f;
			}
			if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0)
			{
				v.y = 0f;
			}
			if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0)
			{
				v.z = 0f;
			}
			m_Velocity = v;
			if (v.x != 0f || v.y != 0f || v.z != 0f)
			{
				transform.position += v * dt;
			}
		}
	}

	public struct Ray
	{
		private Vector3 m_Origin;
		private Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
			set { m_Origin = value; }
		}

		public Vector3 direction
		{
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return m_Origin + m_Direction * distance;
		}

		public override string ToString()
		{
			return "Origin: " + m_Origin + ", Dir: " + m_Direction;
		}
	}

	/// <summary>What a raycast hit. Settable, so that other stand-ins can build one.</summary>
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// Trigger pairs that overlapped at the last step.
		static HashSet<Pair> s_Touching = new HashSet<Pair>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in Cast(origin, direction, maxDistance, layerMask))
			{
				if (!found || hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		/// <summary>Every hit along the ray, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			List<RaycastHit> hits = Cast(ray.origin, ray.direction, maxDistance, layerMask);
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		// The enabled colliders of active objects on the mask's layers that the ray enters within maxDistance.
		// As in Unity, a ray that starts inside a collider does not hit it.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			float length = direction.magnitude;
			if (length < 1e-9f || maxDistance < 0f)
			{
				return hits;
			}
			Vector3 dir = direction * (1f / length);
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled)
				{
					continue;
				}
				int layer = c.gameObject.layer;
				if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0)
				{
					continue;
				}
				Vector3 min, max;
				c.GetWorldBox(out min, out max);
				float t;
				Vector3 normal;
				if (RayBox(origin, dir, min, max, out t, out normal) && t <= maxDistance)
				{
					RaycastHit hit = new RaycastHit();
					hit.point = origin + dir * t;
					hit.normal = normal;
					hit.distance = t;
					hit.collider = c;
					hits.Add(hit);
				}
			}
			return hits;
		}

		// Slab method: the entry distance of the ray into the box and the normal of the face it enters by.
		internal static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float enter, out Vector3 normal)
		{
			enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			int enterAxis = -1;
			normal = Vector3.zero;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = Axis(origin, axis), d = Axis(dir, axis), lo = Axis(min, axis), hi = Axis(max, axis);
				if (Math.Abs(d) < 1e-9f)
				{
					if (o < lo || o > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2)
				{
					float swap = t1;
					t1 = t2;
					t2 = swap;
				}
				if (t1 > enter)
				{
					enter = t1;
					enterAxis = axis;
				}
				if (t2 < exit)
				{
					exit = t2;
				}
			}
			if (enterAxis < 0 || enter > exit || enter < 0f)
			{
				return false;
			}
			float sign = Axis(dir, enterAxis) > 0f ? -1f : 1f;
			normal = new Vector3(enterAxis == 0 ? sign : 0f, enterAxis == 1 ? sign : 0f, enterAxis == 2 ? sign : 0f);
			return true;
		}

		static float Axis(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}

		/// <summary>
		/// Called by the engine once a frame: moves the rigidbodies, then sends OnTriggerEnter/Stay/Exit for the
		/// overlapping pairs in which one collider is a trigger and one side has a Rigidbody.
		/// </summary>
		internal static void Step(float dt)
		{
			// As in Unity, with time stopped no physics step runs.
			if (dt <= 0f)
			{
				return;
			}
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				body.Simulate(dt);
			}
			UpdateTriggers();
		}

		sealed class Entry
		{
			public Collider collider;
			public Rigidbody body;
			public Vector3 min, max;
		}

		static void UpdateTriggers()
		{
			List<Entry> all = new List<Entry>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled)
				{
					continue;
				}
				Entry e = new Entry();
				e.collider = c;
				e.body = c.attachedRigidbody;
				c.GetWorldBox(out e.min, out e.max);
				all.Add(e);
			}
			HashSet<Pair> touching = new HashSet<Pair>();
			List<Pair> order = new List<Pair>();
			for (int i = 0; i < all.Count; i++)
			{
				Entry a = all[i];
				if (a.body == null)
				{
					continue;
				}
				for (int j = 0; j < all.Count; j++)
				{
					Entry b = all[j];
					// A pair with two bodies is found from the first of the two only.
					if (i == j || (b.body != null && j < i))
					{
						continue;
					}
					if (!a.collider.isTrigger && !b.collider.isTrigger)
					{
						continue;
					}
					if (ReferenceEquals(a.body, b.body) || ReferenceEquals(a.collider.gameObject, b.collider.gameObject))
					{
						continue;
					}
					if (!Overlap(a, b))
					{
						continue;
					}
					Pair pair = new Pair(a.collider, b.collider);
					if (touching.Add(pair))
					{
						order.Add(pair);
					}
				}
			}
			HashSet<Pair> before = s_Touching;
			s_Touching = touching;
			foreach (Pair pair in order)
			{
				string message = before.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
				Send(pair.first, pair.second, message);
				Send(pair.second, pair.first, message);
			}
			// Pairs that came apart get OnTriggerExit; as in Unity, not when a side was destroyed or disabled.
			foreach (Pair pair in before)
			{
				if (touching.Contains(pair) || !Live(pair.first) || !Live(pair.second))
				{
					continue;
				}
				Send(pair.first, pair.second, "OnTriggerExit");
				Send(pair.second, pair.first, "OnTriggerExit");
			}
		}

		static bool Overlap(Entry a, Entry b)
		{
			return a.min.x <= b.max.x && b.min.x <= a.max.x
				&& a.min.y <= b.max.y && b.min.y <= a.max.y
				&& a.min.z <= b.max.z && b.min.z <= a.max.z;
		}

		static bool Live(Collider c)
		{
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		// The message goes to the collider's object and, as in Unity, also to its Rigidbody's object when that is another one.
		static void Send(Collider self, Collider other, string message)
		{
			if (self == null || other == null)
			{
				return;
			}
			GameObject go = self.gameObject;
			go.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && !ReferenceEquals(body.gameObject, go))
			{
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			}
		}

		/// <summary>Two colliders in a fixed order (by instance id), compared by reference.</summary>
		struct Pair : IEquatable<Pair>
		{
			public readonly Collider first;
			public readonly Collider second;

			public Pair(Collider a, Collider b)
			{
				if (a.GetInstanceID() <= b.GetInstanceID())
				{
					first = a;
					second = b;
				}
				else
				{
					first = b;
					second = a;
				}
			}

			public bool Equals(Pair other)
			{
				return ReferenceEquals(first, other.first) && ReferenceEquals(second, other.second);
			}

			public override bool Equals(object obj)
			{
				return obj is Pair p && Equals(p);
			}

			public override int GetHashCode()
			{
				return RuntimeHelpers.GetHashCode(first) * 31 + RuntimeHelpers.GetHashCode(second);
			}
		}
	}
}
