// Stands in for UnityEngine.SceneManagement.SceneManager: LoadScene takes effect at the end of the frame:
// every object not marked DontDestroyOnLoad is destroyed, the scene's builder (Host.RegisterScene) runs,
// then sceneLoaded is raised.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		internal const string DontDestroyOnLoadScene = "DontDestroyOnLoad";
		internal static string activeSceneName = "";
		static string pending;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return new Scene(activeSceneName); }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			if (!Host.HasScene(sceneName))
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			else
				pending = sceneName;
		}

		/// <summary>
		/// The LoadSceneMode passed to LoadScene is dropped: every load replaces the scene and
		/// reports Single, while Unity's Additive mode keeps the current objects.
		/// </summary>
		internal static void LoadPending()
		{
			if (pending == null) return;
			string name = pending;
			pending = null;
			foreach (GameObject go in Host.gameObjects.ToArray())
				if (!go.destroyed && go.transform.parent == null && go.sceneName != DontDestroyOnLoadScene)
					Host.DestroyNow(go);
			activeSceneName = name;
			Time.levelLoadTime = Time.time;
			Host.BuildScene(name);
			sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
		}

		internal static void Reset()
		{
			activeSceneName = "";
			pending = null;
			sceneLoaded = null;
		}
	}

	public struct Scene
	{
		readonly string m_name;
		internal Scene(string name) { m_name = name; }

		public string name { get { return m_name; } }
		public bool isLoaded { get { return m_name != null && m_name == SceneManager.activeSceneName; } }
		public bool IsValid() { return m_name != null; }

		public static bool operator ==(Scene a, Scene b) { return a.m_name == b.m_name; }
		public static bool operator !=(Scene a, Scene b) { return a.m_name != b.m_name; }
		public override bool Equals(object other) { return other is Scene s && s == this; }
		public override int GetHashCode() { return m_name == null ? 0 : m_name.GetHashCode(); }
	}

	public enum LoadSceneMode { Single = 0, Additive = 1 }
}
