// Not a Unity type: the host's part of the engine stand-in. Unity's player runs the frame loop;
// here Host does it: reset, step a frame, run for a time, register how scenes are built, the log.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class Host
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<string> log = new List<string>();
		internal static bool inEndOfFrame;
		static float fixedAccumulator = 0.02f;

		// Every Debug/engine log line since the last Reset.
		public static List<string> Log { get { return log; } }

		// How SceneManager.LoadScene(name) builds the scene; kept across Reset.
		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		internal static bool HasScene(string name) { return name != null && scenes.ContainsKey(name); }
		internal static void BuildScene(string name) { scenes[name](); }

		// Destroys every object and clears the engine's statics; the data path is a fresh temp folder when null.
		public static void Reset(string persistentDataPath = null)
		{
			foreach (GameObject go in gameObjects.ToArray())
				if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			foreach (ScriptableObject so in scriptableObjects.ToArray()) DestroyNow(so);
			gameObjects.Clear();
			scriptableObjects.Clear();
			coroutines.Clear();
			pendingDestroys.Clear();
			inEndOfFrame = false;
			Time.Reset();
			fixedAccumulator = Time.fixedDeltaTime;
			SceneManager.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset(persistentDataPath);
			PlayerPrefs.Reset();
			Physics.Reset();
			Resources.Reset();
			Random.InitState(0);
			GUILayout.pendingClick = null;
			ResetUI();
			lock (log) log.Clear();
		}

		// The ui helper's statics (EventSystem.current, pointer state), cleared by Reset.
		static partial void ResetUI();

		// One frame: Start for new components, FixedUpdate (+ triggers), Update, coroutines, LateUpdate,
		// OnGUI, end-of-frame coroutines, destroys, a pending scene load.
		public static void Step(float deltaTime = 1f / 60f)
		{
			RunDestroys();   // those asked for since the last frame (e.g. in Awake while a scene was built)
			Time.BeginFrame(deltaTime);
			Input.BeginFrame();
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f && Time.fixedDeltaTime > 0f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.FixedStep();
				Time.inFixedStep = true;
				try
				{
					Broadcast("FixedUpdate");
					Physics.Simulate();
				}
				finally { Time.inFixedStep = false; }
			}
			Broadcast("Update");
			RunCoroutines(false);
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			GUILayout.pendingClick = null;
			inEndOfFrame = true;
			try { RunCoroutines(true); }
			finally { inEndOfFrame = false; }
			RunDestroys();
			SceneManager.LoadPending();
			Input.EndFrame();
		}

		// Steps frames until that much time has passed, and until the http downloads are done.
		public static void Run(float seconds, float deltaTime = 1f / 60f)
		{
			int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			for (int i = 0; i < frames || (WWW.Downloading && watch.Elapsed.TotalSeconds < 5); i++)
			{
				// an http download still running holds the next frame until it is done, for a few
				// seconds of real time at most
				while (WWW.Downloading && watch.Elapsed.TotalSeconds < 5) System.Threading.Thread.Sleep(5);
				Step(deltaTime);
			}
		}

		// This machine's language as a two-letter id, lowercase ("en" where none is set): the device's
		// language for the locale plugin and Application.systemLanguage
		public static string MachineLanguage()
		{
			string id = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
			if (string.IsNullOrEmpty(id) || id == "iv")
			{
				// Invariant culture: the environment's locale, e.g. "de_DE.UTF-8"
				string lang = Environment.GetEnvironmentVariable("LC_ALL");
				if (string.IsNullOrEmpty(lang))
					lang = Environment.GetEnvironmentVariable("LANG");
				id = string.IsNullOrEmpty(lang) ? string.Empty : lang.Split('_', '.', '-', '@')[0];
			}
			id = id.ToLowerInvariant();
			return (id.Length == 2) ? id : "en";
		}

		internal static void Write(string line)
		{
			lock (log) log.Add(line);
			Console.WriteLine(line);
		}

		// ---- registry ----
		internal static void Register(GameObject go) { gameObjects.Add(go); }
		internal static List<GameObject> AllGameObjects() { return gameObjects; }

		static List<MonoBehaviour> LiveBehaviours(bool onlyStarted)
		{
			List<MonoBehaviour> result = new List<MonoBehaviour>();
			foreach (GameObject go in gameObjects.ToArray())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is MonoBehaviour mb && mb.enabledCalled && (!onlyStarted || mb.started)) result.Add(mb);
			}
			return result;
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				List<MonoBehaviour> fresh = LiveBehaviours(false).FindAll(mb => !mb.started);
				if (fresh.Count == 0) return;
				foreach (MonoBehaviour mb in fresh)
				{
					if (mb.started || mb.destroyed || !mb.enabledCalled) continue;
					mb.started = true;
					Messages.Call(mb, "Start");
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in LiveBehaviours(true))
				if (!mb.destroyed && mb.enabledCalled) Messages.Call(mb, message);
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.owner == null || co.owner.destroyed) co.Stop();
				if (co.Ready(endOfFrame)) co.Advance();
			}
			coroutines.RemoveAll(co => co.done);
		}

		// ---- lifecycle ----
		// A component on an active object: Awake once, then OnEnable when enabled.
		internal static void Wake(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Messages.Call(c, "Awake");
			}
			if (c is Behaviour b && b.m_enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.enabledCalled = true;
				Messages.Call(b, "OnEnable");
			}
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (go.building || go.destroyed || wasActive == go.activeInHierarchy) return;
			if (wasActive) DeactivateTree(go);
			else ActivateTree(go);
		}

		internal static void ActivateTree(GameObject go)
		{
			if (!go.m_active || go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (!c.destroyed) Wake(c);
			}
			foreach (Transform child in go.transform.children.ToArray()) ActivateTree(child.gameObject);
		}

		static void DeactivateTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) StopCoroutines(mb);
				if (c.enabledCalled)
				{
					c.enabledCalled = false;
					Messages.Call(c, "OnDisable");
				}
			}
			foreach (Transform child in go.transform.children.ToArray()) DeactivateTree(child.gameObject);
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (b.m_enabled && !b.enabledCalled) Wake(b);
			else if (!b.m_enabled && b.enabledCalled)
			{
				b.enabledCalled = false;
				Messages.Call(b, "OnDisable");
			}
		}

		static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in coroutines)
				if (co.owner == mb) co.Stop();
		}

		// ---- destroy ----
		internal static void ScheduleDestroy(Object obj, float time) { pendingDestroys.Add(new KeyValuePair<Object, float>(obj, time)); }

		static void RunDestroys()
		{
			List<KeyValuePair<Object, float>> due = pendingDestroys.FindAll(p => p.Value <= Time.time + 1e-5f);
			pendingDestroys.RemoveAll(p => p.Value <= Time.time + 1e-5f);
			foreach (var p in due) DestroyNow(p.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject go)
			{
				if (go.activeInHierarchy) DeactivateTree(go);
				DestroyTree(go);
				Transform parent = go.transform.parent;
				if (parent != null) parent.children.Remove(go.transform);
				go.transform.m_parent = null;
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) StopCoroutines(mb);
				if (c.enabledCalled) { c.enabledCalled = false; Messages.Call(c, "OnDisable"); }
				if (c.awoken) Messages.Call(c, "OnDestroy");
				c.destroyed = true;
				c.gameObject?.components.Remove(c);
			}
			else if (obj is ScriptableObject so)
			{
				Messages.Call(so, "OnDisable");
				Messages.Call(so, "OnDestroy");
				so.destroyed = true;
				scriptableObjects.Remove(so);
			}
			else obj.destroyed = true;
		}

		static void DestroyTree(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) StopCoroutines(mb);
				if (c.awoken && !c.destroyed) Messages.Call(c, "OnDestroy");
			}
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
			gameObjects.Remove(go);
		}

		// A fresh temp folder for persistentDataPath.
		internal static string NewTempFolder()
		{
			string path = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			return path;
		}
	}
}
