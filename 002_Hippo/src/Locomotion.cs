using UnityEngine;
using Movement;

/// <summary>
/// Walks its object along a SegmentTrack and calls back at the end of the path.
/// </summary>
public class Locomotion : MonoBehaviour
{
	public delegate void PathFinished();

	// walking speed in units per second; turning in degrees per second
	public float moveSpeed = 1.5f;
	public float turnSpeed = 180f;

	private SegmentMover segmentMover = new SegmentMover();
	private SegmentTrack track = null;
	private bool moving = false;
	private bool backwards = false;
	private float distanceWalked = 0f;
	private PathFinished onFinished = null;

	public Vector3 Position { get { return transform.position; } }

	public bool IsMoving()
	{
		return moving;
	}

	public bool IsMoving(SegmentTrack track)
	{
		return moving && track != null && this.track == track;
	}

	/// <summary>
	/// Starts a walk from the track's start (its end when reverse), facing away from the way
	/// when backwards. The callback comes from a later Update, never from here.
	/// </summary>
	public void Move(SegmentTrack track, bool reverse, bool backwards, PathFinished onFinished)
	{
		this.track = track;
		this.backwards = backwards;
		this.onFinished = onFinished;

		segmentMover.Move(track, reverse, backwards);

		distanceWalked = 0f;
		moving = true;
	}

	void Update()
	{
		if (!moving)
		{
			return;
		}

		// A missing or empty track ends the walk at once.
		bool onTrack = (track != null) && segmentMover.Update(moveSpeed, turnSpeed, Time.deltaTime, ref backwards);
		if (onTrack)
		{
			transform.position = segmentMover.Position;

			float heading = backwards ? segmentMover.Heading + 180f : segmentMover.Heading;
			transform.rotation = Quaternion.Euler(0f, heading, 0f);

			distanceWalked += moveSpeed * Time.deltaTime;
		}

		if (!onTrack || distanceWalked >= track.Length)
		{
			moving = false;

			// Cleared first, so the callback may start the next walk.
			PathFinished finished = onFinished;
			onFinished = null;
			if (finished != null)
			{
				finished();
			}
		}
	}
}
