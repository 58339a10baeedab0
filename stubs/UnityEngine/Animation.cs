// Stands in for UnityEngine.Animation (legacy): Play(name) logs and starts that state; a state's
// normalizedTime advances one per second (clips are art: each lasts one second) and a state that is not
// looping stops at the end.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name]
		{
			get
			{
				if (name == null) return null;
				// An unknown name creates a new state in this stub, whereas Unity's indexer gives
				// null for a clip the component does not hold.
				if (!states.TryGetValue(name, out AnimationState s))
					states[name] = s = new AnimationState(name, wrapMode);
				return s;
			}
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values) if (s.isPlaying) return true;
				return false;
			}
		}
		public bool IsPlaying(string name) { return states.TryGetValue(name, out AnimationState s) && s.isPlaying; }

		public bool Play() { return Play(clip != null ? clip.name : "Default"); }
		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }
		public bool Play(string animation, PlayMode mode)
		{
			// The mode is ignored and every state stops. The call also logs the name and always
			// returns true, whereas Unity's Play returns false for a clip it does not have and
			// logs nothing.
			foreach (AnimationState s in states.Values) s.Stop();
			this[animation].Begin();
			Debug.Log("Animation " + name + ": " + animation);
			return true;
		}
		public void CrossFade(string animation) { Play(animation); }
		/// <summary>
		/// The fade length is ignored here: the state starts at once with no blend.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void Stop() { foreach (AnimationState s in states.Values) s.Stop(); }
		public void Stop(string name) { if (states.TryGetValue(name, out AnimationState s)) s.Stop(); }
	}

	public class AnimationState
	{
		bool playing;
		float startTime, stoppedTime;

		internal AnimationState(string name, WrapMode wrapMode) { this.name = name; this.wrapMode = wrapMode; }

		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip != null ? clip.length : 1f; } }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get { return isPlaying; } set { if (value) Begin(); else Stop(); } }
		public float normalizedTime
		{
			get { return playing ? (Time.time - startTime) * speed / length : stoppedTime; }
			set
			{
				if (playing) startTime = Time.time - value * length / (speed == 0f ? 1f : speed);
				else stoppedTime = value;
			}
		}
		public float time { get { return normalizedTime * length; } set { normalizedTime = value / length; } }
		internal bool isPlaying
		{
			get
			{
				if (!playing) return false;
				bool loops = wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever;
				return loops || (speed >= 0f ? normalizedTime < 1f : normalizedTime > 0f);
			}
		}

		internal void Begin()
		{
			playing = true;
			startTime = Time.time - (speed >= 0f ? 0f : length / -speed);
		}
		internal void Stop() { stoppedTime = 0f; playing = false; }
	}

	public sealed class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; } = true;
	}

	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
}
