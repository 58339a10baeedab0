/*
 * Fills one score row with the localized exercise name and its stored score, then parents the
 * panel under the given list without keeping world position.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
	public RectTransform panel;
	public Text exercise;
	public Text score;

	public void Init(string exerciseName, RectTransform parent)
	{
		exercise.text = LocaMgr.GetLocaText(string.Format("Exercise.{0}", exerciseName));
		UpdateScore(exerciseName);

		panel.SetParent(parent, false);
	}


	public void UpdateScore(string exerciseName)
	{
		int s = HippoAttributes.Instance.GetExerciseScore(exerciseName);
		score.text = s.ToString();
	}
}
