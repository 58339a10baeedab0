using System;

namespace SaveData
{
/// <summary>
/// Everything hippo_data.sav holds: the hippo's attributes, outfit, food, lockers, achievements and
/// exercise progress.
/// </summary>
[Serializable]
public class Hippo
{
	public string name;
	public int fitnessPoints;
	public float mood;
	// the scene to return to after a minigame
	public string previousLevel;

	public Item[] items = new Item[0];
	public Consumable[] consumables = new Consumable[0];
	public LockerContent[] lockerContent = new LockerContent[0];
	public AchievementData[] achievements = new AchievementData[0];
	public ExerciseScore[] exerciseScore = new ExerciseScore[0];
	public Tutorial[] tutorial = new Tutorial[0];
}

}
