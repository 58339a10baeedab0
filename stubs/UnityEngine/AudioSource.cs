// Stands in for UnityEngine.AudioSource / AudioListener: no audio output; playing logs "Play sound: <clip>".
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public float spatialBlend { get; set; }
		public int priority { get; set; } = 128;
		/// <summary>
		/// Always false here, even right after Play, while Unity reports true while a clip is
		/// playing.
		/// </summary>
		public bool isPlaying { get { return false; } }

		public void Play() { Log(clip); }
		public void Play(ulong delay) { Log(clip); }
		public void PlayDelayed(float delay) { Log(clip); }
		public void PlayOneShot(AudioClip clip) { Log(clip); }
		public void PlayOneShot(AudioClip clip, float volumeScale) { Log(clip); }
		public void Stop() { }
		public void Pause() { }
		public void UnPause() { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Log(clip); }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { Log(clip); }

		static void Log(AudioClip clip) { if (clip != null) Debug.Log("Play sound: " + clip.name); }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}
}
