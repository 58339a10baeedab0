// Stands in for Unity's UnityEngine.UI controls (Selectable, Button, InputField, ScrollRect):
// their state and events; a Button's click comes through the event system (Host.Tap).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField]
		bool m_Interactable = true;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField]
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		// Left clicks on an active, enabled and interactable button invoke onClick
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			if (!IsActive() || !IsInteractable())
				return;
			m_OnClick.Invoke();
		}
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }

		[SerializeField]
		string m_Text = string.Empty;
		[SerializeField]
		SubmitEvent m_OnEndEdit = new SubmitEvent();

		public int characterLimit;
		public Text textComponent;

		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }

		// Cut to characterLimit (0: no limit); the shown text follows
		public string text
		{
			get { return m_Text; }
			set
			{
				string v = value ?? string.Empty;
				if (characterLimit > 0 && v.Length > characterLimit)
					v = v.Substring(0, characterLimit);
				m_Text = v;
				if (textComponent != null)
					textComponent.text = v;
			}
		}

		// Leaving the field ends the edit: onEndEdit gets the text
		public void DeactivateInputField()
		{
			m_OnEndEdit.Invoke(m_Text);
		}
	}

	// Drags move content by the pointer's travel on the scrolling axes (no inertia); at the end of a
	// drag the content goes back within the view, as Unity's elastic movement does
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		public RectTransform content;
		public bool horizontal = true;
		public bool vertical = true;

		public Vector2 velocity { get; set; }
		bool dragging;
		Vector2 pointerStart;
		Vector2 contentStart;

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			velocity = Vector2.zero;
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
				return;
			pointerStart = eventData.position;
			contentStart = content.anchoredPosition;
			dragging = true;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive() || content == null)
				return;
			Vector2 travel = eventData.position - pointerStart;
			Vector2 pos = contentStart;
			if (horizontal)
				pos.x += travel.x;
			if (vertical)
				pos.y += travel.y;
			content.anchoredPosition = pos;
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
				return;
			dragging = false;
			if (content == null)
				return;
			Rect view = ((RectTransform)transform).rect, r = content.rect;
			Vector3 p = content.localPosition;
			if (horizontal)
				p.x += Offset(p.x + r.xMin, p.x + r.xMax, view.xMin, view.xMax, content.pivot.x);
			if (vertical)
				p.y += Offset(p.y + r.yMin, p.y + r.yMax, view.yMin, view.yMax, content.pivot.y);
			content.localPosition = p;
		}

		// How far the content moves on one axis to be within the view; a content smaller than the
		// view counts as the view's size about its pivot
		static float Offset(float min, float max, float viewMin, float viewMax, float pivot)
		{
			float excess = (viewMax - viewMin) - (max - min);
			if (excess > 0f)
			{
				min -= excess * pivot;
				max += excess * (1f - pivot);
			}
			return min > viewMin ? viewMin - min : max < viewMax ? viewMax - max : 0f;
		}
	}
}
