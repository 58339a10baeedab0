using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Flying "+N": gained points fly from the hippo to the points display, where they are shown on
/// arrival.
/// </summary>
public class FlyingPoints : MonoBehaviour
{
	private class Flight
	{
		public int points;
		public Vector3 start;
		public float timeLeft;
	}

	private List<Flight> flights = new List<Flight>();

	/// <summary>
	/// Starts "+points" at the world position; it reaches the display after duration seconds.
	/// </summary>
	public void AddPoints(int points, Vector3 worldPos, float duration)
	{
		Flight flight = new Flight();
		flight.points = points;
		// screen point the flight starts from
		flight.start = (Camera.main != null) ? Camera.main.WorldToScreenPoint(worldPos) : worldPos;
		flight.timeLeft = duration;
		flights.Add(flight);
	}

	private void Update()
	{
		// in the order they were started
		int i = 0;
		while (i < flights.Count)
		{
			Flight flight = flights[i];
			flight.timeLeft -= Time.deltaTime;
			if (flight.timeLeft > 0)
			{
				++i;
				continue;
			}

			// no rendering: the arrival at the display is logged
			Debug.Log(string.Format("FlyingPoints: {0:+0;-0;0} from ({1:0}, {2:0})", flight.points, flight.start.x, flight.start.y));
			flights.RemoveAt(i);
		}
	}
}
