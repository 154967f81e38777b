// Part of the engine stand-in: the scene the stand-in keeps (objects, lifecycle, destruction, lookup, copying).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // the serialisation flags on fields and types are what the engine copies by

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		class PendingDestroy
		{
			public Object target;
			public float time;
		}

		static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		/// <summary>Destroys every object and forgets all scheduled work.</summary>
		internal static void Clear()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.isDestroyed && (object)go.transform.m_Parent == null) DestroyNow(go);
			}
			objects.Clear();
			behaviours.Clear();
			pendingDestroys.Clear();
			Coroutines.Clear();
		}

		#region Hierarchy

		internal static List<GameObject> Subtree(GameObject root)
		{
			List<GameObject> list = new List<GameObject>();
			AddSubtree(root.transform, list);
			return list;
		}

		static void AddSubtree(Transform t, List<GameObject> list)
		{
			list.Add(t.m_GameObject);
			foreach (Transform child in t.children.ToArray()) AddSubtree(child, list);
		}

		internal static List<Component> Components(GameObject root, Type type, bool children, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			List<GameObject> gameObjects = children ? Subtree(root) : new List<GameObject> { root };
			foreach (GameObject go in gameObjects)
			{
				if (children && !includeInactive && !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					if (!c.isDestroyed && type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			return found;
		}

		internal static Array ToTypedArray<T>(List<T> items, Type type)
		{
			Array array = Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
			return array;
		}

		internal static Type FindType(string name)
		{
			Type found;
			if (typesByName.TryGetValue(name, out found) && found != null) return found;
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = assembly.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
					{
						typesByName[name] = t;
						return t;
					}
				}
			}
			return null;
		}

		#endregion

		#region Components and lifecycle

		internal static Component AddComponent(GameObject go, Type type)
		{
			// This stub throws InvalidOperationException, where Unity throws a
			// MissingReferenceException with the same message.
			if (go.isDestroyed) throw new InvalidOperationException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (type == typeof(Transform)) return go.transform;
			if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("AddComponent: '" + type.Name + "' is not a component type that can be added");
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new Type[] { require.m_Type0, require.m_Type1 })
				{
					if (required != null && go.GetComponent(required) == null) AddComponent(go, Addable(required));
				}
			}
			Component c = CreateShell(go, type);
			Awaken(c);
			return c;
		}

		static Type Addable(Type required)
		{
			if (required == typeof(Collider)) return typeof(BoxCollider);
			if (required == typeof(Renderer)) return typeof(MeshRenderer);
			return required;
		}

		static Component CreateShell(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = go;
			go.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null) behaviours.Add(mb);
			return c;
		}

		/// <summary>Awake and OnEnable for a component whose object is active.</summary>
		static void Awaken(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null || mb.isDestroyed || !c.m_GameObject.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Messages.Call(mb, "Awake");
			}
			RefreshEnabled(mb);
		}

		internal static void RefreshEnabled(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null) return;
			bool want = mb.m_Enabled && mb.awoken && !mb.isDestroyed && (object)mb.m_GameObject != null && mb.m_GameObject.activeInHierarchy;
			if (want == mb.enabledNotified) return;
			mb.enabledNotified = want;
			Messages.Call(mb, want ? "OnEnable" : "OnDisable");
		}

		/// <summary>After an object was switched on or off, or moved in the hierarchy: Awake, OnEnable or OnDisable as due.</summary>
		internal static void ActivationChanged(GameObject root)
		{
			if ((object)root == null || root.isDestroyed) return;
			foreach (GameObject go in Subtree(root))
			{
				bool activeNow = go.activeInHierarchy;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null || mb.isDestroyed) continue;
					if (activeNow) Awaken(mb);
					else
					{
						RefreshEnabled(mb);
						Coroutines.Stop(mb, r => true);
					}
				}
			}
		}

		internal static void RunStarts()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.started || !mb.awoken || mb.isDestroyed || !mb.m_Enabled || !mb.m_GameObject.activeInHierarchy) continue;
				mb.started = true;
				Messages.Call(mb, "Start");
			}
		}

		/// <summary>Calls a message on every active, enabled behaviour; frame messages only on started ones.</summary>
		internal static void Broadcast(string methodName, bool startedOnly, object arg, bool hasArg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
			{
				if (mb.isDestroyed || !mb.m_Enabled || !mb.awoken || (startedOnly && !mb.started)) continue;
				if (!mb.m_GameObject.activeInHierarchy) continue;
				if (hasArg) Messages.Call(mb, methodName, arg);
				else Messages.Call(mb, methodName);
			}
		}

		internal static bool SendMessage(GameObject go, string methodName, object value, bool hasValue, SendMessageOptions options)
		{
			if ((object)go == null || go.isDestroyed) return false;
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb == null || mb.isDestroyed) continue;
					object result;
					if (Messages.TryInvoke(mb, methodName, value, hasValue, out result))
					{
						received = true;
						IEnumerator routine = result as IEnumerator;
						if (routine != null) Coroutines.Start(mb, routine, null);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver) NoReceiver(go, methodName);
			return received;
		}

		internal static void NoReceiver(GameObject go, string methodName)
		{
			Debug.LogError("SendMessage " + methodName + " has no receiver! (" + go.name + ")");
		}

		#endregion

		#region Destruction

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if ((object)obj == null || obj.isDestroyed) return;
			pendingDestroys.Add(new PendingDestroy { target = obj, time = Time.time + delay });
		}

		/// <summary>Destroys what is due; at the end of a frame.</summary>
		internal static void ProcessDestroys()
		{
			foreach (PendingDestroy pending in pendingDestroys.ToArray())
			{
				if (pending.time > Time.time) continue;
				pendingDestroys.Remove(pending);
				DestroyNow(pending.target);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.isDestroyed) return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				List<GameObject> subtree = Subtree(go);
				foreach (GameObject g in subtree)
				{
					foreach (Component c in g.components.ToArray()) BeforeComponentDestroyed(c);
				}
				if ((object)go.transform.m_Parent != null)
				{
					go.transform.m_Parent.children.Remove(go.transform);
					go.transform.m_Parent = null;
				}
				foreach (GameObject g in subtree)
				{
					foreach (Component c in g.components) c.isDestroyed = true;
					g.isDestroyed = true;
					objects.Remove(g);
				}
				behaviours.RemoveAll(b => b.isDestroyed);
				return;
			}
			Component component = obj as Component;
			if ((object)component != null)
			{
				if (component is Transform)
				{
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				BeforeComponentDestroyed(component);
				component.isDestroyed = true;
				if ((object)component.m_GameObject != null) component.m_GameObject.components.Remove(component);
				MonoBehaviour mb = component as MonoBehaviour;
				if ((object)mb != null) behaviours.Remove(mb);
				return;
			}
			obj.isDestroyed = true;
		}

		static void BeforeComponentDestroyed(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null || mb.isDestroyed) return;
			if (mb.enabledNotified)
			{
				mb.enabledNotified = false;
				Messages.Call(mb, "OnDisable");
			}
			Coroutines.Stop(mb, r => true);
			if (mb.awoken) Messages.Call(mb, "OnDestroy");
		}

		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component) go = ((Component)target).m_GameObject;
			if ((object)go == null || go.isDestroyed) return;
			go.transform.root.m_GameObject.keepOnLoad = true;
		}

		/// <summary>A level load: every root object not kept by DontDestroyOnLoad goes.</summary>
		internal static void DestroyNotKept()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.isDestroyed || (object)go.transform.m_Parent != null || go.keepOnLoad) continue;
				DestroyNow(go);
			}
		}

		#endregion

		#region Lookup

		internal static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.isDestroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components)
				{
					if (!c.isDestroyed && type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			if (!typeof(Object).IsAssignableFrom(type)) type = typeof(Object);
			return (Object[])ToTypedArray(found, type);
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject go in objects.ToArray())
				{
					if (!go.isDestroyed && go.name == name && go.activeInHierarchy) return go;
				}
				return null;
			}
			bool fromRoot = name.StartsWith("/");
			string path = name.TrimStart('/');
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? "" : path.Substring(slash + 1);
			foreach (GameObject go in objects.ToArray())
			{
				if (go.isDestroyed || go.name != first) continue;
				if (fromRoot && (object)go.transform.m_Parent != null) continue;
				Transform t = rest.Length == 0 ? go.transform : go.transform.Find(rest);
				if ((object)t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
			}
			return null;
		}

		#endregion

		#region Instantiate

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component component = original as Component;
			if ((object)go == null && (object)component == null) return original.CloneAsset();
			if ((object)go == null) go = component.m_GameObject;

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject copy = CopyHierarchy(go.transform, null, map, pairs);
			foreach (KeyValuePair<Component, Component> pair in pairs)
			{
				Cloner.CopyFields(pair.Key, pair.Value, map);
				pair.Value.AfterCopy(pair.Key);
			}
			copy.name = go.name + "(Clone)";
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (KeyValuePair<Component, Component> pair in pairs) Awaken(pair.Value);
			return (object)component == null ? (Object)copy : (Object)map[component];
		}

		static GameObject CopyHierarchy(Transform source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject copy = new GameObject(source.m_GameObject.name);
			copy.CopySettingsFrom(source.m_GameObject);
			map[source.m_GameObject] = copy;
			map[source] = copy.transform;
			pairs.Add(new KeyValuePair<Component, Component>(source, copy.transform));
			if ((object)parent != null)
			{
				copy.transform.m_Parent = parent;
				parent.children.Add(copy.transform);
			}
			foreach (Component c in source.m_GameObject.components)
			{
				if (c is Transform || c.isDestroyed) continue;
				Component cc = CreateShell(copy, c.GetType());
				map[c] = cc;
				pairs.Add(new KeyValuePair<Component, Component>(c, cc));
			}
			foreach (Transform child in source.children) CopyHierarchy(child, copy.transform, map, pairs);
			return copy;
		}

		#endregion
	}

	/// <summary>Field copying for Instantiate, following what the engine serialises.</summary>
	internal static class Cloner
	{
		static readonly object Skip = new object();
		static readonly Assembly EngineAssembly = typeof(Object).Assembly;

		internal static void CopyFields(object source, object target, Dictionary<object, object> map)
		{
			CopyFields(source, target, map, 0);
		}

		static void CopyFields(object source, object target, Dictionary<object, object> map, int depth)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == EngineAssembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (!engineType && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object value = Copy(f.GetValue(source), map, depth, engineType);
					if (value != Skip) f.SetValue(target, value);
				}
			}
		}

		static object Copy(object value, Dictionary<object, object> map, int depth, bool engineType)
		{
			if (value == null) return null;
			Object obj = value as Object;
			if ((object)obj != null)
			{
				object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || value is decimal) return value;
			if (type.IsValueType) return value;
			if (depth > 8) return Skip;
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object element = Copy(source.GetValue(i), map, depth + 1, engineType);
					copy.SetValue(element == Skip ? null : element, i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in source)
				{
					object element = Copy(item, map, depth + 1, engineType);
					copy.Add(element == Skip ? null : element);
				}
				return copy;
			}
			if (engineType) return value;
			if ((type.Attributes & TypeAttributes.Serializable) == 0 || type.IsArray || type.IsAbstract || type.IsGenericType) return Skip;
			if (typeof(Delegate).IsAssignableFrom(type) || type.Assembly == typeof(object).Assembly) return Skip;
			try
			{
				object clone;
				try
				{
					clone = Activator.CreateInstance(type, true);
				}
				catch (MissingMethodException)
				{
					clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				}
				CopyFields(value, clone, map, depth + 1);
				return clone;
			}
			catch (Exception)
			{
				return Skip;
			}
		}
	}
}
