// Stands in for UnityEngine.MonoBehaviour: a script; its messages are called by Host's frame loop,
// coroutines run there too.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;

		public static void print(object message) { Debug.Log(message); }

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_gameObject == null || !m_gameObject.activeInHierarchy || destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Host.coroutines.Add(co);
			co.Advance();
			return co;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in Host.coroutines.ToArray())
				if (co.owner == this && co.root == routine) co.Stop();
		}
		/// <summary>
		/// Invoke and InvokeRepeating run as coroutines owned by this script here, so this also
		/// cancels them, unlike Unity, where pending invokes survive StopAllCoroutines.
		/// </summary>
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Host.coroutines.ToArray())
				if (co.owner == this) co.Stop();
		}

		// ---- Invoke ----
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Coroutine co = StartCoroutine(Invoker(methodName, time, repeatRate));
			if (co != null) co.methodName = "invoke:" + methodName;
		}
		IEnumerator Invoker(string methodName, float time, float repeatRate)
		{
			float at = Time.time + time;
			do
			{
				while (Time.time < at) yield return null;
				Messages.Send(this, methodName, null);
				at += repeatRate;
			}
			while (repeatRate >= 0f);
		}
		public void CancelInvoke() { foreach (Coroutine co in Host.coroutines.ToArray()) if (co.owner == this && co.methodName != null && co.methodName.StartsWith("invoke:")) co.Stop(); }
	}
}
