using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Hippo attributes persist in all levels; handles "changes" to the attributes while playing
/// </summary>
public class HippoAttributes : MonoBehaviour, IHippoAttributes
{
	public static IHippoAttributes Instance { get; private set; }
	
	public string Name { get { return hippoName; } }
	public int FitnessPoints { get { return fitnessPoints; } }
	/// <summary>
	/// Any override at or above -1 wins over the stored mood; -2 is the "no override" value set in
	/// Awake and ResetOverrideMood.
	/// </summary>
	public float Mood { get { return (overrideMood >= -1.0f ? overrideMood : mood); } }

	// level up
	public event Hippo.LevelUp OnLevelUp;
	public event Hippo.HighscoreChanged OnScoreChanged;
	public event Hippo.PointsChange OnPointsChange;
	public event Hippo.InventoryChange OnInventoryChanged;

	// score points needed per level
	public int pointsPerLevel = 100;

	// level; changes when ever fitnessPoints is modified
	private int level = -1;
	/// <summary>
	/// level is zero-based and -1 before the first Validate, so this reports 1 for
	/// 0..pointsPerLevel-1 points, e.g. 250 points at 100 per level gives Level 3.
	/// </summary>
	public int Level { get { return level + 1; } }

	// pre-set name for the hippo
	private string hippoName;

	// current points
	private int fitnessPoints;

	// score changes over time; allows for guessing if a pupil (hippo) has fun
	private float mood;
	// overrides the mood when >= -1.0; e.g. red zone kills the hippo instantly
	private float overrideMood;

	// a flag for launching applications
	private bool gameLaunched;
	public bool GameLaunched
	{
		get
		{
			// Read-once flag: true only on the first read after Awake, every later read returns
			// false.
			bool launched = gameLaunched;
			gameLaunched = false;
			return launched;
		}
	}

	// a flag sleeping the manager, not game
	private bool isAwake;
	public bool IsAwake
	{
		get { return isAwake; }
		set { if (isAwake != value) { isAwake = value; isDirty = true; } }
	}

	// a level to return to after playing a minigame
	private string previousScene;
	public string PreviousScene
	{
		get { return previousScene; }
		set { if (previousScene != value) { previousScene = value; isDirty = true; } }
	}

	// "Unlocked" items/outfit for the Hippo
	private List<Item> outfit;
	public IList<Item> Outfit { get { return outfit; } }

	// a list of available items per clothing type
	private Dictionary<ItemSlot, IList<Item>> lockerContent;

	// a list of unlocked food for the Hippo
	private Dictionary<Item, int> foodItems;
	public IDictionary<Item, int> Food { get { return foodItems; } }

	// tutorial progress
	private Dictionary<string, bool> tutorials;

	// effects; objects
	private FlyingPoints flyingPoints;
	private AchievementHandler achievementHandler;
	
	// minigame scores
	private Dictionary<string, int> exerciseScores;

	// components & objects
	private ItemManager itemManager;
    private HippoControl activeHippoControl;
	
	private GameObject namePopup;
	private InputField nameInput;

	// a flag for dirty data
	private bool isDirty;

	// log player level for flurry
	private bool logPlayerLevel;

	// file for game character data
	private static readonly string SAVEGAMENAME = "hippo_data.sav";

	// name limitation (visible area)
	private const int NAME_MAX_LENGTH = 16;

	private void Awake()
	{
		// singleton
		if (Instance != null)
		{
			// A second copy arriving with a newly loaded scene removes itself so the first
			// instance keeps the loaded state.
			Destroy(gameObject);
			return;
		}

		// keep this instance across scenes
		Instance = this;
		name += "_INSTANCE"; // make it easy to find with hierarchy view
		DontDestroyOnLoad(gameObject);

		// create tables
		EasingFunctions.Init();

		// defaults
		gameLaunched = true;
		isAwake = false;
		overrideMood = -2f;
		outfit = new List<Item>();
		lockerContent = new Dictionary<ItemSlot, IList<Item>>();

		// find components
		achievementHandler = GetComponent<AchievementHandler>();
		itemManager = GetComponent<ItemManager>();

		// playables
		foodItems = new Dictionary<Item, int>();

		// effects; objects
		flyingPoints = GetComponent<FlyingPoints>();

		exerciseScores = new Dictionary<string, int>();
		// allow instant setting
		level = -1;

		tutorials = new Dictionary<string, bool>();

		// Caps rendering at 60 frames per second.
		Application.targetFrameRate = 60;

		// load persistent data
		LoadPersistentData();

		// active player level...
		logPlayerLevel = true;

		SceneManager.sceneLoaded += OnSceneLoaded;
	}

