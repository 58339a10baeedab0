using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: sets up the stand-in engine, builds the locker room and runs frames, taking the
/// device's input and the animator controller's part from standard input (see README).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string dataPath = Environment.GetEnvironmentVariable("HIPPO_DATA");
		if (string.IsNullOrEmpty(dataPath))
		{
			dataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");
		}
		Directory.CreateDirectory(dataPath);

		Host.RegisterScene(LockerRoom.SceneName, LockerRoom.Build);
		Host.RegisterScene(TrainingRoom.SceneName, TrainingRoom.Build);
		Host.Reset(dataPath);
		Screen.width = 1024;
		Screen.height = 768;

		SceneManager.LoadScene(LockerRoom.SceneName);
		Host.Run(1f);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			if (line == "quit")
			{
				break;
			}
			try
			{
				Execute(line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries));
			}
			catch (Exception e)
			{
				Console.WriteLine("? " + line + ": " + e.Message);
			}
		}

		// Closing the app: every object is destroyed, so the game saves what is dirty.
		Host.Reset(dataPath);
	}

	private static void Execute(string[] cmd)
	{
		switch (cmd[0])
		{
			case "wait":
				Host.Run(Number(cmd[1]));
				return;
			case "tap":
				Host.Tap(Find(cmd[1]));
				break;
			case "press":
				Host.Press(Find(cmd[1]));
				break;
			case "release":
				Host.Release(Find(cmd[1]));
				break;
			case "drag":
				// drag <object> <target object>: drops it on the target's screen point
				Host.Drag(Find(cmd[1]), Host.ScreenPointOf(Find(cmd[2])));
				break;
			case "key":
				Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), cmd[1], true));
				break;
			case "gui":
				Host.ClickGUI(cmd[1] + (cmd.Length > 2 ? " " + cmd[2] : ""));
				break;
			case "type":
				// type <input field object> <text>: the text as entered, then the end of editing
				InputField field = Find(cmd[1]).GetComponentInChildren<InputField>();
				field.text = cmd.Length > 2 ? cmd[2] : "";
				field.onEndEdit.Invoke(field.text);
				break;
			case "tilt":
				string[] xyz = cmd[1].Split(',');
				Input.acceleration = new Vector3(Number(xyz[0]), Number(xyz[1]), Number(xyz[2]));
				break;
			case "play":
				// the animator controller's part: play a state on the object's Animator
				Find(cmd[1]).GetComponentInChildren<Animator>().Play(cmd[2]);
				break;
			case "event":
				// an animation event on the object
				Find(cmd[1]).SendMessage(cmd[2]);
				break;
			case "rate":
				// the device's user answers the rating dialog: 0 remind me later, 1 rate now, 2 no thanks
				RateMyAppWrapper.Answer(cmd[1]);
				break;
			case "network":
				Application.internetReachability = cmd[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			case "show":
				Show(FindAny(cmd[1]));
				return;
			default:
				Console.WriteLine("? unknown command: " + cmd[0]);
				return;
		}
		Host.Step();
	}

	private static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
		{
			throw new ArgumentException("no active object named " + name);
		}
		return go;
	}

	// an object shown or hidden: the active one of that name, else one under an active root
	private static GameObject FindAny(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go != null)
		{
			return go;
		}
		foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
		{
			Transform found = root.parent == null ? Utils.FindTransformInChildren(root, name) : null;
			if (found != null)
			{
				return found.gameObject;
			}
		}
		throw new ArgumentException("no object named " + name);
	}

	// what the screen shows of an object: where it is, and the texts and pictures under it
	private static void Show(GameObject go)
	{
		Transform t = go.transform;
		RectTransform rect = t as RectTransform;
		Console.WriteLine(PathOf(t) + (go.activeInHierarchy ? " active" : " hidden") + " at "
			+ (rect != null ? rect.anchoredPosition.ToString() : t.position.ToString()) + " rotation " + t.eulerAngles);
		foreach (Text text in go.GetComponentsInChildren<Text>(true))
		{
			Console.WriteLine("  " + PathOf(text.transform) + Hidden(text) + ": \"" + text.text + "\"");
		}
		foreach (RawImage image in go.GetComponentsInChildren<RawImage>(true))
		{
			Console.WriteLine("  " + PathOf(image.transform) + Hidden(image) + ": " + (image.texture != null ? image.texture.width + "x" + image.texture.height : "none"));
		}
	}

	private static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	private static string Hidden(Component c)
	{
		return c.gameObject.activeInHierarchy ? "" : " (hidden)";
	}

	private static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}
}
