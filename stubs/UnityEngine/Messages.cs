// Part of the engine stand-in: finds and calls Unity's script messages (Awake, Update, OnTriggerEnter...)
// by name with reflection, private ones too, walking base types as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The method `name` with argCount parameters, else with the other count (0 or 1); null when none.
		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			if (cache.TryGetValue(key, out MethodInfo found)) return found;
			MethodInfo fallback = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsAbstract || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == argCount) { found = m; break; }
					if (n <= 1 && fallback == null) fallback = m;
				}
				if (found != null) break;
			}
			found = found ?? fallback;
			cache[key] = found;
			return found;
		}

		// Calls the message on the target; false when the target has no such method.
		internal static bool Send(Object target, string name, object arg)
		{
			MethodInfo m = Find(target.GetType(), name, arg != null ? 1 : 0);
			if (m == null) return false;
			object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static void Call(Object target, string name)
		{
			if (target is MonoBehaviour || target is ScriptableObject) Send(target, name, null);
			// A disabled Animator goes back to its default state, as Unity's does
			else if (target is Animator animator && name == "OnDisable") animator.Rebind();
		}
	}
}