	private void OnDestroy()
	{
		if ((Instance != null) && ReferenceEquals(Instance, this))
		{
			// Runs only on the singleton itself, so a duplicate destroyed in Awake never saves or
			// clears Instance.
			IsAwake = false;

			// special case: game application was forcefully closed
			// or connection lost; make sure not to return to the same level next time.
			// (necessary edit to assure continuation to tutorial)
			if (!string.IsNullOrEmpty(previousScene))
			{
				// Clearing the return scene here means the next start does not jump back into a
				// minigame that was cut off.
				previousScene = string.Empty;
				isDirty = true;
			}

			// didn't save yet
			if (isDirty)
			{
				SavePersistentData();
				isDirty = false;
			}

			SceneManager.sceneLoaded -= OnSceneLoaded;

			Instance = null;
		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		// Saves when the app goes to the background, since a paused mobile app may be killed
		// without OnDestroy.
		if (pauseStatus && isDirty)
		{
			SavePersistentData();
			isDirty = false;
		}
	}

	private void Start()
	{
		if (logPlayerLevel)
		{
			FlurryHandler.LogEvent("Level_Player", "Result", Level.ToString());
			logPlayerLevel = false;
		}

		// first time defaults
		if (fitnessPoints == 0)
		{
			// Zero points is taken as a first start, so every player with zero points gets starter
			// food here.
			itemManager.GiveRandomFood(this);
		}

		if (namePopup == null)
		{
			namePopup = GameObject.Find("EnterName");
		}

		// OnSceneLoaded may have wired and hidden the popup already
		if (namePopup != null && nameInput == null)
		{
			// find the input
			nameInput = namePopup.GetComponentInChildren<InputField>();
			// Each call adds a listener to the popup's input field; OnNameEndEdit ignores calls
			// while the popup is hidden.
			nameInput.onEndEdit.AddListener((string value) => { OnNameEndEdit(value); });
			// deactivate
			namePopup.SetActive(false);
		}
	}

	/// <summary>
	/// namePopup is searched only while null, so a popup from an earlier scene is reused until it
	/// is destroyed.
	/// </summary>
	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (namePopup == null)
		{
			namePopup = GameObject.Find("EnterName");
		}

		if (namePopup != null)
		{
			// find the input
			nameInput = namePopup.GetComponentInChildren<InputField>();
			nameInput.onEndEdit.AddListener((string value) => { OnNameEndEdit(value); });
			// deactivate
			namePopup.SetActive(false);
		}
	}

	private void FixedUpdate()
	{
		// are we ready to save & serialize?
		if (isDirty || achievementHandler.IsDirty)
		{
			// final check of assured validity before saving...
			Validate();

			// save after computing all
			SavePersistentData();
			// Only this flag is cleared here; resetting the achievement handler's own flag is left
			// to that handler.
			isDirty = false;
		}
	}

	// change to another instance of hippo; any scene can "take over" manipulating hippo
    public void SetHippo(HippoControl hippoControl)
    {
        activeHippoControl = hippoControl;
	}
	
	public void CheckName()
	{
		if (!string.IsNullOrEmpty(hippoName))
		{
			return;
		}

		// ask if not asked already
		if ((namePopup != null) && !namePopup.activeSelf)
		{
			namePopup.SetActive(true);
		}
	}

	public bool IsEnteringName
	{
		get { return ((namePopup != null) && namePopup.activeSelf); }
	}

	/// <summary>
	/// Empty input leaves the popup open; longer names are cut to NAME_MAX_LENGTH characters, e.g.
	/// 20 characters keep the first 16.
	/// </summary>
	private void OnNameEndEdit(string text)
	{ 
		// name popup not shown
		if ((namePopup == null) || (namePopup.activeSelf == false))
		{
			return;
		}

		if (string.IsNullOrEmpty(text))
		{
			// reject
			return;
		}

		if (text.Length > NAME_MAX_LENGTH)
		{
			text = text.Substring(0, NAME_MAX_LENGTH);
		}

		hippoName = text;
		isDirty = true;
		namePopup.SetActive(false);
	}

