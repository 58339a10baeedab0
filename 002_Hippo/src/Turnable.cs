/*
 * Rotates a UI element around z as the pointer is dragged around it, adding up the turned angle in
 * degrees. Each drag step measures the signed angle between the previous and current pointer
 * direction. The total is clamped to min..max when min < max, and otherwise wrapped by
 * ToolFunctions.WrapHeading.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class Turnable : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public float min;
	public float max;

	RectTransform rectTransform;
	float rcpRange;

	float angle;
	bool isTurning;
	Vector2 currVector;
	
	public float Angle { get { return angle; } }
	public float RelativeAngle { get { return (angle - min)*rcpRange;} }

	protected override void Awake ()
	{
		base.Awake ();
		rectTransform = transform as RectTransform;
		// RelativeAngle maps min..max onto 0..1, so min 0, max 90 and angle 45 give 0.5; an empty
		// range gives 0.
		rcpRange = (max > min) ? 1f / (max - min) : 0f;
	}

	public void ResetTurning()
	{
		angle = 0f;
		Vector3 euler = rectTransform.localEulerAngles;
		euler.z = -angle;
		rectTransform.localEulerAngles = euler;
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		if (object.ReferenceEquals(eventData.pointerDrag, gameObject))
		{
			isTurning = true;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, null, out currVector);
			// Stores the starting pointer direction, turned by the element's rotation and
			// normalized, for comparison on the first drag step.
			currVector = rectTransform.rotation * currVector;
			currVector.Normalize();
		}
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (!isTurning)
		{
			return;
		}

		Vector2 pos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, null, out pos);
		pos -= rectTransform.pivot;
		pos = rectTransform.rotation * pos;
		pos.Normalize();

		float dot = Vector2.Dot(currVector, pos);
		// This 2D cross product's sign gives the turn direction: positive for counterclockwise.
		float perp = currVector.x * pos.y - currVector.y * pos.x;

		if (dot > 1f || dot < -1f)
		{
			return;
		}

		float a = (float)(Math.Acos(dot) * (180.0/Math.PI));
		if (Mathf.Approximately(a, 0f))
		{
			return;
		}

		if (perp < 0f)
		{
			a = -a;
		}

		currVector = pos;

		angle += a;

		if (min < max)
		{
			angle = Mathf.Clamp(angle, min, max);
		}
		else
		{
			angle = ToolFunctions.WrapHeading(angle);
		}
		
		Vector3 euler = rectTransform.localEulerAngles;
		euler.z = angle;
		rectTransform.localEulerAngles = euler;
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (!isTurning)
		{
			return;
		}

		isTurning = false;
	}
}
