/*
 * Moves an object along a SegmentTrack by keeping a distance along it and resolving that distance
 * to a position and heading. Move picks the track and direction and resets that state, then each
 * Update advances the distance through OnMove. OnMove flips the caller's backwards flag when the
 * heading jumps by more than 90 degrees.
 */
using UnityEngine;

namespace Movement
{
    public class SegmentMover : IMover
    {
        private SegmentTrack track;
        private bool reverse;

        /// <summary>
        /// Passed by reference to QueryPosition on every step and reset to -1 by Move.
        /// </summary>
        private int trackHint;
        private float trackDistance;
        private Vector3 position;
        private float heading;
        /// <summary>
        /// Keeps the first sample after Move from being compared with a heading left over from the
        /// previous track.
        /// </summary>
        private bool firstQuery;

        public SegmentMover()
        {
            reverse = false;

            trackHint = -1;
            trackDistance = 0.0f;
        }

        //Properties

        public SegmentTrack Track { get { return track; } }
        public Vector3 Position { get { return position; } }
        /// <summary>
        /// In reverse, the track heading is turned by 180 degrees and wrapped.
        /// </summary>
        public float Heading { get { return !reverse ? heading : ToolFunctions.WrapHeading(heading + 180.0f); } }

        //Methods

        public bool Move(SegmentTrack track, bool reverse, bool backwards)
        {
            if (null == track) 
                return false;

            this.track = track;
            this.reverse = reverse;

            trackHint = -1;
            // Reverse travel starts at the track's end, and OnMove then subtracts from the
            // distance.
            if (!this.reverse)
                trackDistance = 0.0f;
            else
                trackDistance = this.track.Length;
            firstQuery = true;

            return true;
        }

        public bool Update(float moveSpeed, float turnSpeed, float time, ref bool backwards)
        {
            // Calculate new position
            float moveDistance = moveSpeed * time;
            if (!OnMove(moveDistance, ref backwards))
                return false;
            return true;
        }

        public float EvaluateSpeedValue(AnimationCurve curve, float distance)
        {
            float speedT = 1.0f;
            if (distance > 0.0f)
            {
                // The curve input ramps up and down near the ends: with distance 2 and track
                // length 10, a trackDistance of 0.5 gives 0.25, and 9 gives (10-9)/2 = 0.5.
                if (trackDistance < distance)
                    speedT = trackDistance / distance;
                else if(trackDistance + distance >= track.Length)
                    speedT = (track.Length - trackDistance) / distance;
            }

            return curve.Evaluate(speedT);
        }

        //Internals

        protected bool OnMove(float deltaMove, ref bool backwards)
        {
            if (!reverse)
                trackDistance += deltaMove;
            else
                trackDistance -= deltaMove;

            bool success = true;
            Vector3 newPosition;
            float newHeading;
            // The distance goes in by reference, so the track may change the stored value.
            if (!track.QueryPosition(ref trackDistance, ref trackHint, out newPosition, out newHeading))
            {
                success = false;
            }
            else
            {
                position = newPosition;

                if (!firstQuery)
                {
                    float deltaAngle = Mathf.DeltaAngle(heading, newHeading);
                    // A turn of more than 90 degrees between samples counts as a direction
                    // reversal.
                    if (Mathf.Abs(deltaAngle) > 90.0f)
                        backwards = !backwards;
                }
                heading = newHeading;

                firstQuery = false;
            }

            return success;
        }
    }
}
