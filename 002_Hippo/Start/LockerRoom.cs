using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The locker room as its scene holds it, built from the game's classes with the fields the scene
/// sets. Each object is built inactive, so its fields are set before Awake runs.
/// </summary>
public static class LockerRoom
{
	public const string SceneName = "locker_room";

	private static readonly Vector3 Bench = new Vector3(0f, 0f, 0f);
	private static readonly Vector3 IdlePlace = new Vector3(0f, 0f, -2f);

	// the game's assets: created once, like the project's item and achievement files
	private static Item[] items;
	private static Achievement[] achievements;

	public static void Build()
	{
		BuildAttributes();

		GameObject camera = new GameObject("Main Camera");
		camera.transform.position = new Vector3(0f, 1f, -10f);
		camera.AddComponent<Camera>();
		camera.AddComponent<PhysicsRaycaster>();
		new GameObject("EventSystem").AddComponent<EventSystem>();

		// the hippo first: the room's parts find it when they wake
		HippoLockerControl hippo = BuildHippo();
		hippo.gameObject.SetActive(true);

		GameObject canvas = NewUI(null, "Canvas", new Vector2(512, 384), new Vector2(1024, 768));
		canvas.SetActive(false);
		canvas.AddComponent<Canvas>();
		BuildUI(canvas, hippo);

		BuildLocker<Locker>("ClothesLocker", ItemSlot.Body, new Vector3(-4f, 1f, 2f), canvas);
		BuildLocker<Fridge>("Fridge", ItemSlot.Food, new Vector3(3f, 1f, 2f), canvas);
		BuildDoor();
		BuildNamePopup(canvas);

		LockerRoomExtras.Build(canvas);
		canvas.SetActive(true);
	}

	private static void BuildAttributes()
	{
		// a host's reset destroys every object, assets too
		if (items == null || items[0] == null)
		{
			items = new Item[]
			{
				NewItem("Sweatband", ItemSlot.Body, 1, 5), NewItem("Shirt", ItemSlot.Body, 1, 5),
				NewItem("Tracksuit", ItemSlot.Body, 2, 10), NewItem("Cape", ItemSlot.Body, 3, 15),
				NewItem("Apple", ItemSlot.Food, 1, 2), NewItem("Banana", ItemSlot.Food, 1, 2),
				NewItem("Carrot", ItemSlot.Food, 2, 3), NewItem("Melon", ItemSlot.Food, 3, 4),
			};
			items[5].foodType = FoodType.Banana;
			items[6].foodType = FoodType.Carrot;
			items[7].foodType = FoodType.Melon;

			achievements = new Achievement[] { NewAchievement("Level2", 2), NewAchievement("Level5", 5), NewAchievement("Level10", 10) };
		}

		// a copy loaded with the scene removes itself when the first one is kept
		GameObject go = new GameObject("HippoAttributes");
		go.SetActive(false);
		go.AddComponent<AchievementHandler>().achievements = achievements;
		go.AddComponent<ItemManager>().items = items;
		go.AddComponent<FlyingPoints>();
		go.AddComponent<HippoAttributes>().pointsPerLevel = 20;
		go.SetActive(true);
	}

	private static Item NewItem(string name, ItemSlot slot, int level, int points)
	{
		Item item = ScriptableObject.CreateInstance<Item>();
		item.name = name;
		item.guid = "item-" + name.ToLowerInvariant();
		item.slot = slot;
		item.unlockedAtLevel = level;
		item.fitnessPoints = points;
		item.icon = new Texture2D(64, 64);
		return item;
	}

	private static Achievement NewAchievement(string name, int level)
	{
		Achievement achievement = ScriptableObject.CreateInstance<Achievement>();
		achievement.name = name;
		achievement.guid = "achievement-" + name.ToLowerInvariant();
		achievement.trigger = "level";
		achievement.value = level;
		achievement.disableProgress = true;
		return achievement;
	}

