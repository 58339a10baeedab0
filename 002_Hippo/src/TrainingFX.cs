using UnityEngine;

/// <summary>
/// The hippo's effects in the training room.
/// </summary>
public class TrainingFX : MonoBehaviour
{
	public void PlayJump(Vector3 pos)
	{
		// no rendering: the effect is logged
		Debug.Log("TrainingFX: Jump at " + pos);
	}

	public void PlayFalling(Vector3 pos)
	{
		Debug.Log("TrainingFX: Falling at " + pos);
	}
}
