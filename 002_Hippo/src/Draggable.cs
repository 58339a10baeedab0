/*
 * Moves this UI element by the pointer's screen movement on each drag event while it is the object
 * being dragged.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class Draggable : UIBehaviour, IDragHandler
{
	public void OnDrag(PointerEventData eventData)
	{
		if (object.ReferenceEquals(gameObject, eventData.pointerDrag))
		{
			RectTransform tr = transform as RectTransform;
			tr.anchoredPosition += eventData.delta;
		}
	}
}
