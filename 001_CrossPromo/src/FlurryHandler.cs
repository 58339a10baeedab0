using UnityEngine;
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

public class FlurryHandler : MonoBehaviour
{

	/// <summary>
	/// Singelton instance
	/// </summary>
	[HideInInspector]
	public static FlurryHandler instance;

	/// <summary>
	/// The API key for iOS devices and settings for unityscript
	/// </summary>
	public FlurryKey ios;
	/// <summary>
	/// The API key for Android devices (google play) and settings for unityscript
	/// </summary>
	public FlurryKey google;
	/// <summary>
	/// The API key for Android devices (amazon) and settings for unityscript
	/// </summary>
	public FlurryKey amazon;

	private string apiKey;
	private bool flurryActive;

	private string tmpKeys;
	private string tmpObjects;
	private AndroidJavaClass cls_FlurryAgent;

	[DllImport("__Internal")]
	private static extern void _Flurry_startSession (string appName);
	[DllImport("__Internal")]
	private static extern void _Flurry_trackEvent (string eventName);
	[DllImport("__Internal")]
	private static extern void _Flurry_trackEventWithParameters (string eventName, string objects, string keys);
	[DllImport("__Internal")]
	private static extern void _Flurry_startTimedEvent (string eventName);
	[DllImport("__Internal")]
	private static extern void _Flurry_startTimedEventWithParameters (string eventName, string objects, string keys);
	[DllImport("__Internal")]
	private static extern void _Flurry_endTimedEvent (string eventName);

	private Dictionary<string, int> dict = new Dictionary<string, int>();

	void Awake()
	{
		instance = this;
		cls_FlurryAgent = null;

		SetKey (google, "googleFull");

		if (flurryActive)
		Init();
	}
	
	private void SetKey(FlurryKey _key, string _versionName)
	{
		Debug.Log("Flurry enabled: " + _versionName);
		apiKey = _key.apiKey;

		flurryActive = !string.IsNullOrEmpty(apiKey);
	}
	
	private void Init()
	{
		#if UNITY_EDITOR
		return;
		#endif
		
		instance.cls_FlurryAgent = new AndroidJavaClass("com.flurry.android.FlurryAgent");
		
		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				instance.cls_FlurryAgent.CallStatic("onStartSession", currentActivity, apiKey);
			}
		}
	}


	void OnDestroy()
	{
		if (!flurryActive) return;

		Dictionary<string, string> dictCopy = new Dictionary<string, string>();
		foreach(KeyValuePair<string, int> pair in dict)
		{
			dictCopy.Add(pair.Key, pair.Value.ToString());
		}
		LogEvent("Close", dictCopy);
		
		#if UNITY_EDITOR
		return;
		#endif

		using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject currentActivity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				cls_FlurryAgent.CallStatic("onEndSession", currentActivity);
			}
		}
	}
	
	public static void AddSessionEvent(string _name, int _num, bool _overwriteNum)
	{
		if (null == instance)
			return;
		
		int val = 0;
		if (instance.dict.TryGetValue(_name, out val))
		{
			instance.dict.Remove(_name);
		}
		instance.dict.Add(_name, _overwriteNum ? _num : val+_num);
	}
	
	public static void LogEvent(string _eventName)
	{
		Debug.LogWarning("Flurry.LogEvent: " + _eventName);
		
		#if UNITY_EDITOR
		return;
		#endif
		if (null == instance || !instance.flurryActive) return;

		instance.cls_FlurryAgent.CallStatic("logEvent", _eventName);
	}
	
	public static void LogEvent(string _eventName, string _key, string _value)
	{
		if (null == instance || false == instance.flurryActive)
			return;
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add (_key, _value);
		
		#if UNITY_EDITOR
		return;
		#endif
		
		LogEventAndroid(_eventName, dict, false);
	}
		
	public static void LogEvent(string _eventName, Dictionary<string, string> _params)
	{
		if (null == instance || false == instance.flurryActive)
			return;
		
		#if UNITY_EDITOR
		return;
		#endif
		
		LogEventAndroid(_eventName, _params, false);
	}
	
	public static void StartTimedEvent(string _eventName)
	{
		if (null == instance || false == instance.flurryActive)
			return;
		
		#if UNITY_EDITOR
		return;
		#endif
		
		instance.cls_FlurryAgent.CallStatic("logEvent", _eventName, true);
	}
	
	public static void StartTimedEvent(string _eventName, string _key, string _value)
	{
		if (null == instance || false == instance.flurryActive)
			return;
		
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add (_key, _value);
		
		#if UNITY_EDITOR
		return;
		#endif
		
		LogEventAndroid(_eventName, dict, true);
	}
	
	public static void StartTimedEvent(string _eventName, Dictionary<string, string> _params)
	{
		if (null == instance || false == instance.flurryActive)
			return;
		
		#if UNITY_EDITOR
		return;
		#endif
		
		LogEventAndroid(_eventName, _params, true);
	}
	
	public static void EndTimedEvent(string _eventName)
	{
		if (null == instance || false == instance.flurryActive)
			return;
		
		#if UNITY_EDITOR
		return;
		#endif
		
		instance.cls_FlurryAgent.CallStatic("endTimedEvent", _eventName);
	}

	private static void ParseParameters(Dictionary<string, string> _params)
	{
		instance.tmpKeys = string.Empty;
		instance.tmpObjects = string.Empty;
		
		foreach (KeyValuePair<string, string> entry in _params)
		{
			instance.tmpKeys += entry.Key + "|";
			instance.tmpObjects  += entry.Value + "|";
		}
	}

	private static void ParseIntParameters(Dictionary<string, int> _params)
	{
		instance.tmpKeys = string.Empty;
		instance.tmpObjects = string.Empty;
		
		foreach (KeyValuePair<string, int> entry in _params)
		{
			instance.tmpKeys += entry.Key + "|";
			instance.tmpObjects += entry.Value.ToString() + "|";
		}
	}

	private static void LogEventAndroid(string eventId, Dictionary<string, string> parameters, bool timed)
	{
#if UNITY_EDITOR
		return;
#endif
		
		// Create a java.util.HashMap<String,String> to hold the parameters
		
		using (AndroidJavaObject hashMap = new AndroidJavaObject("java.util.HashMap")) {

			// Add the HashMap access methods (ideally these should be cached somewhere central
			IntPtr putMethod = AndroidJNIHelper.GetMethodID(hashMap.GetRawClass(), "put",
			                                                "(Ljava/lang/Object;Ljava/lang/Object;)Ljava/lang/Object;");
			object[] args = new object[2] ;
			// Iterate through the input dictionary adding the parameters to the hashmap
			foreach (KeyValuePair<string, string> keyValuePair in parameters)
			{
				using (AndroidJavaObject key = new AndroidJavaObject("java.lang.String", keyValuePair.Key))
				{
					using (AndroidJavaObject value = new AndroidJavaObject("java.lang.String", keyValuePair.Value))
					{
						args[0] = key;
						args[1] = value;
						AndroidJNI.CallObjectMethod(hashMap.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(args));
					}
				}
			}
			
			// Send this event to Flurry
			if (timed)
				instance.cls_FlurryAgent.CallStatic("logEvent", eventId, hashMap, true);
			else
				instance.cls_FlurryAgent.CallStatic("logEvent", eventId, hashMap);
		}
	}
	
	[Serializable]
	public class FlurryKey
	{
		public string apiKey;
	}
}
