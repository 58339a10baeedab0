using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The locker room's hippo: sleep and wake by a held touch, the walk to its idle place and back to
// sleep, items dropped on it or beside it, tapping interactives, and the door to another room and
// back. The tests play the animator controller's part with Animator.Play and SendMessage.
public class HippoTests
{
	private static readonly Vector3 Bench = Vector3.zero;
	private static readonly Vector3 IdlePlace = new Vector3(2f, 0f, 1f);

	// a stand-in for a locker: any interactive
	private class Box : Interactive
	{
		public bool Usable { set { canUse = value; } }
	}

	private static Item NewItem(string name, ItemSlot slot)
	{
		Item item = ScriptableObject.CreateInstance<Item>();
		item.name = name;
		item.guid = "guid-" + name;
		item.slot = slot;
		item.fitnessPoints = 5;
		return item;
	}

	// the hippo's data, kept across scenes; its first start hands out food
	private static HippoAttributes BuildAttributes(bool awake)
	{
		GameObject go = new GameObject("HippoAttributes");
		go.SetActive(false);
		go.AddComponent<ItemManager>().items = new Item[] { NewItem("Apple", ItemSlot.Food) };
		go.AddComponent<AchievementHandler>();
		HippoAttributes attributes = go.AddComponent<HippoAttributes>();
		go.SetActive(true);
		attributes.IsAwake = awake;
		return attributes;
	}

	// camera at -10 z looking at the room, with the event system and its world raycaster
	private static void BuildCamera()
	{
		GameObject cam = new GameObject("Camera");
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.AddComponent<Camera>();
		cam.AddComponent<PhysicsRaycaster>();
		new GameObject("EventSystem").AddComponent<EventSystem>();
	}

	private static SegmentTrack Track(string name, params Vector3[] points)
	{
		SegmentTrack track = new GameObject(name).AddComponent<SegmentTrack>();
		track.points = points;
		return track;
	}

