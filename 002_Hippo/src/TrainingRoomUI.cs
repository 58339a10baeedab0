/*
 * Training-room screen that shows a score popup whenever the hippo's score changes and holds
 * popups back while an exercise runs. OnBeginExercise records the exercise and raises
 * disablePopups. OnUpdate polls that exercise every frame and lowers the flag once the exercise
 * has been disabled, so the exercise only has to switch itself off.
 */
using UnityEngine;

public class TrainingRoomUI : MainUI
{
    public RectTransform popupHighscore;
    public Transform exerciseFolder;

    private Exercise activeExercise;
    
    
    protected override void OnAwake()
    {
        base.OnAwake();

        activeExercise = null;

        //deactivate popups
        popupHighscore.gameObject.SetActive(false);
    }

    protected override void OnObjectDestroy()
    {
        // The singleton may already be gone during scene teardown, so the handler is only removed
        // while it still exists.
        if (HippoAttributes.Instance != null)
        {
            HippoAttributes.Instance.OnScoreChanged -= OnScoreChanged;
        }
        base.OnObjectDestroy();
    }

    protected override void OnStart()
    {
        base.OnStart();
        HippoAttributes.Instance.OnScoreChanged += OnScoreChanged;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        //detect when exercise ends
        if (activeExercise != null && !activeExercise.enabled)
        {
            activeExercise = null;
            disablePopups = false;
        }
    }

    public void OnBeginExercise(Exercise exercise)
    {
        activeExercise = exercise;
        disablePopups = true;
    }

    private void FinishActiveExercise(bool cancel)
    {
        if (activeExercise != null)
        {
            activeExercise.enabled = false;
            activeExercise = null;
        }
        disablePopups = false;
    }


    private void OnScoreChanged(string exercise, int score, bool record)
    {
        UI.PopupNewScore popup = new UI.PopupNewScore(popupHighscore, exercise, score, record);
        ShowPopup(popup);
    }
}
