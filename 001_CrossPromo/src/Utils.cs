using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.IO;

public class Utils:MonoBehaviour
{
	private static Vector2 fingerPos= new Vector2(0,0);

	public static string IntToBinaryString(int _num)
	{
		string str = string.Empty;
		for (int i = 31; i >= 0; i--) 
		{
			// Most significant bit first, always 32 characters; 5 gives 29 zeros followed by
			// "101", and -1 gives 32 ones.
			str += (_num & (1 << i)) != 0 ? "1" : "0";
		}
		return str;
	}
	
	public static int GetNumberOfSetBits(int _num)
	{
		int count = 0;
		for (int i = 31; i >= 0; i--) 
		{
			// 1 << 31 is the sign bit, so negative numbers count it too; -1 gives 32.
			count += (_num & (1 << i)) != 0 ? 1 : 0;
		}
		return count;
	}

	public static string ListToString(System.Collections.IList list)
	{
		string str = "[";
		for (int i = 0; i < list.Count; i++) 
		{
			str += list[i] == null ? "null" : list[i].ToString();
			if(i < list.Count-1) str += ", ";
		}
		return str += "]";
	}
	
	public static string IntArrayToString(int[] a)
	{
		if(a.Length == 0) return "int[]";
		
		string str = "int["+a[0];
		for (int i = 1; i < a.Length; i++) 
		{
			str += ","+a[i];
		}
		return str += "]";
	}
	
	public static string ArrayToString(object[] a)
	{
		if(a.Length == 0) return "[]";
		
		string str = "["+a[0];
		for (int i = 1; i < a.Length; i++) 
		{
			str += ", "+a[i];
		}
		return str += "]";
	}
	
	public static int GetIntArraySum(int[] _array)
	{
		int sum = 0;
		for (int i = 0; i < _array.Length; i++) 
		{
			sum += _array[i];
		}
		return sum;
	}
	
	public static void SortArrayByNames(UnityEngine.Object[] array)
	{
		System.Array.Sort(array, new System.Comparison<UnityEngine.Object>(SortByName));
	}
	
	private static int SortByName(UnityEngine.Object a, UnityEngine.Object b)
	{
		// Case-insensitive, so "Button" and "button" compare equal and may end up in either order.
		return System.String.Compare(a.name, b.name, true);
	}
	
	public static int Limit(int min, int current, int max)
	{
		// If min is greater than max, max wins: Limit(5, 3, 2) returns 2.
		current = Mathf.Max(min, current);
		current = Mathf.Min(current, max);
		return current;
	}
	
	public static float Limit(float min, float current, float max)
	{
		current = Mathf.Max(min, current);
		current = Mathf.Min(current, max);
		return current;
	}
	
	public static bool AreColorsEqual(Color32 c1, Color32 c2)
	{
		return c1.a == c2.a && c1.b == c2.b && c1.g == c2.g && c1.r == c2.r;
	}
	
	public static void UpdateFingerPos()
	{
		// With no touch, the mouse position stands in for the finger, so the same code works in
		// the editor and on desktop. With several touches, only the first is used.
		if (Input.touchCount == 0)
		{
			fingerPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			return;
		}

		fingerPos = Input.touches[0].position;
	}

    public static Vector2 GetFingerPos()
	{
		return fingerPos;
	}

    public static void DestroyChildren(Transform _transform)
	{
		// note: GetChild() usage is necessary because:
		// "You should never iterate over the Transform as you destroy objects, as their indices will change."
		for(int i=_transform.childCount-1; i>=0; --i)
		{
			// Destroys right away rather than at frame end, so childCount is already lower when
			// this returns. The true flag also allows destroying assets, which removes prefab
			// content when called on an asset.
			DestroyImmediate(_transform.GetChild(i).gameObject, true);
		}
	}

	/// <summary>
	/// Disables all components
	/// </summary>
	/// <param name="gameObject">gameObject</param>
	public static void DisableAllComponents(GameObject gameObject)
		{
			if(!gameObject.activeInHierarchy) Debug.LogWarning("disabling components on inactive GameObject might not work as expected");
			// Covers the object itself and all active children; components on inactive children
			// are not returned and stay enabled.
			Behaviour[] components = gameObject.GetComponentsInChildren<Behaviour>();
			foreach(Behaviour component in components)
			{
				component.enabled = false;
			}
		}
	