	// converts data to "level"
	private void Validate()
	{
		// inform listeners
		if (OnPointsChange != null)
		{
			OnPointsChange(fitnessPoints);
		}
		
		// check for level changes
		int prevLevel = level;
		// Integer level from points, e.g. 250 points at 100 per level gives 2; the level-up check
		// below compares this zero-based value.
		level = Mathf.FloorToInt((float)fitnessPoints / (float)pointsPerLevel);
		// compare with previous (but not on start up == -1)
		if ((prevLevel != -1) && (prevLevel < level))
		{
			// Passes the one-based level, matching what Level reports.
			HandleLevelUp(level+1);
		}
	}

	private void HandleLevelUp(int newLevel)
	{
		// is there anything unlocked?
		IList<Item> unlocked = itemManager.GetUnlockedItems(newLevel, this);
		if (OnLevelUp != null)
		{
			OnLevelUp(newLevel, unlocked);
		}

		// achievements for level ups?
		if (achievementHandler != null)
		{
			achievementHandler.OnTrigger("level", newLevel);
		}
	}

	public void QueryLevelProgress(out int points, out int maxPoints)
	{
		// calculate
		points = fitnessPoints - (level * pointsPerLevel);
		maxPoints = pointsPerLevel;
	}

	public void AddFitnessPoints(int points)
	{
		// do not go below zero 
		int newPoints = Mathf.Max(0, fitnessPoints + points);
		// check if modified
		if (newPoints != fitnessPoints)
		{
			fitnessPoints = newPoints;
			isDirty = true;

			if (flyingPoints != null)
			{
				// Needs SetHippo to have been called before points are added while flying points
				// exist.
				Vector3 position = activeHippoControl.GetFlyingPointsStart();
				// Shows the requested amount even when the floor at zero cut the real change.
				flyingPoints.AddPoints(points, position, 1.0f);
			}
		}
	}

	public void ChangeMood(float moodChange)
	{
		float newMood = mood + moodChange;
		// stabilize
		newMood = Mathf.Clamp(newMood, -1.0f, 1.0f);
		// check if modified
		if (newMood != mood)
		{
			mood = newMood;
			isDirty = true;
		}
	}

	public void SetOverrideMood(float mood)
	{
		overrideMood = mood;
	}

	public void ResetOverrideMood()
	{
		overrideMood = -2.0f;
	}

	public bool HasOutfit(Item item)
	{
		return outfit.Contains(item);
	}
	
	public void SetOutfit(Item item)
	{
		// null-item reset (shave the hippo)
		if (null == item)
		{
			outfit.Clear();
		}
		else
		{
			if (!outfit.Contains(item))
			{
				outfit.Add(item);
			}
		}

		isDirty = true;
	}

	public void RemoveOutfit(Item item)
	{
		outfit.Remove(item);
		isDirty = true;
	}

	public bool ChangeFoodAmount(Item item, int amount)
	{
		int prevAmount = 0;
		bool prevWasSet = foodItems.TryGetValue(item, out prevAmount);

		int newAmount = prevAmount + amount;

		// bounds?
		newAmount = Mathf.Clamp(newAmount, 0, 100);

		// modified?
		if (newAmount != prevAmount)
		{
			// remove?
			if ((newAmount == 0) && prevWasSet)
			{
				foodItems.Remove(item);
				isDirty = true;
			}
			// add?
			else if (newAmount > 0)
			{
				// add new
				if (!prevWasSet)
				{
					foodItems.Add(item, newAmount);
				}
				// change value
				else
				{
					foodItems[item] = newAmount;
				}
				isDirty = true;
			}

			if (OnInventoryChanged != null)
			{
				OnInventoryChanged();
			}

			return true;
		}

		return false;
	}

	public void SetContent(ItemSlot slot, IList<Item> items)
	{
		IList<Item> prev = null;
		if (!lockerContent.TryGetValue(slot, out prev))
		{
			lockerContent.Add(slot, items);
			isDirty = true;
		}
		else
		{
			bool reset = false;

			// A slot's content is replaced when the count differs or no item guid matches at all;
			// same count with at least one shared guid keeps the old list.
			if (items.Count != prev.Count)
			{
				reset = true;
			}
			else 
			{
				bool anyEquals = false;
				for (int i = 0; i < items.Count; i++)
				{
					for (int j = 0; j < prev.Count; j++)
					{
						if (items[i].guid == prev[j].guid)
						{
							anyEquals = true;
							break;
						}
					}
				}

				if (!anyEquals)
				{
					reset = true;
				}
			}

			if (reset)
			{
				lockerContent[slot] = items;
				isDirty = true;

				if (OnInventoryChanged != null)
				{
					OnInventoryChanged();
				}
			}
		}
	}

