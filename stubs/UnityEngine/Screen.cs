// Stands in for UnityEngine.Screen: the device's screen size, set by the host (default 1024x768).
namespace UnityEngine
{
	public static class Screen
	{
		/// <summary>
		/// Width and height are settable here; Unity's are read-only.
		/// </summary>
		public static int width { get; set; } = 1024;
		public static int height { get; set; } = 768;
		public static float dpi { get; set; } = 160f;
		public static int sleepTimeout { get; set; }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

		internal static void Reset()
		{
			width = 1024;
			height = 768;
			orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
