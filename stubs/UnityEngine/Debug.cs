// Stands in for UnityEngine.Debug: every line goes to standard output and into Host.Log
// (errors prefixed "Error: ", warnings "Warning: ").
using System;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Fixed to true here, while Unity gives true only in the Editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }

		static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Host.Write(Text(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
		public static void LogWarning(object message) { Host.Write("Warning: " + Text(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
		public static void LogError(object message) { Host.Write("Error: " + Text(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
		public static void LogException(Exception exception)
		{
			Host.Write("Error: " + exception.GetType().Name + ": " + exception.Message);
			Console.Error.WriteLine(exception);
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) LogError("Assertion failed: " + Text(message)); }
		public static void Break() { }
	}
}
