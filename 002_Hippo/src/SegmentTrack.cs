using UnityEngine;

/// <summary>
/// A path of straight segments through world points: the points given, else the children's
/// positions in order.
/// </summary>
public class SegmentTrack : MonoBehaviour
{
	public Vector3[] points = null;

	public float Length
	{
		get
		{
			Vector3[] p = GetPoints();
			float length = 0f;
			for (int i = 1; i < p.Length; ++i)
			{
				length += Vector3.Distance(p[i - 1], p[i]);
			}
			return length;
		}
	}

	/// <summary>
	/// Position and heading (degrees, 0 = +z) at a distance along the track. The distance is
	/// clamped to the track's ends; segmentHint is the segment to start the search at (-1: none)
	/// and returns the segment found. False when the track has fewer than two points.
	/// </summary>
	public bool QueryPosition(ref float distance, ref int segmentHint, out Vector3 position, out float heading)
	{
		Vector3[] p = GetPoints();
		heading = 0f;
		if (p.Length < 2)
		{
			position = p.Length == 1 ? p[0] : transform.position;
			return false;
		}

		// distance along the track at each point
		float[] start = new float[p.Length];
		for (int i = 1; i < p.Length; ++i)
		{
			start[i] = start[i - 1] + Vector3.Distance(p[i - 1], p[i]);
		}

		distance = Mathf.Clamp(distance, 0f, start[p.Length - 1]);

		int segment = (segmentHint >= 0 && segmentHint < p.Length - 1) ? segmentHint : 0;
		while (segment > 0 && distance < start[segment])
		{
			--segment;
		}
		while (segment < p.Length - 2 && distance > start[segment + 1])
		{
			++segment;
		}
		segmentHint = segment;

		float segmentLength = start[segment + 1] - start[segment];
		float t = segmentLength > 0f ? (distance - start[segment]) / segmentLength : 0f;
		position = Vector3.Lerp(p[segment], p[segment + 1], t);

		Vector3 direction = p[segment + 1] - p[segment];
		heading = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg;
		return true;
	}

	private Vector3[] GetPoints()
	{
		if (points != null && points.Length > 0)
		{
			return points;
		}

		Vector3[] childPoints = new Vector3[transform.childCount];
		for (int i = 0; i < childPoints.Length; ++i)
		{
			childPoints[i] = transform.GetChild(i).position;
		}
		return childPoints;
	}
}
