using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of the room's tappable objects (doors, lockers, the fridge): a tap opens it while it can
/// be used and no other one is open; a tap on the open one closes it.
/// </summary>
public abstract class Interactive : MonoBehaviour, IPointerClickHandler
{
	// layer number of the interactives; MainUI keeps world clicks off it while the hippo cannot interact
	public static readonly int Layer = 9;

	// the open interactive, or null
	public static Interactive Current { get; private set; }

	// layers that world clicks do not reach while this one is open
	public LayerMask disableRaycasts;

	protected bool isInteracting = false;
	protected bool canUse = true;

	// the hippo it works with
	protected HippoControl hippoControl;
	protected HeadControl headControl;

	#region MonoBehaviour

	void Awake()
	{
		// Found here, because the subclasses' OnAwake don't call the base.
		hippoControl = FindObjectOfType<HippoControl>();
		headControl = FindObjectOfType<HeadControl>();

		OnAwake();
	}

	void Start()
	{
		OnStart();
	}

	void Update()
	{
		OnUpdate();
	}

	void OnDestroy()
	{
		if (Current == this)
		{
			Current = null;
		}

		OnObjectDestroy();
	}

	#endregion

	public void OnPointerClick(PointerEventData eventData)
	{
		if (Current == this)
		{
			OnDeactivate();
		}
		else if (canUse && Current == null)
		{
			OnActivate();
		}
	}

	#region Hooks

	protected virtual void OnAwake()
	{
	}

	protected virtual void OnStart()
	{
	}

	protected virtual void OnUpdate()
	{
	}

	protected virtual void OnObjectDestroy()
	{
	}

	protected virtual void OnActivate()
	{
		isInteracting = true;
		Current = this;
	}

	protected virtual void OnDeactivate()
	{
		isInteracting = false;
		if (Current == this)
		{
			Current = null;
		}
	}

	#endregion
}