	private static HippoLockerControl BuildHippo()
	{
		// the hippo takes touches on the default layer, so a sleeping hippo can be woken
		GameObject go = new GameObject("Hippo");
		go.SetActive(false);
		go.transform.position = Bench;
		BoxCollider body = go.AddComponent<BoxCollider>();
		body.center = new Vector3(0f, 1f, 0f);
		body.size = new Vector3(2f, 2f, 2f);
		go.AddComponent<Animator>();
		go.AddComponent<Locomotion>();
		GameObject head = NewChild(go, "Head", new Vector3(0f, 2f, 0f));
		go.AddComponent<HeadControl>().head = head.transform;
		go.AddComponent<ItemAttachments>();
		go.AddComponent<LockerFX>();

		HippoLockerControl hippo = go.AddComponent<HippoLockerControl>();
		hippo.pathSitToIdle = NewTrack("PathSitToIdle", Bench, new Vector3(0f, 0f, -1f), IdlePlace);
		return hippo;
	}

	private static void BuildUI(GameObject canvas, HippoLockerControl hippo)
	{
		// the level-up popup: a header, a text, the unlocked items and its close button
		GameObject popup = NewUI(canvas, "PopupLevelUp", Vector2.zero, new Vector2(600, 400));
		NewUI(popup, "Header", new Vector2(0, 150), new Vector2(500, 60)).AddComponent<Text>();
		NewUI(popup, "Text", new Vector2(0, 80), new Vector2(500, 60)).AddComponent<Text>();
		for (int i = 0; i < 3; ++i)
		{
			NewUI(popup, "Slot_" + i, new Vector2(-150 + 150 * i, -20), new Vector2(100, 100)).AddComponent<RawImage>();
		}
		NewButton(popup, "PopupLevelUpOK", new Vector2(0, -150)).onClick.AddListener(() => popup.SetActive(false));

		canvas.AddComponent<Fader>();
		LockerRoomUI ui = canvas.AddComponent<LockerRoomUI>();
		ui.popupNewLevel = popup.GetComponent<RectTransform>();
		ui.clickSound = NewClip("click");
		ui.placeFood = NewClip("place_food");
		ui.placeItem = NewClip("place_item");
		ui.levelDisplay = NewUI(canvas, "LevelDisplay", new Vector2(-412, 336), new Vector2(200, 60)).AddComponent<Animation>();
		ui.logoDisplay = NewUI(canvas, "Logo", new Vector2(0, 316), new Vector2(300, 100)).AddComponent<Animation>();

		Button sleep = NewButton(canvas, "SleepButton", new Vector2(448, -324));
		sleep.onClick.AddListener(hippo.Sleep);
		ui.sleepButton = sleep.GetComponent<RectTransform>();
		ui.agbButton = NewButton(canvas, "AGBButton", new Vector2(448, 336)).GetComponent<RectTransform>();
		NewButton(canvas, "UndressButton", new Vector2(-452, -324)).onClick.AddListener(hippo.Undress);
	}

