/*
 * Base for training-room interactives, caching the scene's HippoTrainingControl on awake for
 * subclasses to read.
 */
using UnityEngine;

public abstract class TrainingRoomInteractive : Interactive
{
    protected HippoTrainingControl hippoTrainingControl
    {
        get;
        private set;
    }


    protected override void OnAwake()
    {
        hippoTrainingControl = FindObjectOfType<HippoTrainingControl>();
    }
}
