/*
 * Drives the locker room overlay. On start it puts the level and logo displays straight into their
 * end state, chosen by whether the game was just launched or the hippo is asleep. Each frame it
 * switches cross-promo on and off with sleep and plays a placement sound when an item was placed.
 * It also shows the sleep button once the hippo has been idle for a while, and plays the display
 * transitions when sleep changes. `isSleeping` caches the last seen sleep state, so transitions
 * fire only on change.
 */
using UnityEngine;

public class LockerRoomUI : MainUI
{
	public Animation levelDisplay;
	public Animation logoDisplay;
	public RectTransform sleepButton;
	public RectTransform agbButton;

	public AudioClip placeFood;
	public AudioClip placeItem;

	private HippoLockerControl hippoLockerControl;

	private bool isSleeping = false;
	/// <summary>
	/// Timer controlling the sleep button: negative hides it, and it counts up with frame time
	/// until it reaches 0 and the button shows.
	/// </summary>
	private float showSleepButton = 0;

	private bool gameWasLaunched = false;
	private bool crosspromoActive = false;

	#region MonoBehaviour
	protected override void OnAwake()
	{
		base.OnAwake();
		hippoLockerControl = FindObjectOfType<HippoLockerControl>();

		sleepButton.gameObject.SetActive(false);
        if (agbButton != null)
        {
            agbButton.gameObject.SetActive(true);
        }

		showSleepButton = 0;
	}

	protected override void OnObjectDestroy()
	{
		// Resets cross-promo so it does not stay active after this scene is gone.
		CrossPromo.CrossPromo.SetState(CrossPromo.State.None);
		base.OnObjectDestroy();
	}

	protected override void OnStart()
	{
		base.OnStart();

		// the rating dialog's texts come from the loca file
		InitRateMyApp();

		// always allow clicking
		physicsRaycaster.enabled = true;

		// but don't allow clicks on interactive bots
		physicsRaycaster.eventMask &= ~(1 << Interactive.Layer);

		// Cached so `OnUpdate` can detect later changes and play the transitions.
		isSleeping = hippoLockerControl.IsSleeping;

		gameWasLaunched = HippoAttributes.Instance.GameLaunched;
		if (gameWasLaunched)
		{
			levelDisplay.Play("LevelDisplayOut");
			// Setting `normalizedTime` to 1 right after `Play` jumps to the animation's final pose
			// without showing it. "LogoStart" at 0 instead plays from its beginning.
			levelDisplay["LevelDisplayOut"].normalizedTime = 1;

			logoDisplay.Play("LogoStart");
			logoDisplay["LogoStart"].normalizedTime = 0;
		}
		else if (isSleeping)
		{
			levelDisplay.Play("LevelDisplayOut");
			levelDisplay["LevelDisplayOut"].normalizedTime = 1;

			logoDisplay.Play("LogoIn");
			logoDisplay["LogoIn"].normalizedTime = 1;
		}
		else
		{
			levelDisplay.Play("LevelDisplayIn");
			levelDisplay["LevelDisplayIn"].normalizedTime = 1;

			logoDisplay.Play("LogoOut");
			logoDisplay["LogoOut"].normalizedTime = 1;

            if (agbButton != null)
            {
                agbButton.gameObject.SetActive(false);
            }
		}
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		if (hippoLockerControl != null)
		{
			bool isAllowedToClick = !HippoAttributes.Instance.IsEnteringName;

			if(CrossPromo.CrossPromo.initialized)
			{
				// `crosspromoActive` mirrors the last state sent, so `SetState` is called only
				// when sleep changes.
				if(hippoLockerControl.IsSleeping && !crosspromoActive)
				{
					crosspromoActive = true;
					CrossPromo.CrossPromo.SetState(CrossPromo.State.Active);
				}
				else if(!hippoLockerControl.IsSleeping && crosspromoActive)
				{
					crosspromoActive = false;
					CrossPromo.CrossPromo.SetState(CrossPromo.State.None);
				}
			}

			// A non-null `LastItem` triggers a sound: the food clip for food-slot items, the item
			// clip otherwise.
			Item item = hippoLockerControl.LastItem;
			if (item != null)
			{
				AudioClip itemSound = null;
				if (item.slot == ItemSlot.Food)
				{
					itemSound = placeFood;
				}
				else
				{
					itemSound = placeItem;
				}

				hippoLockerControl.PlaySound(itemSound);
			}
		}

		if (IsPopupVisible)
		{
			// hide the sleep button, when a modal dialog is shown
			showSleepButton = -0.0001f;
		}
		else if (hippoLockerControl.InTransition || !hippoLockerControl.IsIdle || Interactive.Current != null)
		{
			showSleepButton = -0.5f;
		}
		else
		{
			showSleepButton += Time.deltaTime;
		}

		bool show = showSleepButton >= 0;
		if (sleepButton.gameObject.activeSelf != show)
		{
			sleepButton.gameObject.SetActive(show);
		}

		// On a change, the animations play from the start, unlike the jumps to their end in
		// `OnStart`.
		if (isSleeping != hippoLockerControl.IsSleeping)
		{
			isSleeping = hippoLockerControl.IsSleeping;
			if (!isSleeping)
			{
				levelDisplay.Play("LevelDisplayIn");
				logoDisplay.Play("LogoOut");
                if (agbButton != null)
                {
                    agbButton.gameObject.SetActive(false);
                }
			}
			else
			{
				levelDisplay.Play("LevelDisplayOut");
				logoDisplay.Play("LogoIn");
                if (agbButton != null)
                {
                    agbButton.gameObject.SetActive(true);
                }
			}
		}

		// Runs every frame while awake, but only if the game had been launched when this scene
		// started.
		if (!isSleeping && gameWasLaunched)
		{
			HippoAttributes.Instance.CheckName();
		}
	}
	#endregion

	private void InitRateMyApp()
	{
		string title = LocaMgr.GetLocaText("Social.RATEMYAPP_TITLE");
		string message = LocaMgr.GetLocaText("Social.RATEMYAPP_MESSAGE");
		string remindLabel = LocaMgr.GetLocaText("Social.RATEMYAPP_BTN_REMIND");
		string rateNowLabel = LocaMgr.GetLocaText("Social.RATEMYAPP_BTN_RATENOW");
		string ignoreLabel = LocaMgr.GetLocaText("Social.RATEMYAPP_BTN_IGNORE");

		// Hands the five localized texts to the rating wrapper in this order: title, message,
		// remind, rate-now, ignore.
		RateMyAppWrapper.SetLocalizedStrings(title, message, remindLabel, rateNowLabel, ignoreLabel);
	}

    #region GUI Callback
    /// <summary>
    /// Opens the German privacy page when the system language is German, and the English one
    /// otherwise.
    /// </summary>
    public void ShowAGB()
    {
        if (Application.systemLanguage == SystemLanguage.German)
        {
            Application.OpenURL("http://www.studio-mobile.example/de/studio-unternehmen/datenschutz/");

        }
        else
        {
            Application.OpenURL("http://www.studio-mobile.example/en/studio-company/privacy-policy/");
        }
        
    }
    #endregion
}
