using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The locker room as the start builds it, played as a player would: the taps and drags go through
// the event system, the tests play the animator controller's part.
public class LockerRoomTests
{
	private static HippoLockerControl StartGame(string dataPath = null)
	{
		Host.RegisterScene(LockerRoom.SceneName, LockerRoom.Build);
		Host.RegisterScene(TrainingRoom.SceneName, TrainingRoom.Build);
		Host.Reset(dataPath);
		SceneManager.LoadScene(LockerRoom.SceneName);
		Host.Run(1f);
		return Object.FindObjectOfType<HippoLockerControl>();
	}

	private static HippoAttributes Attributes { get { return (HippoAttributes)HippoAttributes.Instance; } }

	// a held touch on the sleeping hippo; the controller passes through the tip state to standing
	private static void WakeUp(HippoLockerControl hippo)
	{
		Host.Press(hippo.gameObject);
		Host.Step();
		hippo.bodyAnimator.Play("Sleep_Tip");
		Host.Step();
		Host.Step();
		hippo.bodyAnimator.Play("Stand");
		Host.Release(hippo.gameObject);
		hippo.SendMessage("OnWakeUpFinished");
		Host.Run(3f);
	}

	private static void EnterName(string name)
	{
		InputField input = GameObject.Find("EnterName").GetComponentInChildren<InputField>();
		input.text = name;
		input.DeactivateInputField();
		Host.Step();
	}

	[Fact]
	public void WakeNameDressLevelUpAndSleep_AllKeptForTheNextStart()
	{
		string dataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "hippo-" + System.Guid.NewGuid());
		HippoLockerControl hippo = StartGame(dataPath);
		Assert.True(hippo.IsSleeping);

		WakeUp(hippo);
		Assert.Equal(10, Attributes.FitnessPoints);
		Assert.Equal(new Vector3(0f, 0f, -2f), hippo.transform.position);

		// the name is asked for once awake; nothing else reacts until it is given
		Assert.True(Attributes.IsEnteringName);
		Host.Tap(GameObject.Find("ClothesLocker"));
		Assert.Null(Interactive.Current);
		EnterName("");
		Assert.True(Attributes.IsEnteringName);
		EnterName("Hugo");
		Assert.False(Attributes.IsEnteringName);

		// two items dragged from the locker onto the hippo: the second reaches level 2; a sideways
		// drag before scrolls the list, which comes back into view
		Host.Tap(GameObject.Find("ClothesLocker"));
		Host.Step();
		Host.Drag(GameObject.Find("Item_Sweatband"), Host.ScreenPointOf(GameObject.Find("Door")));
		Assert.Equal(10, Attributes.FitnessPoints);
		Host.Drag(GameObject.Find("Item_Sweatband"), Host.ScreenPointOf(hippo.gameObject));
		Host.Drag(GameObject.Find("Item_Shirt"), Host.ScreenPointOf(hippo.gameObject));
		Host.Run(1f);
		Assert.Equal(20, Attributes.FitnessPoints);
		Assert.Equal(2, Attributes.Level);
		Assert.True(GameObject.Find("PopupLevelUp") != null);
		Host.Tap(GameObject.Find("PopupLevelUpOK"));
		Host.Step();
		Host.Tap(GameObject.Find("ClothesLocker"));
		Host.Step();

		// the sleep button walks it back to the bench
		Host.Run(1f);
		Host.Tap(GameObject.Find("SleepButton"));
		Host.Run(3f);
		Assert.Equal(Vector3.zero, hippo.transform.position);
		Assert.False(Attributes.IsAwake);

		// closing and starting again: the name, points and outfit are back
		hippo = StartGame(dataPath);
		Assert.Equal("Hugo", Attributes.Name);
		Assert.Equal(20, Attributes.FitnessPoints);
		Assert.Equal(2, Attributes.Outfit.Count);
		Assert.False(Attributes.IsEnteringName);

		// the unopened fridge holds unseen food and rattles; undressing clears the outfit
		Host.Run(11f);
		Assert.Contains("Animation Fridge: Fridge_rattle", Host.Log);
		Assert.DoesNotContain("Animation ClothesLocker: ClothesLocker_rattle", Host.Log);
		Host.Tap(GameObject.Find("UndressButton"));
		Assert.Empty(Attributes.Outfit);
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error"));
	}

	[Fact]
	public void FoodFromTheFridge_IsEatenAndTheStockShrinks()
	{
		HippoLockerControl hippo = StartGame();
		WakeUp(hippo);
		EnterName("Hugo");
		Item food = null;
		foreach (Item item in Attributes.Food.Keys)
		{
			food = item;
		}
		int stock = Attributes.Food[food];

		Host.Tap(GameObject.Find("Fridge"));
		Host.Step();
		// beside the hippo nothing happens
		Host.Drag(GameObject.Find("Item_" + food.name), new Vector2(100, 600));
		Assert.Equal(stock, Attributes.Food[food]);
		Host.Drag(GameObject.Find("Item_" + food.name), Host.ScreenPointOf(hippo.gameObject));
		Host.Run(4f);
		Assert.Equal(stock - 1, Attributes.Food[food]);
		Assert.Contains("LockerFX: Burp", Host.Log);
	}

	[Fact]
	public void ALockerWithoutADoorAnimation_WaitsWithUnseenItemsWithoutErrors()
	{
		StartGame();
		Object.FindObjectOfType<Fridge>().doorAnimation = null;
		Host.Run(11f);
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error"));
	}

	[Fact]
	public void TheDoor_WalksToTheTrainingRoomAndTheHippoComesBackThroughIt()
	{
		HippoLockerControl hippo = StartGame();
		WakeUp(hippo);
		EnterName("Hugo");

		// the door opens when the hippo reaches it, not when it is tapped
		Host.Tap(GameObject.Find("Door"));
		Host.Run(1f);
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Animation Door: door_"));
		Host.Run(8f);
		Assert.Contains(Host.Log, line => line.StartsWith("Animation Door: door_") && line.EndsWith("_open"));
		Assert.Equal(TrainingRoom.SceneName, SceneManager.GetActiveScene().name);

		// coming back it opens for the hippo and closes behind it
		Host.ClickGUI("Zurück");
		Host.Run(1f);
		Assert.Equal(LockerRoom.SceneName, SceneManager.GetActiveScene().name);
		hippo = Object.FindObjectOfType<HippoLockerControl>();
		Assert.True(hippo.IsMoving);
		Host.Run(7f);
		Assert.Equal(new Vector3(0f, 0f, -2f), hippo.transform.position);
		Assert.Contains("Animation Door: door_cw_open", Host.Log);
		Assert.Contains("Animation Door: door_cw_close", Host.Log);
		Assert.DoesNotContain(Host.Log, line => line.StartsWith("Error"));
	}
}
