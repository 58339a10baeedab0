// Stands in for Unity's UnityEngine.Events: the UnityAction delegates and the UnityEvent lists of
// listeners (runtime listeners only; no serialized, inspector-set calls).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// The listener list shared by the UnityEvents; a call made while invoking sees the list as it was
	public abstract class UnityEventBase
	{
		protected readonly List<System.Delegate> calls = new List<System.Delegate>();

		public void RemoveAllListeners()
		{
			calls.Clear();
		}

		protected System.Delegate[] Snapshot()
		{
			return calls.ToArray();
		}
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveListener(UnityAction call) { calls.Remove(call); }

		public void Invoke()
		{
			foreach (System.Delegate d in Snapshot())
				((UnityAction)d)();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (System.Delegate d in Snapshot())
				((UnityAction<T0>)d)(arg0);
		}
	}

	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) { calls.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { calls.Remove(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (System.Delegate d in Snapshot())
				((UnityAction<T0, T1>)d)(arg0, arg1);
		}
	}
}
