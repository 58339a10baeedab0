using UnityEngine;

/// <summary>
/// The background music, kept across scenes; a change starts the named music, asking for the
/// playing one does nothing.
/// </summary>
public class MusicManager : MonoBehaviour
{
	private static MusicManager instance;

	private string current;

	public static void SetMusic(string name)
	{
		if (instance == null)
		{
			instance = new GameObject("MusicManager").AddComponent<MusicManager>();
			DontDestroyOnLoad(instance.gameObject);
		}

		instance.Play(name);
	}

	private void Play(string name)
	{
		if (name == current)
		{
			return;
		}

		current = name;
		// no audio output: the start of a music is logged
		Debug.Log("Music: " + name);
	}
}
