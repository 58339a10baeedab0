/*
 * Runs a door that the hippo can walk through to another scene, and swings the door open and
 * closed as things pass it. When the door is activated, the hippo walks along `path`. When the
 * walk ends, the screen fades out and `nextLevel` is loaded. The name of the scene being left is
 * stored first, so that in the next scene the `Door` whose `nextLevel` matches it walks the hippo
 * back in. `DoorTrigger` records the first collider inside its volume and which side it is on.
 * Each frame, `Door` reads that to choose an open or close animation and to steer the hippo's head
 * while it walks.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Door : Interactive
{
    public Animation doorAnimation;
    public DoorTrigger doorTrigger;
    public SegmentTrack path;
    public SegmentTrack returnPath;
    public Transform lookAtTarget;
    public float openDelay = 5;
    public float lookAtMinDistance = 1;
    public string nextLevel;

    /// <summary>
    /// Holds 0 while closed, otherwise the `DoorTrigger` `Direction` (1 or -1) the door opened
    /// with, so the matching close animation can be chosen.
    /// </summary>
    private int isOpen = 0;
    /// <summary>
    /// True while walking in from another scene. It selects the head target and whether finishing
    /// the path loads a scene.
    /// </summary>
    private bool isReturning = false;
    private Locomotion hippoMover;

    #region MonoBehaviour

    protected override void OnAwake()
    {
        hippoMover = FindObjectOfType<Locomotion>();
        isOpen = 0;
    }

    protected override void OnObjectDestroy()
    {
    }

    protected override void OnStart()
    {
        // The hippo walks in by the door of the room it came from.
        if (!string.IsNullOrEmpty(nextLevel) && HippoAttributes.Instance != null && HippoAttributes.Instance.PreviousScene == nextLevel)
            EnterRoom();
    }

    protected override void OnUpdate()
    {
        // Door swinging and head steering only run while interacting. `EnterRoom` sets this flag
        // so the walk-in is handled too.
        if (!isInteracting)
        {
            return;
        }

        string anim = null;

        // Example: an object enters on the trigger's forward side, so `Direction` is 1,
        // "door_cw_open" plays and `isOpen` becomes 1. When it leaves, `isOpen > 0` selects
        // "door_cw_close".
        if (isOpen == 0 && doorTrigger.TriggerObject != null)
        {
            anim = doorTrigger.Direction > 0 ? "door_cw_open" : "door_ccw_open";
            isOpen = doorTrigger.Direction;
        }
        else if (isOpen != 0 && doorTrigger.TriggerObject == null)
        {
            anim = isOpen > 0 ? "door_cw_close" : "door_ccw_close";
            isOpen = 0;
        }

        if (anim != null)
        {
            doorAnimation.Play(anim);
        }

        if (IsMoving() && lookAtTarget != null)
        {
            Vector3 lookTarget;
            float lookWeight;
            if (!isReturning)
            {
                lookTarget = lookAtTarget.position;
                lookWeight = 0.7f;
            }
            else
            {
                lookTarget = Camera.main.transform.position;
                lookWeight = 0.4f;
            }

            // The height difference is dropped so the distance and facing tests are horizontal
            // only.
            Vector3 lookAtVector = lookTarget - hippoMover.Position;
            lookAtVector.y = 0;

            float dot = Vector3.Dot(lookAtVector, hippoMover.transform.forward);
            // The head looks only if the target is at least `lookAtMinDistance` away (squared
            // values are compared) and not behind the hippo. With a distance of 1, a target 0.8
            // ahead gives 0.64 < 1, so looking stops.
            if (lookAtVector.sqrMagnitude >= lookAtMinDistance * lookAtMinDistance && dot >= 0)
            {
                headControl.LookAt(lookTarget);
                headControl.SetMaxLookAtWeight(lookWeight);
            }
            else
            {
                headControl.StopLookAt();
            }
        }
    }

    private bool IsMoving()
    {
        return (hippoMover != null && (hippoMover.IsMoving(path) || hippoMover.IsMoving(returnPath)));
    }
    #endregion

    #region Callback
    protected override void OnActivate()
    {
        if (string.IsNullOrEmpty(nextLevel))
        {
            return;
        }

        // Activation is ignored while the hippo is busy or frozen. If there is no `hippoControl`,
        // this check is skipped.
        if (hippoControl != null)
        {
            if (!hippoControl.IsIdle || hippoControl.Freeze)
            {
                return;
            }
        }

        if (hippoMover != null)
        {
            hippoMover.Move(path, false, false, new Locomotion.PathFinished(OnPathFinished));
            // Marks the walk as leaving, so `OnPathFinished` fades out and loads `nextLevel`.
            isReturning = false;
        }

        FlurryHandler.LogEvent("Rooms", "Clicked", "Room_" + nextLevel);

        base.OnActivate();
    }

    public void EnterRoom()
    {
        if (hippoMover != null)
        {
            // Without a `returnPath`, `path` is reused with its second argument set to true.
            if (null == returnPath)
            {
                hippoMover.Move(path, true, false, new Locomotion.PathFinished(OnPathFinished));
            }
            else
            {
                hippoMover.Move(returnPath, false, false, new Locomotion.PathFinished(OnPathFinished));
            }

            isReturning = true;
            isInteracting = true;
        }
    }

    private void OnPathFinished()
    {
        // When leaving, a fade of 1 second runs before the load; with no `Fader` in the scene, the
        // load happens at once.
        if (!isReturning)
        {
            Fader fader = FindObjectOfType<Fader>();
            if (fader != null)
            {
                fader.FadeOut(1.0f);
                fader.SetFadeCallback(OnFadeDone);
            }
            else
            {
                OnFadeDone(true);
            }
        }
        else
        {
            // localized Texts need to be uncached e.g. for the name texts in the living room
            HippoAttributes.Instance.PreviousScene = string.Empty;
        }

        headControl.StopLookAt();
    }

    private void OnFadeDone(bool fadeOut)
    {
        // Stored before loading so the next scene's `OnStart` can match it against its doors'
        // `nextLevel`.
        HippoAttributes.Instance.PreviousScene = SceneManager.GetActiveScene().name;
        SceneManager.LoadScene(nextLevel);
    }
    #endregion
}

public class DoorTrigger : MonoBehaviour
{
    #region MonoBehaviour

    void OnTriggerEnter(Collider other)
    {
        // Only the first collider is tracked; others are ignored until it leaves.
        if (null == TriggerObject)
        {
            TriggerObject = other.gameObject;

            Vector3 dirVec = TriggerObject.transform.position - transform.position;
            dirVec.y = 0;
            // `Direction` is 1 when the object is on the side `transform.forward` points to.
            // Otherwise it is -1, including when the object is exactly level with the trigger.
            if (Vector3.Dot(dirVec, transform.forward) > 0.0f)
            {
                Direction = 1;
            }
            else
            {
                Direction = -1;
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Only the tracked object's exit resets the state; other colliders leaving change nothing.
        if (other.gameObject == TriggerObject)
        {
            TriggerObject = null;
            Direction = 0;
        }
    }
    #endregion

    #region Accessor
    public GameObject TriggerObject
    {
        get;
        private set;
    }

    public int Direction
    {
        get;
        private set;
    }
    #endregion
}
