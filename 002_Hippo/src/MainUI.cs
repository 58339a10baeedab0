/*
 * Base class for scene UI that queues popup windows and shows them one at a time. While a popup is
 * open, it freezes the hippo and blocks physics raycasts. Awake saves the raycaster's event mask,
 * and each Update picks the mask from the popup state and from UpdateRaycastMask. Subclasses
 * extend it through OnAwake, OnStart, OnUpdate and OnObjectDestroy. Level-ups reported by
 * HippoAttributes become queued popups.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class MainUI : MonoBehaviour
{
	/// <summary>
	/// While a popup is open this is measured in real time, so it keeps advancing regardless of
	/// Time.timeScale.
	/// </summary>
	public static float DeltaTime { get; private set; }
	
	public RectTransform popupNewLevel;
	public AudioClip clickSound;

	/// <summary>
	/// Queued popups count as visible unless popups are disabled.
	/// </summary>
	protected bool IsPopupVisible { get { return popupWindow != null || (!disablePopups && popupCache.Count > 0); } }

	private HippoControl hippoControl;
	private Fader fader;
	
	private UI.PopupWindow popupWindow;
	private float timeStamp;
	private Queue<UI.PopupWindow> popupCache;

	protected bool disablePopups;
	protected PhysicsRaycaster physicsRaycaster;
	protected int raycastMask;

	void Awake()
	{
		Application.targetFrameRate = 60;

		fader = GetComponent<Fader>();
		hippoControl = FindObjectOfType<HippoControl>();
		
		popupCache = new Queue<UI.PopupWindow>();
		disablePopups = false;
		
		physicsRaycaster = FindObjectOfType<PhysicsRaycaster>();
		raycastMask = (int)physicsRaycaster.eventMask;
		// 3D pointer events stay off until the first Update restores the saved mask.
		physicsRaycaster.eventMask = 0;

		OnAwake();
		
		popupNewLevel.gameObject.SetActive(false);
	}

	protected virtual void OnAwake()
	{
		
	}

	void OnDestroy()
	{
		OnObjectDestroy();

		if(HippoAttributes.Instance != null)
		{
			// Guarded because HippoAttributes may already be gone when this object is destroyed.
			HippoAttributes.Instance.OnLevelUp -= OnLevelUp;
		}
	}

	protected virtual void OnObjectDestroy()
	{

	}

	void Start()
	{
		useGUILayout = false;

		if(fader != null)
		{
			// Snaps to faded out, then fades in over 2 seconds.
			fader.FadeOut(0.0f);
			fader.FadeIn(2.0f);
		}
		
		HippoAttributes.Instance.OnLevelUp += OnLevelUp;
		
		OnStart();
	}

	protected virtual void OnStart()
	{

	}

	void Update()
	{
		// Queued popups wait until the hippo has a name.
		if(!disablePopups && popupWindow == null && popupCache.Count > 0 && !string.IsNullOrEmpty(HippoAttributes.Instance.Name))
		{
			popupWindow = popupCache.Dequeue();
			if(popupWindow != null)
			{
				popupWindow.Initialize();
				// Resets the timestamp so the popup's first DeltaTime starts counting from its
				// opening.
				timeStamp = Time.realtimeSinceStartup;
			}
		}
		else if(popupWindow != null && popupWindow.IsClosed)
		{
			popupWindow = null;
			// The freeze is lifted on the frame the popup reports closed.
			hippoControl.Freeze = false; 
		}

		if(popupWindow == null)
		{
			DeltaTime = Time.deltaTime;
		}
		else
		{
			float realtime = Time.realtimeSinceStartup;
			// For example, real times of 10.00 and 10.02 give a DeltaTime of 0.02.
			DeltaTime = realtime - timeStamp;
			timeStamp = realtime;
		}

		int newMask = raycastMask;
		if(popupWindow == null)
		{
			UpdateRaycastMask(ref newMask);
		}
		else
		{
			hippoControl.Freeze = true;
			// While a popup is open, no physics object receives pointer events.
			newMask = 0;
		}

		// The mask is written only when it changes.
		if(newMask != (int)physicsRaycaster.eventMask)
		{
			physicsRaycaster.eventMask = newMask;
		}

		OnUpdate();
	}

	protected virtual void UpdateRaycastMask(ref int newMask)
	{
		if(hippoControl.IsMoving)
		{
			// While the hippo moves, every physics raycast is disabled.
			newMask = 0;
		}
		else
		{
			if(!hippoControl.CanInteract)
			{
				// Clears the interactive and hippo layer bits so that neither can be clicked.
				newMask = newMask & ~(1 << Interactive.Layer);
				newMask = newMask & ~(1 << HippoControl.Layer);
			}
			else if(Interactive.Current != null)
			{
				// Removes the layers listed in the current interactive's disableRaycasts mask.
				newMask = newMask & ~Interactive.Current.disableRaycasts;
			}
		}
	}

	protected virtual void OnUpdate()
	{

	}

	void OnLevelUp(int level, IList<Item> unlockedItems)
	{
		UI.PopupLevelUp popupLevelUp = new UI.PopupLevelUp(popupNewLevel, level, unlockedItems);
		ShowPopup(popupLevelUp);
	}

	protected void ShowPopup(UI.PopupWindow popupWindow)
	{
		// Update dequeues and initializes this once no other popup is open.
		popupCache.Enqueue(popupWindow);
	}

	/// <summary>
	/// Ignores position and returns true only while a popup is open.
	/// </summary>
	protected bool IsMouseOverGUI(Vector2 position)
	{
		// Short fix when popup is focused
		if(popupWindow != null)
		{
			return true;
		}
		return false;
	}
}
