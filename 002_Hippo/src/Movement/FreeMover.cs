using System;
using UnityEngine;

namespace Movement
{
	/// <summary>
	/// Kinematic 2D movement; stop to conserve energy...
	/// </summary>
	public class FreeMover : IMover
	{
		// target position & heading
		private Vector3 finalPosition;
		private float finalHeading;

		// current position & heading
		private Vector3 position;
		public Vector3 Position { get { return position; } }
		private float heading;
		public float Heading { get { return heading; } }

		// how much traveled (regardless of breaking)
		private float distanceTravelled;

		// how about remaining
		private float distanceToTarget;

		// when standing still, we still can adopt to a new heading for efficient start
		private float targetHeading;
		private float headingDiff;
		private float turnSpeedScale;
		private float currentTurnValue;

		/// <summary>
		/// Busy while a turn or any distance remains.
		/// </summary>
		public bool IsActive { get { return ((headingDiff != 0.0f) || (distanceToTarget > 0.0f)); } }

		/// <summary>
		/// Update the final values; the movement will happen on the next update call
		/// </summary>
		public bool Move(Vector3 position, float heading, Vector3 targetPosition, float targetHeading)
		{
			// current values
			this.position = position;
			this.heading = heading;

			// set target
			finalPosition = targetPosition;
			finalHeading = targetHeading;

			// calculate distance
			distanceTravelled = 0.0f;
			distanceToTarget = Vector3.Distance(this.position, finalPosition);

			return true;
		}

		// just do it without "will I arrive in time" test
		public bool Update(float moveSpeed, float turnSpeed, float time, ref bool backwards)
		{
			// update remaining distance
			Vector3 direction = finalPosition - position;
			distanceToTarget = direction.magnitude;
			direction.Normalize();

			// dir = (0, 0, 1)
			// X > 0       | X < 0
			// heading: 0    -> 180
			float newHeading = DirectionToHeading(direction);

			// nearing the target
			if (distanceToTarget < 0.5f)
			{
				// slow down nearing
				float turnFactor = 1.0f - Mathf.Clamp01(distanceToTarget * 2.0f);
				// Within 0.5 units the heading blends from the travel direction to the final
				// heading, e.g. at 0.25 units it is halfway.
				newHeading = Mathf.LerpAngle(newHeading, finalHeading, turnFactor);
			}

			// turn...
			SetHeading(newHeading);

			if (distanceToTarget > 0f)
			{
				// distance for this round
				float moveDelta = moveSpeed * time;

				// will arrive...
				if (distanceToTarget < moveDelta)
				{
					// The last step snaps to the target so it never overshoots.
					position = finalPosition;
					distanceTravelled += distanceToTarget;
				}
				// do not move if wrong direction
				else if (Mathf.Abs(headingDiff) < 130f)
				{
					// go...
					Vector3 moveStep = direction * moveDelta;
					position += moveStep;
					distanceTravelled += moveDelta;
				}
			}

			// rotation in XZ
			if (headingDiff != 0f)
			{
				float turnDelta = turnSpeed * time;
				UpdateTurning(turnDelta);
			}

			return (distanceToTarget > 0.0f) || (headingDiff != 0.0f);
		}

		// 0 = North
		private float DirectionToHeading(Vector3 direction)
		{
			// acos of z gives 0 for north and 180 for south, and the x sign picks the side, giving
			// -180..180.
			float heading = Mathf.Rad2Deg * Mathf.Acos(direction.z);
			// scale from 0 .. 180 to to -180 .. 0 when LEFT
			return direction.x >= 0 ? heading : -heading;
		}

		public float EvaluateSpeedValue(AnimationCurve curve, float distance)
		{
			if (distanceToTarget > 0.0f)
			{
				// full speed by default...
				float factor = 1.0f;

				// distanceToTarget = 3 ; has been walked 2
				// distance = 4 -> breaking from 1/4 left

				if (distance > 0.0f)
				{
					if (distanceTravelled < distance)
					{
						// Speed ramps up over the first distance units walked and down over the
						// last, e.g. 1 walked with distance 4 gives factor 0.25.
						factor = distanceTravelled / distance;
					}
					else if (distanceToTarget < distance)
					{
						factor = distanceToTarget / distance;
					}
				}

				return curve.Evaluate(factor);
			}

			// standing still but turning...
			if (headingDiff != 0.0f)
			{
				// Turning on the spot returns a small value whose sign is opposite to the turn
				// direction.
				return (currentTurnValue >= 0.0f) ? -0.25f : 0.25f;
			}

			// full stop
			return 0.0f;
		}

		protected bool OnMove(float deltaMove)
		{
			// anything allowed; no wall
			bool success = true;

			// for now, just remember what we've got...
			Vector3 newPosition = position;
			float newHeading = heading;

			position = newPosition;
			heading = newHeading;

			return success;
		}

		private void SetHeading(float newHeading)
		{
			// only store change
			if (newHeading == targetHeading)
			{
				return;
			}

			// store change
			headingDiff = ToolFunctions.WrapHeading(newHeading - heading);

			// no real change...
			if (headingDiff != 0.0f)
			{
				// store
				targetHeading = newHeading;

				// but not zero if wrong way
				turnSpeedScale = 1.0f;
			}
		}

		// goes to targetHeading incl. change and distance info
		// update "heading" field by delta...
		private void UpdateTurning(float turnDelta)
		{

			// update still difference
			headingDiff = ToolFunctions.WrapHeading(targetHeading - heading);

			currentTurnValue = 0.0f;

			// distance for this round
			float deltaDistanceLeft = turnSpeedScale * turnDelta;

			// is within reach?
			if ((headingDiff >= -deltaDistanceLeft) && (headingDiff <= deltaDistanceLeft))
			{
				currentTurnValue = headingDiff;
				headingDiff = 0.0f;
			}
			// turn left
			else if (headingDiff > 0.0f)
			{
				currentTurnValue = deltaDistanceLeft;
			}
			// turn right
			else if (headingDiff < 0.0f)
			{
				currentTurnValue = -deltaDistanceLeft;
			}

			// in any case, apply step
			heading = ToolFunctions.WrapHeading(heading + currentTurnValue);
		}
	}
}
