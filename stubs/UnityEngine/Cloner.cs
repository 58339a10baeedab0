// Part of the engine stand-in: Object.Instantiate's deep copy. A GameObject is copied with its children
// and components; fields are copied as Unity serializes them (public or [SerializeField], serializable
// types) and references to objects inside the original point at their copies in the clone. Awake/OnEnable
// run after the copy, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CloneAsset(original);

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = Shell(source, null, map);
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c) CopyFields(c, pair.Value, map, 0);
			clone.name = source.name + "(Clone)";

			Transform t = clone.transform, st = source.transform;
			if (parent != null) t.SetParent(parent, false);
			if (parent == null || worldSpace)
			{
				t.position = st.position;
				t.rotation = st.rotation;
			}
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;

			foreach (object o in map.Values)
				if (o is GameObject go) go.building = false;
			if (clone.activeInHierarchy) Host.ActivateTree(clone);
			return (Object)map[original];
		}

		static GameObject Shell(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform, true);
			go.layer = src.layer;
			go.tag = src.tag;
			go.m_active = src.m_active;
			map[src] = go;
			Transform t = go.transform, st = src.transform;
			map[st] = t;
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			if (parent != null)
			{
				t.m_parent = parent;
				parent.children.Add(t);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.m_gameObject = go;
				if (c is Behaviour b) ((Behaviour)copy).m_enabled = b.m_enabled;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children) Shell(child.gameObject, t, map);
			return go;
		}

		static Object CloneAsset(Object original)
		{
			Object copy;
			if (original is ScriptableObject)
			{
				copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
			}
			else
			{
				MethodInfo mc = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
				// MemberwiseClone makes a shallow copy, so reference fields such as a Mesh's
				// vertex and triangle arrays stay shared with the original, while Unity's
				// Instantiate gives the copied asset its own data.
				copy = (Object)mc.Invoke(original, null);
				copy.NewId();
			}
			copy.name = original.name + "(Clone)";
			if (copy is ScriptableObject so) ScriptableObject.Register(so);
			return copy;
		}

		// Copies the serialized fields of a component / serializable object into its copy.
		static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && !IsCoreType(t); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (!engineType && !IsSerialized(f)) continue;
					object value = f.GetValue(src);
					if (CopyValue(value, map, depth, out object copy)) f.SetValue(dst, copy);
				}
			}
		}

		static bool IsCoreType(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(ScriptableObject);
		}

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Only the innermost element type is checked, so arrays of arrays and lists of lists
			// pass, while Unity does not serialize such nested containers and its clone drops
			// their contents.
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object)) return false;
			// Any struct passes here, whether or not it is marked [Serializable], while Unity
			// serializes a user struct only when it carries that attribute, so such a field keeps
			// its value in this clone but not in Unity's.
			if (t.IsValueType) return true;
			return IsUnityEvent(t) || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType);
		}

		static bool IsUnityEvent(Type t)
		{
			for (; t != null; t = t.BaseType)
				if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
			return false;
		}

		// The copy of a field's value; false when the value is left as the new object made it.
		static bool CopyValue(object v, Dictionary<object, object> map, int depth, out object copy)
		{
			copy = v;
			if (v == null || v is string) return true;
			if (v is Object o)
			{
				if (map.TryGetValue(o, out object mapped)) copy = mapped;
				return true;
			}
			Type t = v.GetType();
			if (t.IsValueType) return true;
			if (v is Delegate d)
			{
				copy = Retarget(d, map);
				return true;
			}
			if (depth > 8) return false;
			if (t.IsArray)
			{
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map, depth + 1, out object e) ? e : null, i);
				copy = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v)
					n.Add(CopyValue(item, map, depth + 1, out object e) ? e : null);
				copy = n;
				return true;
			}
			if (IsUnityEvent(t) || t.IsDefined(typeof(SerializableAttribute), false))
			{
				object n;
				try { n = Activator.CreateInstance(t, true); }
				catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
				CopyFields(v, n, map, depth + 1);
				copy = n;
				return true;
			}
			return true;
		}

		static Delegate Retarget(Delegate d, Dictionary<object, object> map)
		{
			Delegate[] list = d.GetInvocationList();
			if (list.Length > 1)
			{
				Delegate result = null;
				foreach (Delegate one in list) result = Delegate.Combine(result, Retarget(one, map));
				return result;
			}
			if (d.Target != null && map.TryGetValue(d.Target, out object target))
				return Delegate.CreateDelegate(d.GetType(), target, d.Method);
			return d;
		}
	}
}
