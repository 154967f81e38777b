// Part of the engine stand-in: calling message methods by name through reflection, private and inherited ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!cache.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				cache[type] = byName;
			}
			MethodInfo[] methods;
			if (!byName.TryGetValue(name, out methods))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && !m.IsGenericMethodDefinition) list.Add(m);
					}
				}
				methods = list.ToArray();
				byName[name] = methods;
			}
			return methods;
		}

		static bool Optional(ParameterInfo[] parameters, int from)
		{
			for (int i = from; i < parameters.Length; i++)
			{
				if (!parameters[i].IsOptional) return false;
			}
			return true;
		}

		static bool Accepts(ParameterInfo p, object value)
		{
			if (value == null) return !p.ParameterType.IsValueType || Nullable.GetUnderlyingType(p.ParameterType) != null;
			return p.ParameterType.IsInstanceOfType(value);
		}

		/// <summary>Finds the method the engine would call for the message: one taking the value, else one taking nothing.</summary>
		static MethodInfo Choose(Type type, string name, object value, bool hasValue, out object[] args)
		{
			MethodInfo[] methods = Methods(type, name);
			args = null;
			if (hasValue)
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length >= 1 && Accepts(ps[0], value) && Optional(ps, 1))
					{
						args = Arguments(ps, value, true);
						return m;
					}
				}
			}
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (Optional(ps, 0))
				{
					args = Arguments(ps, null, false);
					return m;
				}
			}
			if (!hasValue)
			{
				foreach (MethodInfo m in methods)
				{
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length >= 1 && Optional(ps, 1))
					{
						args = Arguments(ps, null, false);
						return m;
					}
				}
			}
			return null;
		}

		static object[] Arguments(ParameterInfo[] ps, object value, bool hasValue)
		{
			object[] args = new object[ps.Length];
			for (int i = 0; i < ps.Length; i++)
			{
				if (i == 0 && hasValue) args[i] = value;
				else if (ps[i].HasDefaultValue) args[i] = ps[i].DefaultValue;
				else args[i] = ps[i].ParameterType.IsValueType ? Activator.CreateInstance(ps[i].ParameterType) : null;
			}
			return args;
		}

		internal static bool TryInvoke(MonoBehaviour target, string name, object value, bool hasValue, out object result)
		{
			result = null;
			object[] args;
			MethodInfo m = Choose(target.GetType(), name, value, hasValue, out args);
			if (m == null) return false;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		/// <summary>Calls a frame message if the behaviour has it; a method returning IEnumerator runs as a coroutine.</summary>
		internal static void Call(MonoBehaviour target, string name)
		{
			Call(target, name, null, false);
		}

		internal static void Call(MonoBehaviour target, string name, object value)
		{
			Call(target, name, value, true);
		}

		static void Call(MonoBehaviour target, string name, object value, bool hasValue)
		{
			if (Methods(target.GetType(), name).Length == 0) return;
			object result;
			if (TryInvoke(target, name, value, hasValue, out result))
			{
				IEnumerator routine = result as IEnumerator;
				// Any message method returning IEnumerator is started as a coroutine here, Update
				// included, unlike Unity, which refuses Update, LateUpdate and FixedUpdate as
				// coroutines and logs an error.
				if (routine != null && !target.isDestroyed) Coroutines.Start(target, routine, null);
			}
		}
	}
}