	public bool HasNewItems(ItemSlot slot, int level, IList<Item> items)
	{
		IList<Item> prev = null;
		if (!lockerContent.TryGetValue(slot, out prev))
		{
			// A slot with no stored content counts as empty, so any item at or below the level is
			// new.
			prev = new Item[0];
		}

		for (int i = 0; i < items.Count; i++)
		{
			// check level
			if (items[i].unlockedAtLevel > level)
			{
				continue;
			}

			// init case
			if (prev.Count == 0)
			{
				return true;
			}

			// find unknown
			bool anyEquals = false;
			for (int j = 0; j < prev.Count; j++)
			{
				if (items[i].guid == prev[j].guid)
				{
					anyEquals = true;
					break;
				}
			}

			if (!anyEquals)
			{
				return true;
			}
		}

		return false;
	}

	public void Trigger(string trigger, int value)
	{
		if (achievementHandler != null)
		{
			achievementHandler.OnTrigger(trigger, value);
		}
	}

	// *** minigame scores ***

	public bool SetExerciseScore(string name, int score)
	{
		// A zero score is ignored and does not create an entry.
		if (score == 0)
		{
			return false;
		}

		int prev = 0;
		if (!exerciseScores.TryGetValue(name, out prev))
		{
			// The first score for a name starts from 0, so any positive score becomes a high
			// score.
			exerciseScores.Add(name, prev);
		}

		bool highScore = (prev < score); 
		if (highScore)
		{
			exerciseScores[name] = score;
		}

		if (OnScoreChanged != null)
		{
			OnScoreChanged(name, score, highScore);
		}

		// A lower score keeps a dirty flag set earlier in the same step.
		isDirty |= highScore;

		Debug.Log(string.Format("SetExerciseScore: {0} newScore {1} (prev ={2})", name, score, prev));

		return highScore;
	}

	public int GetExerciseScore(string name)
	{
		int score = 0;
		exerciseScores.TryGetValue(name, out score);

		return score;
	}

	public void SetTutorial(string name, bool done)
	{
		if (!tutorials.ContainsKey(name))
		{
			tutorials.Add(name, done);
			isDirty = true;
		}
		else if (tutorials[name] != done)
		{
			tutorials[name] = done;
			isDirty = true;
		}
	}

	public bool IsTutorialDone(string name)
	{
		bool done = false;
		tutorials.TryGetValue(name, out done);
		return done;
	}

	// serialization

	private void LoadPersistentData()
	{
		try
		{
			LoadGameData();
		}
		catch (System.Exception ex)
		{
			Debug.LogWarning("LoadPersistentData failed\n" + ex);
			// A failed load starts a fresh game; Validate below then sets the level without firing
			// level-up, since level is still -1.
			Reset();
		}

		Validate();
	}

	private void SavePersistentData()
	{
		SaveGameData();
	}

	// reset all values
	private void Reset()
	{
		// default values
		hippoName = string.Empty;
		fitnessPoints = 0;
		mood = 0.0f;
		isAwake = false;

		previousScene = string.Empty;

		outfit.Clear();
		foodItems.Clear();
		lockerContent.Clear();
		tutorials.Clear();

		// achievements
		if (achievementHandler != null)
		{
			achievementHandler.Reset();
		}

		// exercise game data
		exerciseScores.Clear();
	}

