using System.Collections.Generic;

/// <summary>
/// What the game reaches through HippoAttributes.Instance; the hippo's data lives in HippoAttributes.
/// </summary>
public interface IHippoAttributes
{
	string Name { get; }
	int Level { get; }
	bool GameLaunched { get; }
	bool IsAwake { get; set; }
	string PreviousScene { get; set; }
	IDictionary<Item, int> Food { get; }
	// the items the hippo wears (the attachments dress it on start)
	IList<Item> Outfit { get; }
	bool IsEnteringName { get; }

	event Hippo.LevelUp OnLevelUp;
	event Hippo.HighscoreChanged OnScoreChanged;
	event Hippo.InventoryChange OnInventoryChanged;

	// the hippo of the current scene (flying points start at it)
	void SetHippo(HippoControl hippoControl);

	void AddFitnessPoints(int points);
	void ChangeMood(float moodChange);
	void SetOverrideMood(float mood);
	void ResetOverrideMood();
	bool HasOutfit(Item item);
	void SetOutfit(Item item);
	bool ChangeFoodAmount(Item item, int amount);
	void SetContent(ItemSlot slot, IList<Item> items);
	bool HasNewItems(ItemSlot slot, int level, IList<Item> items);
	void CheckName();
	bool SetExerciseScore(string name, int score);
	int GetExerciseScore(string name);
	void SetTutorial(string name, bool done);
	bool IsTutorialDone(string name);
}
