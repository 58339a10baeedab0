using UnityEngine;

/// <summary>
/// The hippo's effects in the locker room.
/// </summary>
public class LockerFX : MonoBehaviour
{
	public void PlayBurp()
	{
		// no audio output: the burp is logged
		Debug.Log("LockerFX: Burp");
	}
}
