// Stands in for UnityEngine.Application: the player on an Android device; the data path, network
// reachability and language are set by the host; OpenURL logs the URL.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string m_persistentDataPath;

		public static string persistentDataPath
		{
			get { return m_persistentDataPath ?? (m_persistentDataPath = Host.NewTempFolder()); }
		}
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static string version { get; set; } = "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
		/// <summary>
		/// Quit only writes a log line here and the program keeps running, unlike a Unity player,
		/// where Quit closes the application.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); }

		internal static void Reset(string path)
		{
			m_persistentDataPath = path ?? Host.NewTempFolder();
			Directory.CreateDirectory(m_persistentDataPath);
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			// this machine's language, English where no member fits
			SystemLanguage language;
			systemLanguage = Enum.TryParse(new CultureInfo(Host.MachineLanguage()).EnglishName, out language) ? language : SystemLanguage.English;
			targetFrameRate = -1;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
		Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian,
		Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian,
		Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
		ChineseTraditional, Unknown, Hungarian = 18
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Both values are fixed strings here, while Unity reports the operating system and model
		/// of the device that is running.
		/// </summary>
		public static string operatingSystem { get { return "Android OS 10 / API-29"; } }
		public static string deviceModel { get { return "Stand-in Device"; } }
	}
}
