// Stands in for UnityEngine.Animator. There is no controller (that is art): Play(stateName) sets the
// layer's current state, whose normalizedTime then advances one per second; parameters are stored and
// readable, triggers read as bools until ResetTrigger; never in transition.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		class State { public int fullPathHash, shortNameHash; public float startTime; }

		readonly Dictionary<int, State> layers = new Dictionary<int, State>();
		readonly Dictionary<int, object> parameters = new Dictionary<int, object>();

		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public static int StringToHash(string name) { return (int)Crc32.Compute(Encoding.UTF8.GetBytes(name ?? "")); }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			// Every call logs the state name, which Unity does not do. Any name becomes the
			// current state, because this stub has no controller to check it against.
			string full = stateName.Contains(".") ? stateName : "Base Layer." + stateName;
			string shortName = stateName.Substring(stateName.LastIndexOf('.') + 1);
			SetState(layer, StringToHash(full), StringToHash(shortName), normalizedTime);
			Debug.Log("Animator " + name + ": " + stateName);
		}
		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			SetState(layer, stateNameHash, stateNameHash, normalizedTime);
		}
		/// <summary>
		/// The transition duration is ignored: the new state starts at once and IsInTransition
		/// stays false, whereas Unity blends over that time.
		/// </summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
		{
			Play(stateName, layer, normalizedTimeOffset);
		}

		void SetState(int layer, int fullHash, int shortHash, float normalizedTime)
		{
			if (layer < 0) layer = 0;
			layers.TryGetValue(layer, out State current);
			bool same = current != null && (current.fullPathHash == fullHash);
			if (same && float.IsNegativeInfinity(normalizedTime)) return;
			float offset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			layers[layer] = new State { fullPathHash = fullHash, shortNameHash = shortHash, startTime = Time.time - offset / Mathf.Max(speed, 1e-6f) };
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (!layers.TryGetValue(layerIndex, out State s)) return new AnimatorStateInfo(0, 0, 0f, speed);
			// Normalized time here is the elapsed time multiplied by the current speed, so
			// changing speed rescales time already played. Unity advances it frame by frame at
			// each frame's speed.
			return new AnimatorStateInfo(s.fullPathHash, s.shortNameHash, (Time.time - s.startTime) * speed, speed);
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(0, 0, 0f, speed); }
		public bool IsInTransition(int layerIndex) { return false; }
		public void Rebind() { layers.Clear(); parameters.Clear(); }

		public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { parameters[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { return parameters.TryGetValue(id, out object v) && v is int i ? i : 0; }
		public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { parameters[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { return parameters.TryGetValue(id, out object v) && v is float f ? f : 0f; }
		public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { return parameters.TryGetValue(id, out object v) && v is bool b && b; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { parameters[id] = false; }
	}

	public struct AnimatorStateInfo
	{
		readonly int m_fullPath, m_shortName;
		readonly float m_normalizedTime, m_speed;

		internal AnimatorStateInfo(int fullPath, int shortName, float normalizedTime, float speed)
		{
			m_fullPath = fullPath;
			m_shortName = shortName;
			m_normalizedTime = normalizedTime;
			m_speed = speed;
		}

		public int fullPathHash { get { return m_fullPath; } }
		public int shortNameHash { get { return m_shortName; } }
		public int nameHash { get { return m_fullPath; } }
		public float normalizedTime { get { return m_normalizedTime; } }
		/// <summary>
		/// Length is fixed at one second and every state loops in this stub, whereas Unity takes
		/// both values from the state's clip.
		/// </summary>
		public float length { get { return 1f; } }
		public float speed { get { return m_speed; } }
		public bool loop { get { return true; } }
		public bool IsName(string name)
		{
			int h = Animator.StringToHash(name);
			return h == m_fullPath || h == m_shortName;
		}
	}

	public class RuntimeAnimatorController : Object { }
}
