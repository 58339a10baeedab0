// Stands in for the device's pointer and keys and for Unity's input module: the host's taps and
// drags reach the game through the event system as on a touch screen. A UI object (one with a
// RectTransform) gets the pointer events itself (bubbling up to the first parent that handles
// them); a world object is hit at its screen point through every enabled PhysicsRaycaster.
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static partial class Host
	{
		// The pointer between Press and Release
		static PointerEventData pointer;

		// Cleared by Reset
		static partial void ResetUI()
		{
			pointer = null;
			EventSystem.current = null;
		}

		// Pointer down on target (UI: directly; world: whatever the raycasters hit at its screen point)
		public static void Press(GameObject target)
		{
			Vector2 position = ScreenPointOf(target);
			PressAt(position, HitOf(target, position));
		}

		// Pointer up over target, and a click when it is the object pressed
		public static void Release(GameObject target)
		{
			Vector2 position = ScreenPointOf(target);
			ReleaseAt(position, HitOf(target, position));
		}

		public static void Tap(GameObject target)
		{
			Press(target);
			Release(target);
		}

		// A click at a screen point: the topmost UI object there, else the nearest collider
		public static void Tap(Vector2 screenPoint)
		{
			RaycastResult hit = HitAt(screenPoint);
			PressAt(screenPoint, hit);
			ReleaseAt(screenPoint, hit);
		}

		// Press on target, then a frame per step moving the pointer to screenTo with a drag event
		// each (the first also begins the drag), then pointer up, drop and end of drag at screenTo
		public static void Drag(GameObject target, Vector2 screenTo, int steps = 5)
		{
			Press(target);
			PointerEventData p = pointer;
			Vector2 from = p.position;
			steps = Mathf.Max(1, steps);
			for (int i = 1; i <= steps; i++)
			{
				Step();
				Vector2 pos = from + (screenTo - from) * ((float)i / steps);
				p.delta = pos - p.position;
				p.position = pos;
				Input.mousePosition = pos;
				if (p.pointerDrag == null)
					continue;
				if (!p.dragging)
				{
					ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.beginDragHandler);
					p.dragging = true;
				}
				// A drag away from the pressed object ends its press without a click
				if (p.pointerPress != null && !ReferenceEquals(p.pointerPress, p.pointerDrag))
				{
					ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);
					p.eligibleForClick = false;
					p.pointerPress = null;
					p.rawPointerPress = null;
				}
				ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.dragHandler);
			}
			Step();
			ReleaseAt(screenTo, HitAt(screenTo));
		}

		static void PressAt(Vector2 position, RaycastResult hit)
		{
			GameObject over = hit.gameObject;
			PointerEventData p = new PointerEventData(EventSystem.current);
			pointer = p;
			p.position = position;
			p.pressPosition = position;
			p.delta = Vector2.zero;
			p.eligibleForClick = true;
			p.useDragThreshold = true;
			p.pointerCurrentRaycast = hit;
			p.pointerPressRaycast = hit;
			Input.mousePosition = position;
			// The touch also drives mouse button 0, as Unity's touch-to-mouse emulation does
			Input.SetMouseButton(0, true);
			if (over == null)
			{
				Debug.Log("Input: press at " + position + " hits nothing");
				return;
			}

			// The touch enters over and its parents
			p.pointerEnter = over;
			for (Transform t = over.transform; t != null; t = t.parent)
			{
				ExecuteEvents.Execute(t.gameObject, p, ExecuteEvents.pointerEnterHandler);
				p.hovered.Add(t.gameObject);
			}

			GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, p, ExecuteEvents.pointerDownHandler);
			if (pressed == null)
				pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);

			p.clickCount = 1;
			p.clickTime = Time.unscaledTime;
			p.pointerPress = pressed;
			p.rawPointerPress = over;
			p.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
			if (p.pointerDrag != null)
				ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.initializePotentialDrag);
		}

		static void ReleaseAt(Vector2 position, RaycastResult hit)
		{
			GameObject over = hit.gameObject;
			PointerEventData p = pointer ?? new PointerEventData(EventSystem.current);
			pointer = null;
			p.delta = position - p.position;
			p.position = position;
			p.pointerCurrentRaycast = hit;
			Input.mousePosition = position;
			Input.SetMouseButton(0, false);

			if (p.pointerPress != null)
				ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerUpHandler);

			GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
			if (p.pointerPress != null && ReferenceEquals(p.pointerPress, clickHandler) && p.eligibleForClick)
			{
				ExecuteEvents.Execute(p.pointerPress, p, ExecuteEvents.pointerClickHandler);
			}
			else if (p.pointerDrag != null && p.dragging && over != null)
			{
				ExecuteEvents.ExecuteHierarchy(over, p, ExecuteEvents.dropHandler);
			}
			p.eligibleForClick = false;
			p.pointerPress = null;
			p.rawPointerPress = null;

			if (p.pointerDrag != null && p.dragging)
				ExecuteEvents.Execute(p.pointerDrag, p, ExecuteEvents.endDragHandler);
			p.dragging = false;
			p.pointerDrag = null;

			// The touch leaves: every entered object gets its exit
			foreach (GameObject go in p.hovered)
				ExecuteEvents.Execute(go, p, ExecuteEvents.pointerExitHandler);
			p.hovered.Clear();
			p.pointerEnter = null;
		}

		// What the pointer is over when aimed at target: a UI object itself, else the world's hit
		static RaycastResult HitOf(GameObject target, Vector2 position)
		{
			if (target != null && target.transform is RectTransform)
				return UIResult(target, position);
			return WorldHitAt(position);
		}

		static RaycastResult UIResult(GameObject go, Vector2 position)
		{
			RaycastResult r = new RaycastResult();
			r.gameObject = go;
			r.screenPosition = position;
			r.worldPosition = position;
			return r;
		}

		// The topmost UI object containing the point, else the nearest collider the raycasters see
		static RaycastResult HitAt(Vector2 position)
		{
			GameObject ui = UIHitAt(position);
			return ui != null ? UIResult(ui, position) : WorldHitAt(position);
		}

		// The nearest hit of all enabled PhysicsRaycasters
		static RaycastResult WorldHitAt(Vector2 position)
		{
			PointerEventData data = new PointerEventData(EventSystem.current);
			data.position = position;
			List<RaycastResult> results = new List<RaycastResult>();
			foreach (PhysicsRaycaster raycaster in Object.FindObjectsOfType<PhysicsRaycaster>())
			{
				if (raycaster.isActiveAndEnabled)
					raycaster.Raycast(data, results);
			}
			results.Sort((a, b) => a.distance.CompareTo(b.distance));
			return results.Count > 0 ? results[0] : new RaycastResult();
		}

		// Of the active UI objects that show a graphic or handle events, the one drawn last (the
		// deepest in the hierarchy, later siblings over earlier ones)
		static GameObject UIHitAt(Vector2 position)
		{
			GameObject best = null;
			List<int> bestOrder = null;
			foreach (RectTransform rt in Object.FindObjectsOfType<RectTransform>())
			{
				GameObject go = rt.gameObject;
				if (!go.activeInHierarchy || !IsUITarget(go))
					continue;
				if (!RectTransformUtility.RectangleContainsScreenPoint(rt, position, null))
					continue;
				List<int> order = DrawOrder(rt);
				if (bestOrder == null || CompareOrder(order, bestOrder) > 0)
				{
					best = go;
					bestOrder = order;
				}
			}
			return best;
		}

		static bool IsUITarget(GameObject go)
		{
			foreach (Component c in go.GetComponents<Component>())
			{
				Graphic g = c as Graphic;
				if (g != null && g.isActiveAndEnabled && g.raycastTarget)
					return true;
				Behaviour b = c as Behaviour;
				if (c is IEventSystemHandler && (b == null || b.isActiveAndEnabled))
					return true;
			}
			return false;
		}

		// Sorting order of the nearest overriding (else the outermost) canvas, root creation order, then sibling indices down to t
		static List<int> DrawOrder(Transform t)
		{
			int sorting = 0;
			for (Transform c = t; c != null; c = c.parent)
			{
				Canvas canvas = c.GetComponent<Canvas>();
				if (canvas == null)
					continue;
				sorting = canvas.sortingOrder;
				if (canvas.overrideSorting)
					break;
			}
			List<int> order = new List<int>();
			for (; t.parent != null; t = t.parent)
				order.Insert(0, t.GetSiblingIndex());
			order.Insert(0, t.gameObject.GetInstanceID());
			order.Insert(0, sorting);
			return order;
		}

		static int CompareOrder(List<int> a, List<int> b)
		{
			for (int i = 0; i < a.Count && i < b.Count; i++)
			{
				if (a[i] != b[i])
					return a[i].CompareTo(b[i]);
			}
			return a.Count.CompareTo(b.Count);
		}

		// A UI object's rectangle centre; a world object's collider centre through the main camera
		public static Vector2 ScreenPointOf(GameObject target)
		{
			if (target == null)
				return Vector2.zero;
			RectTransform rt = target.transform as RectTransform;
			if (rt != null)
			{
				Vector3[] corners = new Vector3[4];
				rt.GetWorldCorners(corners);
				return (corners[0] + corners[2]) * 0.5f;
			}
			Collider col = target.GetComponentInChildren<Collider>();
			Vector3 world = col != null ? col.bounds.center : target.transform.position;
			Camera cam = Camera.main;
			return cam != null ? (Vector2)cam.WorldToScreenPoint(world) : Vector2.zero;
		}

		// Input.GetKeyUp(key) is true during the next frame
		public static void Key(KeyCode key)
		{
			Input.SetKeyUp(key);
		}

		// The next OnGUI's GUILayout.Button(text) returns true
		public static void ClickGUI(string text)
		{
			GUILayout.pendingClick = text;
		}
	}
}
