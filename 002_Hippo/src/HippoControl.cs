using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of the room hippos: times the animator's states, walks, takes touches and dropped items.
/// </summary>
public class HippoControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	// layer number of the hippo; MainUI keeps world clicks off it while the hippo cannot interact
	public static readonly int Layer = 8;

	public Animator bodyAnimator;

	protected HeadControl headControl;
	protected Locomotion mover;
	protected ItemAttachments itemAttachments;

	protected AnimatorStateInfo animCurrentStateInfo;
	protected bool inTransition = false;

	protected int state_Stand = 0;

	private AudioSource audioSource;

	private int lastStateHash = 0;
	private float stateTimer = 0f;

	private Item lastItem = null;

	public bool IsAwake { get; protected set; }

	// set while a popup is open: the hippo's state timer and reactions pause
	public bool Freeze { get; set; }

	public bool InTransition { get { return inTransition; } }

	public bool IsMoving { get { return mover != null && mover.IsMoving(); } }

	/// <summary>
	/// Standing, not walking and not blending between states.
	/// </summary>
	public virtual bool IsIdle { get { return animCurrentStateInfo.fullPathHash == state_Stand && !IsMoving && !inTransition; } }

	public virtual bool CanInteract { get { return !Freeze && !IsMoving; } }

	/// <summary>
	/// The item last used on the hippo; reading it clears it.
	/// </summary>
	public Item LastItem
	{
		get
		{
			Item item = lastItem;
			lastItem = null;
			return item;
		}
	}

	#region MonoBehaviour

	void Awake()
	{
		if (bodyAnimator == null)
		{
			bodyAnimator = GetComponentInChildren<Animator>();
		}

		headControl = GetComponentInChildren<HeadControl>();
		mover = GetComponent<Locomotion>();
		itemAttachments = GetComponentInChildren<ItemAttachments>();

		audioSource = GetComponent<AudioSource>();
		if (audioSource == null)
		{
			audioSource = gameObject.AddComponent<AudioSource>();
		}

		InitAnimationSystem();
		OnAwake();
	}

	void Start()
	{
		OnStart();
	}

	void Update()
	{
		// A frozen hippo neither counts time in its state nor reacts to it.
		if (Freeze)
		{
			return;
		}

		animCurrentStateInfo = bodyAnimator.GetCurrentAnimatorStateInfo(0);
		inTransition = bodyAnimator.IsInTransition(0);

		// The timer restarts with each new state; walking restarts it too, as the controller's
		// walk state would.
		if (animCurrentStateInfo.fullPathHash != lastStateHash || IsMoving)
		{
			lastStateHash = animCurrentStateInfo.fullPathHash;
			stateTimer = 0f;
		}
		else
		{
			stateTimer += Time.deltaTime;
		}

		UpdateAnimationState(stateTimer);
	}

	#endregion

	#region Hooks

	protected virtual void OnAwake()
	{
	}

	protected virtual void InitAnimationSystem()
	{
		state_Stand = Animator.StringToHash("Base Layer.Stand");
	}

	protected virtual void OnStart()
	{
		// any scene's hippo takes over; flying points start at it
		if (HippoAttributes.Instance != null)
		{
			HippoAttributes.Instance.SetHippo(this);
		}
	}

	protected virtual void UpdateAnimationState(float stateTimer)
	{
	}

	protected virtual bool OnItemUse(Item item)
	{
		return false;
	}

	/// <summary>
	/// A touch on the hippo went down (true) or up (false).
	/// </summary>
	public virtual void OnHippoTouch(bool pressed)
	{
	}

	#endregion

	#region State timer

	protected void ForceResetStateTimer()
	{
		stateTimer = 0f;
	}

	// Restarts the idle countdown; only the standing state has one.
	protected void ResetIdleStateTimer()
	{
		if (animCurrentStateInfo.fullPathHash == state_Stand)
		{
			stateTimer = 0f;
		}
	}

	#endregion

	#region Touch

	public void OnPointerDown(PointerEventData eventData)
	{
		OnHippoTouch(true);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		OnHippoTouch(false);
	}

	#endregion

	public void PlaySound(AudioClip clip)
	{
		if (clip != null)
		{
			audioSource.PlayOneShot(clip);
		}
	}

	/// <summary>
	/// Uses an item dropped at a screen point when the point is on the hippo; true when it was used.
	/// </summary>
	public bool DropItem(Vector2 screenPos, Item item)
	{
		if (item == null || !CanInteract || Camera.main == null)
		{
			return false;
		}

		// Hit-test the hippo's own colliders through the camera.
		Ray ray = Camera.main.ScreenPointToRay(screenPos);
		bool onHippo = false;
		foreach (Collider hippoCollider in GetComponentsInChildren<Collider>())
		{
			RaycastHit hit;
			if (hippoCollider.Raycast(ray, out hit, Mathf.Infinity))
			{
				onHippo = true;
				break;
			}
		}

		if (!onHippo || !OnItemUse(item))
		{
			return false;
		}

		lastItem = item;
		return true;
	}

	public Vector3 GetFlyingPointsStart()
	{
		if (headControl != null && headControl.Head != null)
		{
			return headControl.Head.position;
		}
		return transform.position;
	}
}
