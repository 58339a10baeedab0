/*
 * Defines an achievement asset that counts progress toward `value` for one trigger name and moves
 * from Inactive through InProgress to Achieved, then Done. A handler sends events to OnTrigger,
 * copies state in and out of save data with OnLoad and OnSave, and calls MarkDone once an unlock
 * has been acknowledged. The UI element and the localized description are built lazily and stay
 * cached until ResetUI clears both.
 */
using UnityEngine;
using UnityEngine.UI;

public class Achievement : ScriptableObject
{
	/// <summary>
	/// The numeric order matters: the handler sorts by subtracting state values, so Achieved comes
	/// first and Inactive last.
	/// </summary>
	public enum State
	{
		Achieved,
		Done,
		InProgress,
		Inactive
	}
	
	[ReadOnly]
	public string guid;
	public Sprite inactive;
	public Sprite sprite;
	public string trigger;
	public int value;
	public bool disableProgress;

	private int valueProgress;
	private RectTransform uiElement;

	private string description = string.Empty;
	/// <summary>
	/// Reads the localized text once and caches it with the numbers of that moment; e.g. with both
	/// placeholders, progress 3 and value 10, both numbers are inserted, and newer progress shows
	/// only after ResetUI empties the cache.
	/// </summary>
	private string Description
	{
		get
		{
			if (string.IsNullOrEmpty(description))
			{
				var key = string.Format("Achievement.{0}_Desc", name);
				description = LocaMgr.GetLocaText(key);
				if (description.Contains("{0}"))
				{
					if (description.Contains("{1}"))
					{
						// a value as well as max value are expected
						description = string.Format(description, valueProgress, value);
					}
					else
					{
						description = string.Format(description, value);
					}
				}
			}
			return description;
		}
	}

	public State CurrentState { get; private set; }
	
	/// <summary>
	/// Runtime state starts fresh on each enable and comes back only through OnLoad.
	/// </summary>
	private void OnEnable()
	{
		CurrentState = State.Inactive;
		valueProgress = 0;
		uiElement = null;
		description = string.Empty;
	}

	public override string ToString()
	{
		return string.Format("[Achievement: {0}]={1}", name, guid);
	}

	public virtual void OnLoad(SaveData.AchievementData data)
	{
		CurrentState = data.state;
		valueProgress = data.iValue;
	}

	public virtual void OnSave(SaveData.AchievementData data)
	{
		data.name = name;
		data.state = CurrentState;
		data.iValue = valueProgress;
	}

	public virtual void Reset()
	{
		CurrentState = State.Inactive;
		valueProgress = 0;
	}
	
	public virtual bool OnTrigger(string trigger, int change)
	{
		if (CurrentState != State.Done && CurrentState != State.Achieved && this.trigger == trigger)
		{
			// With disableProgress the change is taken as the new absolute value; otherwise it
			// adds up, e.g. value 10, progress 7 and change 5 give 12, which reaches the target
			// and sets Achieved.
			var newProgress = this.disableProgress ? change : this.valueProgress + change;
			if (newProgress != valueProgress)
			{
				if (valueProgress == 0)
				{
					CurrentState = State.InProgress;
				}

				valueProgress = newProgress;

				if (valueProgress >= value)
				{
					CurrentState = State.Achieved;
				}
				
				return true;
			}
		}
		return false;
	}

	public void MarkDone()
	{
		if (CurrentState == State.Achieved)
		{
			CurrentState = State.Done;
		}
	}

	public void UpdateGUIContent(RectTransform prefab, RectTransform listContent)
	{
		// Only the first call builds the element; later calls do nothing until ResetUI destroys
		// it.
		if (null == uiElement)
		{
			uiElement = Instantiate(prefab);
			uiElement.name = "UI_" + name;
			// by default show the text
			bool showText = true;

			var image = uiElement.FindUIComponent<Image>("Image");
			if (image != null)
			{
				if (CurrentState == State.Done || CurrentState == State.Achieved)
				{
					image.sprite = sprite;
					showText = false;
				}
				else if (inactive != null)
				{
					// if inactive sprite is defined choose that
					image.sprite = inactive;
				}
			}

			var text = uiElement.FindUIComponent<Text>("Description");
			if (text != null)
			{
				text.text = Description;
				text.gameObject.SetActive(showText);
			}

			uiElement.SetParent(listContent, false);
		}
	}

	public void ResetUI()
	{
		if (uiElement != null)
		{
			Destroy(uiElement.gameObject);
			uiElement = null;
		}
		// the description holds the progress: the next UI reads it anew
		description = string.Empty;
	}
}