	private static GameObject Box2(string name, Vector3 position)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
		go.SetActive(false);
		return go;
	}

	private static HippoLockerControl BuildHippo(float timeToSleep = 3f)
	{
		GameObject go = Box2("Hippo", Bench);
		go.AddComponent<Animator>();
		go.AddComponent<Locomotion>();
		go.AddComponent<HeadControl>();
		go.AddComponent<ItemAttachments>();
		go.AddComponent<LockerFX>();
		HippoLockerControl hippo = go.AddComponent<HippoLockerControl>();
		hippo.pathSitToIdle = Track("SitToIdle", Bench, new Vector3(2f, 0f, 0f), IdlePlace);
		hippo.timeToSleep = timeToSleep;
		go.SetActive(true);
		return hippo;
	}

	private static void StepUntil(Func<bool> done)
	{
		for (int i = 0; i < 600 && !done(); ++i)
		{
			Host.Step();
		}
		Assert.True(done());
	}

	private static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);
	}

	[Fact]
	public void HeldTouchWakesTheSleepingHippoWhichWalksToIdleAndFallsAsleepAgain()
	{
		Host.Reset();
		HippoAttributes attributes = BuildAttributes(false);
		BuildCamera();
		HippoLockerControl hippo = BuildHippo();
		Animator animator = hippo.bodyAnimator;
		Host.Step();
		Assert.True(hippo.IsSleeping);
		Assert.Equal(4, animator.GetInteger("WakeUp"));

		// asleep it takes no items
		animator.Play("Sleep");
		Host.Step();
		Vector2 onHippo = Camera.main.WorldToScreenPoint(hippo.transform.position);
		Assert.False(hippo.DropItem(onHippo, NewItem("Hat", ItemSlot.Head)));

		// the touch goes down: the controller tips towards waking
		Host.Press(hippo.gameObject);
		Assert.Equal(3, animator.GetInteger("WakeUp"));
		animator.Play("Sleep_Tip");
		StepUntil(() => animator.GetBool("StandUp"));
		Assert.Equal(10, attributes.FitnessPoints);
		Assert.False(hippo.IsSleeping);
		Host.Release(hippo.gameObject);

		// it stands up and walks to its idle place
		animator.Play("Stand");
		hippo.SendMessage("OnWakeUpFinished");
		Assert.True(attributes.IsAwake);
		Host.Step();
		Assert.True(hippo.IsMoving);
		Assert.False(hippo.IsIdle);
		StepUntil(() => !hippo.IsMoving);
		Near(IdlePlace, hippo.transform.position);
		Assert.True(hippo.IsIdle);
		Assert.Equal(10, attributes.FitnessPoints);

		// after timeToSleep idle seconds it walks back to the bench and sits down
		Host.Run(2.9f);
		Assert.False(hippo.IsMoving);
		Host.Run(0.2f);
		Assert.True(hippo.IsMoving);
		StepUntil(() => !hippo.IsMoving);
		Near(Bench, hippo.transform.position);
		Assert.True(animator.GetBool("SitDown"));
		Assert.False(attributes.IsAwake);
		animator.Play("Sleep");
		Host.Step();
		Assert.True(hippo.IsSleeping);
	}

	[Fact]
	public void AnItemDroppedOnTheHippoIsUsedOnceAndBesideItDoesNothing()
	{
		Host.Reset();
		HippoAttributes attributes = BuildAttributes(true);
		BuildCamera();
		HippoLockerControl hippo = BuildHippo();
		hippo.bodyAnimator.Play("Stand");
		Host.Step();
		Item hat = NewItem("Hat", ItemSlot.Head);
		Vector2 onHippo = Camera.main.WorldToScreenPoint(hippo.transform.position);

		Assert.False(hippo.DropItem(onHippo + new Vector2(300f, 0f), hat));
		Assert.Null(hippo.LastItem);
		Assert.False(attributes.HasOutfit(hat));

		Assert.True(hippo.DropItem(onHippo, hat));
		Assert.True(attributes.HasOutfit(hat));
		Assert.Equal(5, attributes.FitnessPoints);
		Assert.Same(hat, hippo.LastItem);
		Assert.Null(hippo.LastItem);

		// worn already: nothing more
		Assert.False(hippo.DropItem(onHippo, hat));
		Assert.Equal(5, attributes.FitnessPoints);

		// food is eaten
		Assert.True(hippo.DropItem(onHippo, NewItem("Banana", ItemSlot.Food)));
		Assert.True(hippo.bodyAnimator.GetBool("Chew"));
		Assert.Equal(10, attributes.FitnessPoints);
	}

	[Fact]
	public void ATapOpensAnInteractiveOnlyWhenUsableAndNoOtherIsOpen()
	{
		Host.Reset();
		BuildCamera();
		GameObject a = Box2("A", new Vector3(-3f, 0f, 0f));
		Box boxA = a.AddComponent<Box>();
		a.SetActive(true);
		GameObject b = Box2("B", new Vector3(3f, 0f, 0f));
		Box boxB = b.AddComponent<Box>();
		b.SetActive(true);
		Host.Step();

		Host.Tap(a);
		Assert.Same(boxA, Interactive.Current);
		Host.Tap(b);
		Assert.Same(boxA, Interactive.Current);

		// a tap on the open one closes it
		Host.Tap(a);
		Assert.Null(Interactive.Current);

		boxB.Usable = false;
		Host.Tap(b);
		Assert.Null(Interactive.Current);
		boxB.Usable = true;
		Host.Tap(b);
		Assert.Same(boxB, Interactive.Current);
	}

	[Fact]
	public void TheDoorWalksTheHippoOutLoadsTheNextRoomAndComingBackTheHippoWalksInByIt()
	{
		Host.Reset();
		HippoAttributes attributes = BuildAttributes(true);
		Vector3 outside = new Vector3(-4f, 0f, 2f);
		Host.RegisterScene("locker_room", () =>
		{
			BuildCamera();
			new GameObject("Fader").AddComponent<Fader>();
			BuildHippo(100f).bodyAnimator.Play("Stand");
			GameObject go = Box2("Door", new Vector3(-4f, 0f, 0f));
			Door door = go.AddComponent<Door>();
			door.doorTrigger = new GameObject("DoorTrigger").AddComponent<DoorTrigger>();
			door.path = Track("ToDoor", Bench, new Vector3(-4f, 0f, 0f), outside);
			door.returnPath = Track("FromDoor", outside, new Vector3(-4f, 0f, 0f), Bench);
			door.nextLevel = "training_room";
			go.SetActive(true);
		});
		Host.RegisterScene("training_room", () => new GameObject("Back").AddComponent<ReturnToLocker>());
		SceneManager.LoadScene("locker_room");
		Host.Step();
		Host.Step();
		HippoLockerControl hippo = UnityEngine.Object.FindObjectOfType<HippoLockerControl>();
		Assert.True(hippo.IsIdle);

		Host.Tap(GameObject.Find("Door"));
		Assert.True(Interactive.Current is Door);
		Host.Run(4.5f);
		Near(outside, hippo.transform.position);
		// the fade runs before the room changes
		Assert.Equal("locker_room", SceneManager.GetActiveScene().name);
		Host.Run(1f);
		Assert.Equal("training_room", SceneManager.GetActiveScene().name);
		Assert.Equal("locker_room", attributes.PreviousScene);

		// back to the locker room: the hippo comes in by the training room's door
		Host.ClickGUI("Zurück");
		Host.Step();
		Host.Step();
		Assert.Equal("locker_room", SceneManager.GetActiveScene().name);
		hippo = UnityEngine.Object.FindObjectOfType<HippoLockerControl>();
		Assert.True(hippo.IsMoving);
		Assert.Null(Interactive.Current);
		StepUntil(() => !hippo.IsMoving);
		Near(Bench, hippo.transform.position);
		Assert.Equal(string.Empty, attributes.PreviousScene);
	}
}