	private static void BuildLocker<T>(string name, ItemSlot slot, Vector3 position, GameObject canvas) where T : Locker
	{
		// its item window: a horizontal scrolling list with a blank tile at the end
		GameObject window = NewUI(canvas, name + "Window", new Vector2(0, -284), new Vector2(1000, 160));
		ItemWindow itemWindow = window.AddComponent<ItemWindow>();
		itemWindow.scrollRect = window.AddComponent<ScrollRect>();
		itemWindow.scrollRect.vertical = false;
		itemWindow.content = NewUI(window, "Content", Vector2.zero, new Vector2(1000, 160)).GetComponent<RectTransform>();
		itemWindow.emptyItem = NewUI(itemWindow.content.gameObject, "Empty", Vector2.zero, new Vector2(140, 140)).GetComponent<RectTransform>();
		itemWindow.scrollRect.content = itemWindow.content;

		GameObject go = NewChild(null, name, position);
		go.SetActive(false);
		go.layer = Interactive.Layer;
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 1f);
		T locker = go.AddComponent<T>();
		locker.slot = slot;
		locker.itemsWindow = itemWindow;
		locker.guiItemPrefab = NewGUIItem(name + "Item");
		locker.itemPickup = NewClip("item_pickup");
		locker.doorAnimation = go.AddComponent<Animation>();
		locker.animOpen = name + "_open";
		locker.animClose = name + "_close";
		locker.animRattle = name + "_rattle";
		go.SetActive(true);
	}

	// the item tile the lockers copy: icon, amount and the level it unlocks at; kept like a prefab
	// under an inactive holder, so its copies wake and it does not
	private static GUIItem NewGUIItem(string name)
	{
		GameObject prefabs = new GameObject("ItemPrefabs");
		prefabs.SetActive(false);
		GameObject go = NewUI(prefabs, name, Vector2.zero, new Vector2(140, 140));
		go.AddComponent<Selectable>();
		GUIItem item = go.AddComponent<GUIItem>();
		item.Icon = go.AddComponent<RawImage>();
		item.AmountPanel = NewUI(go, "AmountPanel", new Vector2(50, -50), new Vector2(40, 40)).GetComponent<RectTransform>();
		item.Amount = NewUI(item.AmountPanel.gameObject, "Amount", Vector2.zero, new Vector2(40, 40)).AddComponent<Text>();
		item.UnlockedPanel = NewUI(go, "UnlockedPanel", new Vector2(0, 0), new Vector2(140, 140)).GetComponent<RectTransform>();
		item.Unlocked = NewUI(item.UnlockedPanel.gameObject, "Unlocked", Vector2.zero, new Vector2(60, 40)).AddComponent<Text>();
		return item;
	}

	private static void BuildDoor()
	{
		GameObject go = NewChild(null, "Door", new Vector3(6f, 1f, 4f));
		go.SetActive(false);
		go.layer = Interactive.Layer;
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 0.5f);

		// the zone the hippo walks through, clear of the door's own box; part of the door for taps
		GameObject trigger = NewChild(go, "DoorTrigger", new Vector3(0f, 0f, -1f));
		trigger.layer = Interactive.Layer;
		BoxCollider triggerZone = trigger.AddComponent<BoxCollider>();
		triggerZone.isTrigger = true;
		triggerZone.size = new Vector3(2f, 3f, 1.4f);

		Door door = go.AddComponent<Door>();
		door.doorAnimation = go.AddComponent<Animation>();
		door.doorTrigger = trigger.AddComponent<DoorTrigger>();
		door.path = NewTrack("PathToDoor", IdlePlace, new Vector3(3f, 0f, 1f), new Vector3(6f, 0f, 4.5f));
		door.lookAtTarget = go.transform;
		door.nextLevel = TrainingRoom.SceneName;
		go.SetActive(true);
	}

	private static void BuildNamePopup(GameObject canvas)
	{
		// found by its name when the hippo's data starts, then hidden until a name is asked for
		GameObject popup = NewUI(canvas, "EnterName", Vector2.zero, new Vector2(500, 200));
		NewUI(popup, "NameInput", Vector2.zero, new Vector2(400, 60)).AddComponent<InputField>();
	}

	private static SegmentTrack NewTrack(string name, params Vector3[] points)
	{
		SegmentTrack track = new GameObject(name).AddComponent<SegmentTrack>();
		track.points = points;
		return track;
	}

	private static AudioClip NewClip(string name)
	{
		AudioClip clip = new AudioClip();
		clip.name = name;
		return clip;
	}

	// an object at a position in its parent (a root: in the world)
	private static GameObject NewChild(GameObject parent, string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.SetParent(parent.transform, false);
		}
		go.transform.localPosition = position;
		return go;
	}

	// a UI element at an offset from its parent's centre (a root: a screen position) with a size
	internal static GameObject NewUI(GameObject parent, string name, Vector2 position, Vector2 size)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		RectTransform rect = go.GetComponent<RectTransform>();
		if (parent != null)
		{
			rect.SetParent(parent.transform, false);
		}
		rect.anchoredPosition = position;
		rect.sizeDelta = size;
		return go;
	}

	private static Button NewButton(GameObject parent, string name, Vector2 position)
	{
		GameObject go = NewUI(parent, name, position, new Vector2(100, 60));
		go.AddComponent<Image>();
		return go.AddComponent<Button>();
	}
}
