// Stands in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJNI,
// AndroidJNIHelper, jvalue) and for the Java side of the device behind it: every call is logged as
// "Android: <class>.<method>(<args>)" and a typed call answers its type's default (an object call
// answers a new AndroidJavaObject named after the field or method). Raw pointers are small fake
// handles; a java.util.Map keeps what is put into it through JNI, so its logged form shows it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// Fake JNI handles: objects, classes and method ids
		static readonly Dictionary<IntPtr, object> handles = new Dictionary<IntPtr, object>();
		static long nextHandle = 0x1000;

		internal static IntPtr NewHandle(object target)
		{
			IntPtr h = new IntPtr(++nextHandle);
			handles[h] = target;
			return h;
		}

		internal static object FromHandle(IntPtr h)
		{
			object target;
			return handles.TryGetValue(h, out target) ? target : null;
		}

		protected string className;	// the Java class, or where the object came from
		internal string stringValue;		// a java.lang.String's text
		internal List<string> mapEntries;	// a Map's "key=value" entries put through JNI
		IntPtr rawObject;
		IntPtr rawClass;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Debug.Log("Android: new " + className + "(" + Format(args) + ")");
			if (className == "java.lang.String" && args != null && args.Length == 1)
				stringValue = args[0] as string;
		}

		// An object answered by a call, not logged as created
		internal AndroidJavaObject()
		{
		}

		internal static AndroidJavaObject String(string text)
		{
			AndroidJavaObject s = new AndroidJavaObject();
			s.className = "java.lang.String";
			s.stringValue = text;
			return s;
		}

		public void Call(string methodName, params object[] args) { Log(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { Log(methodName, args); return Answer<T>(methodName); }
		public void CallStatic(string methodName, params object[] args) { Log(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { Log(methodName, args); return Answer<T>(methodName); }

		public T Get<T>(string fieldName) { LogField(fieldName); return Answer<T>(fieldName); }
		public T GetStatic<T>(string fieldName) { LogField(fieldName); return Answer<T>(fieldName); }

		public IntPtr GetRawObject() { return rawObject != IntPtr.Zero ? rawObject : (rawObject = NewHandle(this)); }
		public IntPtr GetRawClass() { return rawClass != IntPtr.Zero ? rawClass : (rawClass = NewHandle(this)); }

		public void Dispose()
		{
			handles.Remove(rawObject);
			handles.Remove(rawClass);
			rawObject = rawClass = IntPtr.Zero;
		}

		internal void Log(string methodName, object[] args)
		{
			Debug.Log("Android: " + className + "." + methodName + "(" + Format(args) + ")");
		}

		void LogField(string fieldName)
		{
			Debug.Log("Android: " + className + "." + fieldName);
		}

		T Answer<T>(string member)
		{
			if (typeof(T) != typeof(AndroidJavaObject))
				return default(T);
			AndroidJavaObject answer = new AndroidJavaObject();
			answer.className = className + "." + member;
			return (T)(object)answer;
		}

		internal static string Format(object[] args)
		{
			if (args == null)
				return string.Empty;
			List<string> parts = new List<string>();
			foreach (object a in args)
			{
				if (a == null)
					parts.Add("null");
				else if (a is string)
					parts.Add("\"" + a + "\"");
				else if (a is bool)
					parts.Add((bool)a ? "true" : "false");
				else
					parts.Add(Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture));
			}
			return string.Join(", ", parts);
		}

		public override string ToString()
		{
			if (stringValue != null)
				return "\"" + stringValue + "\"";
			if (mapEntries != null)
				return "{" + string.Join(", ", mapEntries) + "}";
			return className;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			this.className = className;
		}
	}

	// A JNI argument; only the slot of the argument's type is set
	public struct jvalue
	{
		public bool z;
		public sbyte b;
		public char c;
		public short s;
		public int i;
		public long j;
		public float f;
		public double d;
		public IntPtr l;
	}

	public static class AndroidJNIHelper
	{
		// A fake method id that remembers the method's name
		public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature)
		{
			return AndroidJavaObject.NewHandle(methodName);
		}

		// Strings become java.lang.String objects, AndroidJavaObjects their raw handles
		public static jvalue[] CreateJNIArgArray(object[] args)
		{
			jvalue[] values = new jvalue[args.Length];
			for (int n = 0; n < args.Length; n++)
			{
				object a = args[n];
				if (a is string) values[n].l = AndroidJavaObject.String((string)a).GetRawObject();
				else if (a is AndroidJavaObject) values[n].l = ((AndroidJavaObject)a).GetRawObject();
				else if (a is bool) values[n].z = (bool)a;
				else if (a is int) values[n].i = (int)a;
				else if (a is float) values[n].f = (float)a;
			}
			return values;
		}
	}

	public static class AndroidJNI
	{
		// Logs the call on the object behind obj; a Map's "put" keeps the entry
		static void Call(IntPtr obj, IntPtr methodID, jvalue[] args)
		{
			AndroidJavaObject target = AndroidJavaObject.FromHandle(obj) as AndroidJavaObject;
			string method = AndroidJavaObject.FromHandle(methodID) as string ?? "method" + methodID;
			object[] shown = new object[args != null ? args.Length : 0];
			for (int n = 0; n < shown.Length; n++)
				shown[n] = args[n].l != IntPtr.Zero ? AndroidJavaObject.FromHandle(args[n].l) : (object)args[n].i;
			if (target == null)
			{
				Debug.Log("Android: <object " + obj + ">." + method + "(" + AndroidJavaObject.Format(shown) + ")");
				return;
			}
			target.Log(method, shown);
			if (method == "put" && shown.Length == 2)
			{
				if (target.mapEntries == null)
					target.mapEntries = new List<string>();
				target.mapEntries.Add(Unquote(shown[0]) + "=" + Unquote(shown[1]));
			}
		}

		static string Unquote(object o)
		{
			AndroidJavaObject jo = o as AndroidJavaObject;
			if (jo != null && jo.stringValue != null)
				return jo.stringValue;
			return o != null ? o.ToString() : "null";
		}

		public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { Call(obj, methodID, args); return IntPtr.Zero; }
		public static void CallVoidMethod(IntPtr obj, IntPtr methodID, jvalue[] args) { Call(obj, methodID, args); }
	}
}
