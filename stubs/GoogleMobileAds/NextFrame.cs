// Stands in for the ads SDK's callbacks from the device: they reach the game on a later frame.
// (Not an SDK type: a hidden helper object whose Update runs what was queued during the frame
// before or earlier; it goes with the objects when the host resets, and so does its queue.)
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds
{
	internal class NextFrame : MonoBehaviour
	{
		static NextFrame instance;
		readonly List<KeyValuePair<int, Action>> queue = new List<KeyValuePair<int, Action>>();

		public static void Run(Action action)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("GoogleMobileAds.NextFrame");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<NextFrame>();
			}
			instance.queue.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
		}

		void Update()
		{
			// Only what was queued before this frame
			List<KeyValuePair<int, Action>> due = queue.FindAll(e => e.Key < Time.frameCount);
			queue.RemoveAll(e => e.Key < Time.frameCount);
			foreach (KeyValuePair<int, Action> e in due)
				e.Value();
		}
	}
}
