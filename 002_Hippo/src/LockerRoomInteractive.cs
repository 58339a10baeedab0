/*
 * Base for locker-room interactives; finds the scene's HippoLockerControl once, on awake, for
 * subclasses.
 */
using UnityEngine;

public abstract class LockerRoomInteractive : Interactive
{
	#region Controls

    protected HippoLockerControl hippoLockerControl { get; private set; }

    protected override void OnAwake()
    {
        hippoLockerControl = FindObjectOfType<HippoLockerControl>();
    }

	#endregion
}
