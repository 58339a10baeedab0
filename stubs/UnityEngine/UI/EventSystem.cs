// Stands in for Unity's UnityEngine.EventSystems core: UIBehaviour, EventSystem, the event data and
// the handler interfaces. No input modules: the host's pointer (Host.Input.cs) plays their part.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	// Base of the UI components; its messages are virtual, as in Unity, so subclasses override them
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }

		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}

		public bool IsDestroyed()
		{
			return this == null;
		}
	}

	// The scene's event system; the first enabled one is current
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		public GameObject currentSelectedGameObject { get; private set; }

		protected override void OnEnable()
		{
			base.OnEnable();
			if (current == null)
				current = this;
		}

		/// <summary>
		/// Disabling the current system leaves current null even if another is still enabled; in
		/// Unity the next enabled EventSystem becomes current.
		/// </summary>
		protected override void OnDisable()
		{
			if (ReferenceEquals(current, this))
				current = null;
			base.OnDisable();
		}

		/// <summary>
		/// Only stores the object; Unity also sends deselect and select events to the old and new
		/// selection.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}

		protected EventSystem eventSystem;
		public bool used { get; private set; }

		public void Use() { used = true; }
	}

	// What a raycaster found under the pointer
	public struct RaycastResult
	{
		public GameObject gameObject;
		public BaseRaycaster module;
		public float distance;
		public Vector3 worldPosition;
		public Vector2 screenPosition;
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		/// <summary>
		/// Unity's constructor also sets useDragThreshold to true; here it starts false.
		/// </summary>
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			button = InputButton.Left;
		}

		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public InputButton button { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public bool eligibleForClick { get; set; }
		public bool dragging { get; set; }
		public bool useDragThreshold { get; set; }

		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public RaycastResult pointerCurrentRaycast { get; set; }
		public RaycastResult pointerPressRaycast { get; set; }
		public List<GameObject> hovered = new List<GameObject>();
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
}
