/*
 * Draws a debug box naming the active scene and a button that records that scene as the previous
 * one before loading the locker room.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ReturnToLocker : MonoBehaviour
{
	void OnGUI()
	{
		GUILayout.Box(string.Format("Level: {0}", SceneManager.GetActiveScene().name));
		if (GUILayout.Button("Zurück"))
		{
			HippoAttributes.Instance.PreviousScene = SceneManager.GetActiveScene().name;
			SceneManager.LoadScene("locker_room");
		}
	}
}
