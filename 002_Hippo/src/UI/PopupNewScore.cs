/*
 * Score popup: the exercise name is localized at construction, and initialization formats the
 * localized score text with that name and the score, then shows or hides the record marker.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{

public class PopupNewScore : PopupWindow
{
	private readonly string exerciseName;
	private readonly int newScore;
	private readonly bool record;

	public PopupNewScore(RectTransform panel, string exercise, int newScore, bool record) : base(panel)
	{
		this.exerciseName = LocaMgr.GetLocaText(string.Format("Exercise.{0}", exercise));
		this.newScore = newScore;
		this.record = record;
	}

	protected override void OnInitialize()
	{
		SetText(string.Format(LocaMgr.GetLocaText("Popup.Score"), exerciseName, newScore));

		// A panel without a Record child simply shows no marker.
		var recordIcon = panel.FindUIComponent<RectTransform>("Record");
		if (recordIcon != null)
		{
			recordIcon.gameObject.SetActive(record);
		}
	}
}

}
