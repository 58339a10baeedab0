// Stands in for Unity's UnityEngine.EventSystems.ExecuteEvents: sends an event to the handler
// components of a GameObject, or of the first of it and its parents that has one.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		static T Pointer<T>(BaseEventData data) where T : BaseEventData
		{
			return data as T;
		}

		public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter(Pointer<PointerEventData>(d));
		public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit(Pointer<PointerEventData>(d));
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(Pointer<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(Pointer<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(Pointer<PointerEventData>(d));
		public static EventFunction<IInitializePotentialDragHandler> initializePotentialDrag { get; } = (h, d) => h.OnInitializePotentialDrag(Pointer<PointerEventData>(d));
		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(Pointer<PointerEventData>(d));
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(Pointer<PointerEventData>(d));
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(Pointer<PointerEventData>(d));
		public static EventFunction<IDropHandler> dropHandler { get; } = (h, d) => h.OnDrop(Pointer<PointerEventData>(d));

		// A handler counts when its object is active and, for a Behaviour, it is enabled
		static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
		{
			List<T> handlers = new List<T>();
			if (go == null || !go.activeInHierarchy)
				return handlers;
			foreach (Component c in go.GetComponents<Component>())
			{
				if (!(c is T))
					continue;
				Behaviour b = c as Behaviour;
				if (b != null && !b.enabled)
					continue;
				handlers.Add((T)(object)c);
			}
			return handlers;
		}

		// Calls functor on every handler of target; true when there was one
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T handler in handlers)
			{
				try
				{
					functor(handler, eventData);
				}
				catch (System.Exception e)
				{
					// Unity logs a handler's exception and goes on with the next handler
					Debug.LogException(e);
				}
			}
			return handlers.Count > 0;
		}

		// Executes on root or the first parent that handles T; answers the object that handled it
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (Execute(t.gameObject, eventData, callbackFunction))
					return t.gameObject;
			}
			return null;
		}

		public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
		{
			return Handlers<T>(go).Count > 0;
		}

		// root or its first parent that can handle T
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
			{
				if (CanHandleEvent<T>(t.gameObject))
					return t.gameObject;
			}
			return null;
		}
	}
}
