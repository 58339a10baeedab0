/*
 * Contract for a mover that exposes position and heading and advances by move speed, turn speed
 * and time; Update can change the caller's backwards flag through its ref parameter.
 */
using UnityEngine;

namespace Movement
{
    public interface IMover
    {
        Vector3 Position { get; }
        float Heading { get; }
        bool Update(float moveSpeed, float turnSpeed, float time, ref bool backwards);
        float EvaluateSpeedValue(AnimationCurve curve, float distance);
    }
}
