/*
 * Builds one Score row per exercise name inside the list container and refreshes every row each
 * time the panel is enabled again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Highscores : MonoBehaviour 
{
	public Text header;
	public RectTransform list;
	public Score prefabScore;
	
	public string[] exerciseNames = {"Karate", "Trampoline", "RopeJump", "Dance" };
	private Score[] scores;

	// Use this for initialization
	void Start () 
	{
		// Puts the hippo's name into the localized header format string.
		header.text = string.Format(LocaMgr.GetLocaText("Popup.Highscores"), HippoAttributes.Instance.Name);
		scores = new Score[exerciseNames.Length];
		for(int idx = 0; idx < exerciseNames.Length; idx++)
		{
			Score score = Instantiate<Score>(prefabScore);
			score.Init(exerciseNames[idx], list);
			scores[idx] = score;
		}
	}

	void OnEnable()
	{
		// On first activation OnEnable runs before Start, so scores is still null and Init fills
		// the rows; only later enables call UpdateScore.
		if(scores != null)
		{
			for(int idx = 0; idx < exerciseNames.Length; idx++)
			{
				scores[idx].UpdateScore(exerciseNames[idx]);
			}
		}
	}
}
