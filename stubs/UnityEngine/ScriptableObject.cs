// Stands in for UnityEngine.ScriptableObject: a data object; OnEnable runs when it is created.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Register(so);
			return so;
		}
		public static ScriptableObject CreateInstance(string className)
		{
			foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(className);
				if (t != null) return CreateInstance(t);
			}
			return null;
		}

		internal static void Register(ScriptableObject so)
		{
			Host.scriptableObjects.Add(so);
			// Only OnEnable is sent; Unity sends Awake before OnEnable on creation.
			Messages.Call(so, "OnEnable");
		}

		public void SetDirty() { }
	}
}
