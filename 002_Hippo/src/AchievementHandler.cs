/*
 * Owns the achievement assets, routes trigger events to every achievement listening for that name,
 * and keeps a dirty flag and an unlock counter for the UI. Awake must run before OnTrigger, since
 * it builds the trigger lookup table. Load and Save exchange per-achievement data matched by guid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementHandler : MonoBehaviour
{
	public Achievement[] achievements = new Achievement[0];

	private Dictionary<string, Achievement[]> achievementTable;
	private bool isDirty;
	private int numUnlocks;

	/// <summary>
	/// Read-and-clear: each read returns whether anything changed since the previous read and
	/// resets the flag.
	/// </summary>
	public bool IsDirty
	{
		get
		{
			bool dirty = isDirty;
			isDirty = false;
			return dirty;
		}
	}
	public int NumUnlocks
	{
		get
		{
			return numUnlocks;
		}
	}
	
	private void Awake()
	{
		// Achievements sharing a trigger end up in one array, so a single event updates all of
		// them; a null trigger would make the dictionary throw.
		var achievements = new Dictionary<string, List<Achievement>>();
		for (int i = 0; i < this.achievements.Length; ++i)
		{
			List<Achievement> sameTrigger;
			if (!achievements.TryGetValue(this.achievements[i].trigger, out sameTrigger))
			{
				sameTrigger = new List<Achievement>();
				achievements.Add(this.achievements[i].trigger, sameTrigger);
			}
			sameTrigger.Add(this.achievements[i]);
		}

		achievementTable = new Dictionary<string, Achievement[]>();
		foreach (var entry in achievements)
		{
			achievementTable.Add(entry.Key, entry.Value.ToArray());
		}
	}

	public void Load(SaveData.AchievementData[] achievements)
	{
		numUnlocks = 0;
		for (int i = 0; i < achievements.Length; ++i)
		{
			var achievement = FindById(achievements[i].guid);
			if (achievement != null)
			{
				achievement.OnLoad(achievements[i]);
				if (achievement.CurrentState == Achievement.State.Achieved)
				{
					++numUnlocks;
				}
			}
		}
	}

	public SaveData.AchievementData[] Save()
	{
		var serialized = new List<SaveData.AchievementData>();
		for (int i = 0; i < achievements.Length; ++i)
		{
			// Inactive entries are not written, so only touched achievements appear in the save
			// data.
			if (achievements[i].CurrentState == Achievement.State.Inactive) continue;

			var current = new SaveData.AchievementData(achievements[i].guid);
			achievements[i].OnSave(current);
			serialized.Add(current);
		}
		return serialized.ToArray();
	}

	public void Reset()
	{
		for (int i = 0; i < achievements.Length; ++i)
		{
			achievements[i].Reset();
		}
	}

	/// <summary>
	/// Linear search; with duplicate guids the first match wins.
	/// </summary>
	private Achievement FindById(string guid)
	{
		for (int i = 0; i < achievements.Length; ++i)
		{
			if (achievements[i].guid == guid)
			{
				return achievements[i];
			}
		}
		return null;
	}

	public void OnTrigger(string trigger, int value)
	{
		Achievement[] triggered;
		if (!achievementTable.TryGetValue(trigger, out triggered))
		{
			return;
		}
		for (int i = 0; i < triggered.Length; ++i)
		{
			if (triggered[i].OnTrigger(trigger, value))
			{
				isDirty = true;
				// mark as unlocked
				if (triggered[i].CurrentState == Achievement.State.Achieved)
				{
					// An Achieved achievement ignores further triggers, so each unlock is counted
					// once.
					++numUnlocks;
				}
			}
		}
	}

	public IList<Achievement> GetSortedAchievements()
	{
		var sorted = new List<Achievement>(achievements);
		sorted.Sort(SortAchievements);
		// reset unlocked achievements
		numUnlocks = 0;
		return sorted;
	}

	private static int SortAchievements(Achievement a, Achievement b)
	{
		// Subtracting small enum values cannot overflow; ascending order gives Achieved, Done,
		// InProgress, then Inactive.
		return (int)a.CurrentState - (int)b.CurrentState;
	}

	public void FlagAsDirty()
	{
		isDirty = true;
	}
}
