// Part of the engine stand-in: colliders (world bounds and trigger messages from their overlap), rigidbodies and navigation agents that hold their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool m_Enabled = true;
		bool m_IsTrigger;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
		public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		/// <summary>The world-space box around the collider's shape.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 center, size;
				Shape(out center, out size);
				return Physics.WorldBounds(transform, center, size);
			}
		}

		internal virtual void Shape(out Vector3 center, out Vector3 size)
		{
			center = Vector3.zero;
			size = Vector3.zero;
		}
	}

	public class BoxCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override void Shape(out Vector3 center, out Vector3 size)
		{
			center = m_Center;
			size = m_Size;
		}
	}

	public class SphereCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }

		internal override void Shape(out Vector3 center, out Vector3 size)
		{
			center = m_Center;
			size = Vector3.one * (m_Radius * 2f);
		}
	}

	public class CapsuleCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		float m_Radius = 0.5f;
		float m_Height = 2f;
		int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		/// <summary>The axis of the capsule: 0 x, 1 y, 2 z.</summary>
		public int direction { get { return m_Direction; } set { m_Direction = value; } }

		internal override void Shape(out Vector3 center, out Vector3 size)
		{
			center = m_Center;
			size = Vector3.one * (m_Radius * 2f);
			size[Mathf.Clamp(m_Direction, 0, 2)] = Mathf.Max(m_Height, m_Radius * 2f);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }

		internal override void Shape(out Vector3 center, out Vector3 size)
		{
			Bounds b = sharedMesh == null ? new Bounds() : sharedMesh.bounds;
			center = b.center;
			size = b.size;
		}
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezePosition = 14,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool useGravity { get; set; }
		public bool isKinematic { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public float mass { get; set; }
		public float drag { get; set; }
		public float angularDrag { get; set; }
		public bool detectCollisions { get; set; }

		public Rigidbody()
		{
			useGravity = true;
			mass = 1f;
			detectCollisions = true;
		}

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

		public void AddForce(Vector3 force) { }
		public void AddForce(Vector3 force, ForceMode mode) { }
		public void AddTorque(Vector3 torque) { }
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
		public void Sleep() { }
		public void WakeUp() { }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int IgnoreRaycastLayer = 4;
		public const int AllLayers = -1;

		public static Vector3 gravity { get; set; }

		public static bool Raycast(Vector3 origin, Vector3 direction)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			RaycastHit hit;
			return Raycast(origin, direction, out hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}

		/// <summary>The nearest enabled collider on the mask's layers whose world bounds the ray meets within the distance.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			RaycastHit[] hits = RaycastAll(origin, direction, distance, layerMask);
			if (hits.Length == 0) return false;
			hitInfo = hits[0];
			return true;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return hits.ToArray();
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float enter;
				Vector3 normal;
				if (!RayBox(origin, d, c.bounds, out enter, out normal) || enter > distance) continue;
				hits.Add(new RaycastHit { point = origin + d * enter, normal = normal, distance = enter, collider = c });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			return RaycastAll(ray.origin, ray.direction, distance, layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end)
		{
			RaycastHit hit;
			return Raycast(start, end - start, out hit, Vector3.Distance(start, end), DefaultRaycastLayers);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			RaycastHit hit;
			return Raycast(start, end - start, out hit, Vector3.Distance(start, end), layerMask);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			return Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);
		}

		static bool RayBox(Vector3 origin, Vector3 d, Bounds box, out float enter, out Vector3 normal)
		{
			enter = 0f;
			normal = Vector3.zero;
			float tMin = 0f, tMax = float.PositiveInfinity;
			Vector3 lo = box.min, hi = box.max;
			int entryAxis = -1;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(d[axis]) < 1E-08f)
				{
					if (origin[axis] < lo[axis] || origin[axis] > hi[axis]) return false;
					continue;
				}
				float t1 = (lo[axis] - origin[axis]) / d[axis], t2 = (hi[axis] - origin[axis]) / d[axis];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tMin) { tMin = t1; entryAxis = axis; }
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			enter = tMin;
			if (entryAxis >= 0)
			{
				Vector3 n = Vector3.zero;
				n[entryAxis] = d[entryAxis] > 0f ? -1f : 1f;
				normal = n;
			}
			return true;
		}

		static Physics()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		internal static Bounds WorldBounds(Transform t, Vector3 localCenter, Vector3 localSize)
		{
			Vector3 e = Vector3.Scale(localSize, t.lossyScale) * 0.5f;
			Quaternion r = t.rotation;
			Vector3 ax = r * new Vector3(e.x, 0f, 0f), ay = r * new Vector3(0f, e.y, 0f), az = r * new Vector3(0f, 0f, e.z);
			Vector3 extents = new Vector3(
				Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
				Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
				Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			return new Bounds(t.TransformPoint(localCenter), extents * 2f);
		}

		static readonly Dictionary<long, KeyValuePair<Collider, Collider>> touching = new Dictionary<long, KeyValuePair<Collider, Collider>>();

		internal static void Reset()
		{
			touching.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}

		/// <summary>OnTriggerEnter, OnTriggerStay and OnTriggerExit for pairs with a trigger whose bounds meet.</summary>
		internal static void UpdateTriggers()
		{
			List<Collider> colliders = new List<Collider>();
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
			{
				if (c.enabled) colliders.Add(c);
			}
			HashSet<long> now = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if ((object)a.gameObject == (object)b.gameObject) continue;
					if (!a.bounds.Intersects(b.bounds)) continue;
					long key = PairKey(a, b);
					now.Add(key);
					if (!touching.ContainsKey(key))
					{
						touching[key] = new KeyValuePair<Collider, Collider>(a, b);
						entered.Add(touching[key]);
					}
				}
			}
			foreach (KeyValuePair<Collider, Collider> pair in entered) Send(pair, "OnTriggerEnter");
			foreach (KeyValuePair<long, KeyValuePair<Collider, Collider>> pair in new List<KeyValuePair<long, KeyValuePair<Collider, Collider>>>(touching))
			{
				if (now.Contains(pair.Key))
				{
					if (!entered.Contains(pair.Value)) Send(pair.Value, "OnTriggerStay");
					continue;
				}
				touching.Remove(pair.Key);
				if (pair.Value.Key != null && pair.Value.Value != null) Send(pair.Value, "OnTriggerExit");
			}
		}

		static long PairKey(Collider a, Collider b)
		{
			return ((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID();
		}

		static void Send(KeyValuePair<Collider, Collider> pair, string message)
		{
			Deliver(pair.Key, pair.Value, message);
			Deliver(pair.Value, pair.Key, message);
		}

		static void Deliver(Collider to, Collider other, string message)
		{
			if (to == null || other == null || !to.gameObject.activeInHierarchy) return;
			foreach (Component c in to.gameObject.components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null && !mb.isDestroyed && mb.enabled) Messages.Call(mb, message, other);
			}
		}
	}

	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		LowQualityObstacleAvoidance = 1,
		MedQualityObstacleAvoidance = 2,
		GoodQualityObstacleAvoidance = 3,
		HighQualityObstacleAvoidance = 4
	}

	/// <summary>Holds its settings and destination; there is no navigation mesh, so it does not move the object.</summary>
	public sealed class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;
		bool m_HasPath;

		public Vector3 destination
		{
			get { return m_Destination; }
			set { SetDestination(value); }
		}

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			m_HasPath = true;
			return true;
		}

		public void Stop()
		{
			m_HasPath = false;
		}

		public void Stop(bool stopUpdates)
		{
			m_HasPath = false;
		}

		public void Resume()
		{
		}

		public void ResetPath()
		{
			m_HasPath = false;
		}

		public void Warp(Vector3 newPosition)
		{
			transform.position = newPosition;
		}

		public bool hasPath { get { return m_HasPath; } }
		public bool pathPending { get { return false; } }
		public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }
		public Vector3 velocity { get; set; }
		public Vector3 nextPosition { get { return transform.position; } }
		public float speed { get; set; }
		public float angularSpeed { get; set; }
		public float acceleration { get; set; }
		public float stoppingDistance { get; set; }
		public float radius { get; set; }
		public float height { get; set; }
		public float baseOffset { get; set; }
		public bool updatePosition { get; set; }
		public bool updateRotation { get; set; }
		public bool autoBraking { get; set; }
		public int avoidancePriority { get; set; }
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
		public int walkableMask { get; set; }
		public bool isOnNavMesh { get { return true; } }
	}
}
