/*
 * Each test builds the locker room's hippo-data object, lets one step run its start-up, then
 * drives HippoAttributes.Instance and checks what a later start reads back. Host.Reset with the
 * earlier persistent data path plays the app closing and opening again, and Build runs anew in the
 * fresh world. The object stays inactive until all three components and their fields are set, so
 * they start with the items, the achievement and pointsPerLevel in place.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The hippo's data through HippoAttributes with its ItemManager and AchievementHandler: saving and
// loading hippo_data.sav, a broken save, points and levels, the name rules.
public class SaveAndItemsTests
{
	/// <summary>
	/// Set by Build. xUnit makes a new instance for each test, so every test must call Build before
	/// using these.
	/// </summary>
	private GameObject hippoObject;
	private Item hat, cap, apple, banana;
	private Achievement level2;
	private InputField nameInput;

	/// <summary>
	/// The guid is "guid-" plus the name, which is how the broken save's "guid-Hat" refers to the
	/// hat.
	/// </summary>
	private static Item NewItem(string name, ItemSlot slot, int level)
	{
		Item item = ScriptableObject.CreateInstance<Item>();
		item.name = name;
		item.guid = "guid-" + name;
		item.slot = slot;
		item.unlockedAtLevel = level;
		item.fitnessPoints = 5;
		return item;
	}

	// what the locker room's scene holds for the hippo's data, plus its name popup
	private HippoAttributes Build()
	{
		hat = NewItem("Hat", ItemSlot.Head, 1);
		// The cap unlocks at level 2: at level 1 the head locker lists hat and cap, and reaching
		// level 2 unlocks the cap.
		cap = NewItem("Cap", ItemSlot.Head, 2);
		apple = NewItem("Apple", ItemSlot.Food, 1);
		banana = NewItem("Banana", ItemSlot.Food, 1);
		// Achieved once the level reaches 2; both the save test and the levels test check its
		// state.
		level2 = ScriptableObject.CreateInstance<Achievement>();
		level2.name = "Level2";
		level2.guid = "ach-level2";
		level2.trigger = "level";
		level2.value = 2;
		level2.disableProgress = true;

		// Named EnterName with the field as a child, the same shape the locker room test looks up
		// for the name popup.
		GameObject popup = new GameObject("EnterName");
		GameObject field = new GameObject("Input");
		field.transform.SetParent(popup.transform, false);
		nameInput = field.AddComponent<InputField>();

		hippoObject = new GameObject("HippoAttributes");
		hippoObject.SetActive(false);
		ItemManager items = hippoObject.AddComponent<ItemManager>();
		items.items = new Item[] { hat, cap, apple, banana };
		// Level 2 unlocks only the cap, so food fills the other two of the three, as the levels
		// test counts.
		items.numItemsPerLevel = 3;
		AchievementHandler handler = hippoObject.AddComponent<AchievementHandler>();
		handler.achievements = new Achievement[] { level2 };
		HippoAttributes attributes = hippoObject.AddComponent<HippoAttributes>();
		// At 100 points a level, 99 points is level 1, 100 and 130 are level 2, and 250 is level
		// 3.
		attributes.pointsPerLevel = 100;
		hippoObject.SetActive(true);

		Host.Step();
		return attributes;
	}

	private static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "hippo_data.sav"); }
	}

	// the player types a name and leaves the field
	private void EnterName(string text)
	{
		nameInput.text = text;
		nameInput.DeactivateInputField();
		Host.Step();
	}

	private static int FoodCount(IHippoAttributes hippo)
	{
		int count = 0;
		foreach (int amount in hippo.Food.Values)
		{
			count += amount;
		}
		return count;
	}

	[Fact]
	public void ProgressIsSavedAndLoadedOnTheNextStart()
	{
		Host.Reset();
		// Kept so the next start's Reset uses the same folder and finds the file.
		string dataPath = Application.persistentDataPath;
		HippoAttributes attributes = Build();
		IHippoAttributes hippo = HippoAttributes.Instance;

		hippo.CheckName();
		EnterName("Bubbles");
		hippo.AddFitnessPoints(130);
		hippo.SetOutfit(hat);
		hippo.ChangeFoodAmount(banana, 4);
		hippo.SetContent(ItemSlot.Head, new List<Item> { hat, cap });
		attributes.SetExerciseScore("Dance", 42);
		attributes.SetTutorial("Dance", true);
		// The file is checked only after a step, not after each call.
		Host.Step();
		Assert.True(File.Exists(SavePath));
		// Counted after the level-up's food and the bananas, so the reloaded stock can be compared
		// against it.
		int food = FoodCount(hippo);
		int bananas = hippo.Food[banana];

		// the next start: a fresh scene with the same assets loads the file
		Host.Reset(dataPath);
		attributes = Build();
		hippo = HippoAttributes.Instance;

		Assert.Equal("Bubbles", hippo.Name);
		Assert.Equal(130, attributes.FitnessPoints);
		Assert.Equal(2, hippo.Level);
		Assert.True(hippo.HasOutfit(hat));
		Assert.False(hippo.HasOutfit(cap));
		Assert.Equal(bananas, hippo.Food[banana]);
		Assert.Equal(food, FoodCount(hippo));
		Assert.False(hippo.HasNewItems(ItemSlot.Head, 2, new Item[] { hat, cap }));
		Assert.Equal(42, hippo.GetExerciseScore("Dance"));
		Assert.True(attributes.IsTutorialDone("Dance"));
		Assert.Equal(Achievement.State.Achieved, level2.CurrentState);
		// a named hippo is not asked again
		hippo.CheckName();
		Assert.False(hippo.IsEnteringName);

		// a change, then a score below the best, and the app closes before the next save
		hippo.SetOutfit(cap);
		attributes.SetExerciseScore("Dance", 1);
		// No step runs before this Reset, so the cap being back shows these calls got it into the
		// file by themselves.
		Host.Reset(dataPath);
		Build();
		Assert.True(HippoAttributes.Instance.HasOutfit(cap));
	}

	[Theory]
	[InlineData("this is not a save")]
	[InlineData("{\"name\":\"Old\",\"fitnessPoints\":500,\"items\":null}")]
	[InlineData("{\"name\":\"Old\",\"fitnessPoints\":500,\"lockerContent\":[{\"slot\":1,\"items\":[\"guid-Hat\"]}],"
		+ "\"tutorial\":[{\"name\":\"Dance\",\"done\":true},{\"name\":\"Dance\",\"done\":true}]}")]
	public void BrokenSaveStartsAfresh(string content)
	{
		Host.Reset();
		// Written before Build so the start-up reads it. Each case must be dropped whole, so even
		// the third case's hat content and Dance tutorial don't carry over.
		File.WriteAllText(SavePath, content);

		HippoAttributes attributes = Build();
		IHippoAttributes hippo = HippoAttributes.Instance;

		Assert.True(string.IsNullOrEmpty(hippo.Name));
		Assert.Equal(0, attributes.FitnessPoints);
		Assert.Equal(1, hippo.Level);
		Assert.True(hippo.HasNewItems(ItemSlot.Head, 1, new Item[] { hat }));
		Assert.False(attributes.IsTutorialDone("Dance"));
		Assert.Contains(Host.Log, line => line.Contains("hippo_data.sav") || line.Contains("LoadPersistentData failed"));
		// a first start's food, and the file is written anew
		Assert.True(FoodCount(hippo) > 0);
		Host.Step();
		// After one more step the file holds the fresh data: 0 points, where two of the cases had
		// 500.
		SaveData.Hippo save = (SaveData.Hippo)SaveGameManager.LoadSaveGame("hippo_data.sav", typeof(SaveData.Hippo));
		Assert.NotNull(save);
		Assert.Equal(0, save.fitnessPoints);
	}

	[Fact]
	public void PointsLiftTheLevelAndALevelUpUnlocksItemsAndFood()
	{
		Host.Reset();
		Build();
		IHippoAttributes hippo = HippoAttributes.Instance;
		ItemManager items = hippoObject.GetComponent<ItemManager>();
		List<int> levels = new List<int>();
		IList<Item> unlocked = null;
		hippo.OnLevelUp += (level, list) => { levels.Add(level); unlocked = list; };

		// a locker shows the level's items and the next locked one
		Assert.Equal(new List<Item> { hat, cap }, new List<Item>(items.GetItems(ItemSlot.Head, hippo.Level)));

		hippo.AddFitnessPoints(99);
		Host.Step();
		Assert.Equal(1, hippo.Level);
		Assert.Empty(levels);
		Assert.Equal(Achievement.State.Inactive, level2.CurrentState);

		int food = FoodCount(hippo);
		hippo.AddFitnessPoints(1);
		Host.Step();
		Assert.Equal(2, hippo.Level);
		Assert.Equal(new List<int> { 2 }, levels);
		// the cap of level 2, topped up with food the hippo gets
		Assert.Equal(3, unlocked.Count);
		Assert.Contains(cap, unlocked);
		Assert.True(FoodCount(hippo) > food);
		Assert.Equal(Achievement.State.Achieved, level2.CurrentState);

		// points never go below zero, and a drop does not level up
		hippo.AddFitnessPoints(150);
		Host.Step();
		Assert.Equal(3, hippo.Level);
		// 250 - 1000 clamps at 0, which is level 1, and levels stays {2, 3}: a drop raises no
		// OnLevelUp.
		hippo.AddFitnessPoints(-1000);
		Host.Step();
		Assert.Equal(1, hippo.Level);
		Assert.Equal(new List<int> { 2, 3 }, levels);
	}

	[Fact]
	public void NameMustNotBeEmptyAndIsCutTo16()
	{
		Host.Reset();
		Build();
		IHippoAttributes hippo = HippoAttributes.Instance;
		Assert.False(hippo.IsEnteringName);

		hippo.CheckName();
		Assert.True(hippo.IsEnteringName);

		EnterName("");
		Assert.True(hippo.IsEnteringName);
		Assert.True(string.IsNullOrEmpty(hippo.Name));

		// The name has 20 characters and is cut to its first 16.
		EnterName("Hippopotamus Maximus");
		Assert.False(hippo.IsEnteringName);
		Assert.Equal("Hippopotamus Max", hippo.Name);
	}
}
