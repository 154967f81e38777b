// Part of the engine stand-in: the base of every engine object, with lifetime, lookup and copying.
using System;
using System.Threading;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSave = 4,
		NotEditable = 8,
		HideAndDontSave = 13
	}

	public class Object
	{
		static int lastInstanceId;

		[NonSerialized] internal int instanceId = Interlocked.Increment(ref lastInstanceId);
		[NonSerialized] internal bool isDestroyed;
		[NonSerialized] string m_Name = "";
		[NonSerialized] HideFlags m_HideFlags;

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName()
		{
			return m_Name;
		}

		internal virtual void SetName(string value)
		{
			m_Name = value;
		}

		public HideFlags hideFlags
		{
			get { return m_HideFlags; }
			set { m_HideFlags = value; }
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			if (other == null) return isDestroyed;
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = (object)x == null || x.isDestroyed;
			bool yNull = (object)y == null || y.isDestroyed;
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return exists != null;
		}

		/// <summary>Copies the object: a GameObject (or a component's GameObject) with its children, components and their serialised fields.</summary>
		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Instantiate(original, position, rotation);
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			Engine.ScheduleDestroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			Engine.KeepOnLoad(target);
		}

		/// <summary>Every active object of the type, as an array of that type.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.FindObjectsOfType(type);
		}

		public static Object[] FindSceneObjectsOfType(Type type)
		{
			return Engine.FindObjectsOfType(type);
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = Engine.FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.instanceId = Interlocked.Increment(ref lastInstanceId);
			copy.isDestroyed = false;
			copy.name = name + "(Clone)";
			return copy;
		}
	}
}
