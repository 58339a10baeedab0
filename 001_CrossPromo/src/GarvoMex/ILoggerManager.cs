using UnityEngine;
using System;

namespace GarvoMex
{
	/// <summary>
	/// Logger of the loca module, written through the engine's Debug log.
	/// </summary>
	public static class ILoggerManager
	{
		public static void LogWarning(string message)
		{
			Debug.LogWarning(message);
		}

		public static void LogError(string message)
		{
			Debug.LogError(message);
		}

		public static void LogException(Exception exception)
		{
			Debug.LogException(exception);
		}
	}
}
