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

		/// <summary>The world-space box around the collider's shape.</summary>
		public Bounds bounds
		{
			// These bounds are computed even when the collider is disabled or its object is
			// inactive, unlike Unity, which then gives an empty box.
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

	public sealed class Rigidbody : Component
	{
		/// <summary>
		/// Velocity is only stored: nothing here moves the object or applies gravity, unlike
		/// Unity's physics step.
		/// </summary>
		public Vector3 velocity { get; set; }
		public bool useGravity { get; set; }
		public RigidbodyConstraints constraints { get; set; }

		public Rigidbody()
		{
			useGravity = true;
		}
	}

	public class Physics
	{
		public static Vector3 gravity { get; set; }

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
					// A pair here needs no Rigidbody and is tested by its world boxes, unlike
					// Unity, which sends trigger messages only when one of the pair has a
					// Rigidbody and tests the real shapes.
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
				// Disabled behaviours get no trigger message here, unlike Unity, which sends
				// trigger events to disabled MonoBehaviours too.
				if ((object)mb != null && !mb.isDestroyed && mb.enabled) Messages.Call(mb, message, other);
			}
		}
	}

	/// <summary>Holds its settings and destination; there is no navigation mesh, so it does not move the object.</summary>
	public sealed class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;

		public Vector3 destination
		{
			get { return m_Destination; }
			set { SetDestination(value); }
		}

		public bool SetDestination(Vector3 target)
		{
			m_Destination = target;
			return true;
		}

		public void Stop()
		{
		}

		public float speed { get; set; }
		public int walkableMask { get; set; }
		public float angularSpeed { get; set; }
		public float radius { get; set; }
	}
}