	// load a saved game is a specified file; opens values and points objects to them
	private void LoadGameData()
	{
		SaveData.Hippo save = (SaveData.Hippo)SaveGameManager.LoadSaveGame(SAVEGAMENAME, typeof(SaveData.Hippo));
		if (save == null)
		{
			return;
		}

		// attributes
		hippoName = save.name;
		fitnessPoints = save.fitnessPoints;
		mood = save.mood;
		previousScene = save.previousLevel;

		// items
		ItemManager manager = FindObjectOfType<ItemManager>();

		outfit.Clear();
		for (int i = 0; i < save.items.Length; i++)
		{
			// Entries without a guid are skipped; guids that no longer resolve to an item mark the
			// data dirty so it is saved without them.
			if ((save.items[i] != null) && !ReferenceEquals(save.items[i].guid, null) && (save.items[i].guid != string.Empty))
			{
				Item item = manager.FindItem(save.items[i].guid);
				if (item != null)
				{
					outfit.Add(item); 
				}
				// show update
				else
				{
					isDirty = true;
				}
			}
		}

		// food
		foodItems.Clear();
		for (int i = 0; i < save.consumables.Length; i++)
		{
			Item item = manager.FindItem(save.consumables[i].guid);
			if (item != null)
			{
				foodItems.Add(item, save.consumables[i].amount);
			}
		}

		// unlocked items in lockers
		lockerContent.Clear();
		for (int i = 0; i < save.lockerContent.Length; i++)
		{
			SaveData.LockerContent locker = save.lockerContent[i];


			List<Item> items = new List<Item>();
			for (int j = 0; j < locker.items.Length; j++)
			{
				Item item = manager.FindItem(locker.items[j]);
				if (item != null)
				{
					items.Add(item);
				}
			}
			lockerContent.Add(locker.slot, items);
		}

		// achievements
		if (achievementHandler != null)
		{
			achievementHandler.Load(save.achievements);
		}

		// exercise game data
		exerciseScores.Clear();
		for (int i = 0; i < save.exerciseScore.Length; i++)
		{
			SaveData.ExerciseScore score = save.exerciseScore[i];
			// Duplicate names in the save make Add throw, which LoadPersistentData catches and
			// turns into a reset.
			exerciseScores.Add(score.name, score.score);
		}

		// tutorial progress
		tutorials.Clear();
		for (int i = 0; i < save.tutorial.Length; i++)
		{
			SaveData.Tutorial tutorial = save.tutorial[i];
			tutorials.Add(tutorial.name, tutorial.done);
		}

		// Listeners see the loaded inventory at once; during Awake this usually has no subscribers
		// yet.
		if (OnInventoryChanged != null)
		{
			OnInventoryChanged();
		}
	}

	private void SaveGameData()
	{
		SaveData.Hippo save = new SaveData.Hippo();

		// the basics
		save.name = hippoName;
		save.fitnessPoints = fitnessPoints;
		save.mood = mood;
		save.previousLevel = previousScene;

		// items
		SaveData.Item[] items = new SaveData.Item[outfit.Count];
		for (int i = 0; i < outfit.Count; i++)
		{
			// item with guid
			items[i] = new SaveData.Item(outfit[i].guid);
		}
		save.items = items;

		// food
		SaveData.Consumable[] foods = new SaveData.Consumable[foodItems.Count];
		int index = 0; 
		foreach (KeyValuePair<Item, int> pair in foodItems)
		{
			foods[index++] = new SaveData.Consumable(pair.Key.guid, pair.Value);
		}
		save.consumables = foods;

		// all lockers
		save.lockerContent = new SaveData.LockerContent[lockerContent.Count];
		index = 0;
		foreach (KeyValuePair<ItemSlot, IList<Item>> pair in lockerContent)
		{
			string[] itemGuids = new string[pair.Value.Count];
			for (int i = 0; i < pair.Value.Count; i++)
			{
				itemGuids[i] = pair.Value[i].guid;
			}
			save.lockerContent[index++] = new SaveData.LockerContent(pair.Key, itemGuids);
		}

		// achievements
		if (achievementHandler != null)
		{
			save.achievements = achievementHandler.Save();
		}

		// exercise game data
		save.exerciseScore = new SaveData.ExerciseScore[exerciseScores.Count];
		index = 0;
		foreach (KeyValuePair<string, int> pair in exerciseScores)
		{
			save.exerciseScore[index++] = new SaveData.ExerciseScore(pair.Key, pair.Value);
		}

		// tutorials progress
		save.tutorial = new SaveData.Tutorial[tutorials.Count];
		index = 0;
		foreach (KeyValuePair<string, bool> pair in tutorials)
		{
			save.tutorial[index++] = new SaveData.Tutorial(pair.Key, pair.Value);
		}

		// save data to a file
		SaveGameManager.WriteSaveGame(save, SAVEGAMENAME);
	}
}