	/// <summary>
	/// Finds the game object in given game object.
	/// </summary>
	/// <returns>The game object.</returns>
	/// <param name="_trans">search in the children of this game object</param>
	/// <param name="_name">Name.</param>
	public static Transform FindTransformInChildren(Transform _trans, string _name)
	{
		// The true flag includes inactive children and the root itself; the first match in
		// hierarchy order wins.
		Transform[] transforms = _trans.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < transforms.Length; i++)
		{
			if (transforms[i].name == _name) return transforms[i];
		}
		return null;
	}
	
	
	/// <summary>
	/// Is the Internet available?
	/// </summary>
	/// <returns>true if yes, false if no or maybe (cant tell)</returns>
	public static bool IsInternetAvailable()
	{
		var b = false;
		var internetReach = Application.internetReachability;
		
		// Any reachability other than NotReachable counts as available, even though this does not
		// prove that a server can be reached.
		if(internetReach == NetworkReachability.NotReachable)
		{
			b = false;
		}
		else
		{
			b = true;
		}
		
		return b;
	}
	
	/// <summary>
	/// Get the local base path: the project folder in the editor, the persistent data path otherwise.
	/// </summary>
	/// <returns>path as string</returns>
	public static string GetLocalPath()
	{
		var localPath = "";
		if (Application.isEditor)
			localPath = Application.dataPath + "/../";
		else
			localPath = Application.persistentDataPath + "/";
		
		return localPath;
	}
	
	/// <summary>
	/// Get a string in the format "minutes:seconds:milliseconds"
	/// </summary>
	/// <returns>formatted time as string</returns>
	/// <param name="_seconds">time in seconds</param>
	public static string GetFormattedTime(float _seconds)
	{
		// Example: 75.5 gives 1 minute, 15 seconds and 500 ms, formatted "1:15.500". Minutes are
		// not zero-padded. The float cast can drop a millisecond, so 0.007 may come out as 6.
		int minutes = (int)(_seconds / 60);
		_seconds -= minutes * 60;
		
		int seconds = (int)_seconds;
		_seconds -= seconds;
		
		int milliseconds = (int)(_seconds*1000);
		
		string sSeconds		= seconds < 10 ? "0" + seconds : "" + seconds;
		string sMilliseconds= milliseconds < 10 ? "0" + milliseconds : "" + milliseconds;
		// Pads to three digits in two steps: 7 becomes "07", then "007".
		sMilliseconds		= milliseconds < 100 ? "0" + sMilliseconds : sMilliseconds;
		
		return minutes + ":" + sSeconds + "." + sMilliseconds;
	}
	
	/// <summary>
	/// Gets the classes by base or interface.
	/// </summary>
	/// <returns>The classes by base or interface.</returns>
	/// <param name="_type">type given by typeof(BASEORINTERFACE)</param>
	public static Type[] GetClassesByBaseOrInterface(Type _type)
	{
		// GetTypes throws if any loaded assembly has types that cannot be loaded.
		var typeQuery = from x in AppDomain.CurrentDomain.GetAssemblies().SelectMany(x=>x.GetTypes())
			where _type.IsAssignableFrom(x) && !x.IsInterface && !x.IsAbstract
				select x;
		
		return typeQuery.ToArray<Type>();
	}
	
	/// <summary>
	/// Floors the rect.
	/// </summary>
	/// <returns>The rect.</returns>
	/// <param name="_rect">Rect.</param>
	public static Rect FloorRect(Rect _rect)
	{
		_rect.x = Mathf.Floor(_rect.x);
		_rect.y = Mathf.Floor(_rect.y);
		_rect.width = Mathf.Floor(_rect.width);
		_rect.height = Mathf.Floor(_rect.height);
		return _rect;
	}
	
	/// <summary>
	/// Sets the active state recursively.
	/// </summary>
	/// <param name="_gameObject">Game object.</param>
	/// <param name="_active">If set to <c>true</c> _active.</param>
	public static void SetActiveRecursively(GameObject _gameObject, bool _active)
	{
		Transform[] transforms = _gameObject.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < transforms.Length; i++)
		{
			transforms[i].gameObject.SetActive(_active);
		}
		// Redundant for the root, which the array already includes through
		// GetComponentsInChildren.
		_gameObject.SetActive(_active);
	}
	
	#region For iOS 7 clipping bug
	public static int GetIOSMajorVersion()
	{
		var intMajorIOSVersion = -1;
		var stringIOSVersion = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
		// Reads only the first character, so version 10 and above reads as 1. If the string is
		// empty, Substring throws; if the character is not a digit, TryParse writes 0, not -1.
		int.TryParse(stringIOSVersion.Substring(0,1), out intMajorIOSVersion);
		
		Debug.Log("ios major version detected:" + intMajorIOSVersion);
		return intMajorIOSVersion;
	}
	#endregion


    public static string GetLocalStoragePath( string fileName )
    {
        var basePath = Application.persistentDataPath;
        var fullPath = Path.Combine( basePath, fileName );
        return fullPath;
    }
}
