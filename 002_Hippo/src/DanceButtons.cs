/*
 * Runs one timed round of button presses and reports the outcome through HasWon, HasLost and
 * IsPlaying for a caller that polls them. StartNewCycle builds a random sequence of button indices
 * and lights the first one. OnButtonPressed either lights the next index or ends the round as
 * lost, and Update also ends it as lost when the lit button goes unpressed for currentButtonLife
 * seconds. Each DanceButton swaps its sprite and eases its size in a coroutine on its own Image.
 * ResetCycle clears all three flags and snaps every button to its idle size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DanceButtons : MonoBehaviour
{
    /// <summary>
    /// One pressable button. InitAnimations must run before Enable or Disable, since Animate starts
    /// whichever easer matches the new state.
    /// </summary>
    [System.Serializable]
    public class DanceButton
    {
        public Image graphic;
        public GameObject fillObject;
        public Image fill;

        public Sprite inactiveButton, activeButton;

        public bool IsActive { get; private set;}
 
        public float StartTime { get; private set;}

        /// <summary>
        /// Handle to the running size coroutine, which is hosted on graphic and so has to be
        /// stopped there. Stopping it before starting another keeps two animations from fighting
        /// over the size.
        /// </summary>
        private Coroutine currButtonAnimation;
        
        private FloatEaser sizeOnEaser, sizeOffEaser;
        private float animDuration;

        public void InitAnimations(EasingFunctions.EaseType easeOn, EasingFunctions.EaseType easeOff, float duration)
        {
            sizeOnEaser = new FloatEaser(easeOn);
            sizeOffEaser = new FloatEaser(easeOff);
            animDuration = duration;
        }

        public void SetFill(float fillAmount)
        {
            // fillObject is toggled only when its state changes: any fill above zero shows it, and
            // a fill at or below Mathf.Epsilon hides it.
            if (fillObject != null)
            {
                if (fillAmount > 0 && fillObject.activeSelf == false)
                {
                    fillObject.SetActive(true);
                }
                if (fillAmount <= Mathf.Epsilon && fillObject.activeSelf == true)
                {
                    fillObject.SetActive(false);
                }
                fill.fillAmount = fillAmount;
            }
        }

        public void Enable()
        {
            IsActive = true;
            StartTime = Time.realtimeSinceStartup;

            graphic.sprite = activeButton;
            SetFill(0);

            if (currButtonAnimation != null)
            {
                graphic.StopCoroutine(currButtonAnimation);
            }
            // Lit buttons grow to 128 with the "on" easer, unlit ones settle at 85.3 with the
            // "off" easer.
            currButtonAnimation = graphic.StartCoroutine(Animate(true, 128f));
        }

        public void Disable()
        {
            IsActive = false;

            graphic.sprite = inactiveButton;
            SetFill(0);

            if (currButtonAnimation != null)
            {
                graphic.StopCoroutine(currButtonAnimation);
            }
            currButtonAnimation = graphic.StartCoroutine(Animate(false, 85.3f));
        }

        /// <summary>
        /// Like Disable, but it sets the idle size at once with no animation, for resets between
        /// rounds.
        /// </summary>
        public void ForceDisable()
        {
            IsActive = false;

            graphic.sprite = inactiveButton;
            SetFill(0);

            if (currButtonAnimation != null)
            {
                graphic.StopCoroutine(currButtonAnimation);
            }
            graphic.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 85.3f);
            graphic.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 85.3f);
        }

        IEnumerator Animate(bool state, float targetSize)
        {
            FloatEaser cEaser = null;
            float cVal = 0;

            if (state == true)
            {
                cEaser = sizeOnEaser;
            }
            else
            {
                cEaser = sizeOffEaser;
            }

            // Easing starts from the current width, so an interrupted animation continues from
            // wherever the button had reached. The width is applied to both axes.
            cEaser.Start(graphic.rectTransform.rect.width, targetSize, animDuration);
            while (cEaser.Finished == false)
            {
                cVal = cEaser.GetCurrentValue();
                graphic.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cVal);
                graphic.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, cVal);

                yield return new WaitForEndOfFrame();
            }

            yield return null;
        }
    }

    [SerializeField]
    DanceButton[] Buttons;

    [SerializeField]
    private int minSequenceLength, maxSequenceLength;

    [SerializeField]
    private float minButtonLife, maxButtonLife;

    [SerializeField]
    private EasingFunctions.EaseType animOnEType, animOffEType;
    [SerializeField]
    private float animDuration;


    float currentButtonLife;

    List<int> currentSequence;
    int currentSequenceIndex;

    public bool Paused;

    void Awake()
    {
        foreach (var button in Buttons)
        {
            button.InitAnimations(animOnEType, animOffEType, animDuration);
        }
    }

    public bool HasLost { get; private set; }
    public bool HasWon { get; private set; }
    public bool IsPlaying { get; private set; }

    public void ResetCycle()
    {
        foreach (var button in Buttons)
        {
            button.ForceDisable();
        }

        HasLost = false;
        HasWon = false;
        IsPlaying = false;
    }

    public void StartNewCycle(float time, int sequenceLength)
    {
        Debug.Log(string.Format("start new cycle,time: {0} - Sequence: {1}", time, sequenceLength));
        foreach (var button in Buttons)
        {
            button.ForceDisable();
        }

        HasLost = false;
        HasWon = false;
        IsPlaying = true;

        currentButtonLife = time;
        currentSequenceIndex = 0;

        currentSequence = new List<int>(sequenceLength);
        // Any index may follow any other except itself: with four buttons, 2, 0, 2, 3 is possible
        // but 2, 2 is not. The retry loop needs at least two buttons whenever sequenceLength is
        // above one.
        int buttonId = UnityEngine.Random.Range(0, Buttons.Length);
        currentSequence.Add(buttonId);
        
        for (int i = 1; i < sequenceLength; i++)
        {
            int lastId = currentSequence[i - 1];
            do
            {
                buttonId = UnityEngine.Random.Range(0, Buttons.Length);
            }
            while (buttonId == lastId);

            currentSequence.Add(buttonId);
        }

        Buttons[currentSequence[currentSequenceIndex]].Enable();
    }
    public void OnButtonPressed(int buttonId)
    {
        // Presses after the round is decided are ignored until StartNewCycle or ResetCycle clears
        // the flags.
        if (HasWon || HasLost)
        {
            return;
        }
        var expectedId = currentSequence[currentSequenceIndex];
        // The index advances before the comparison, so on success it already points at the next
        // entry or past the end.
        currentSequenceIndex++;
        if (expectedId == buttonId)
        {
            Buttons[expectedId].Disable();
            if (currentSequenceIndex >= currentSequence.Count)
            {
                //completed sequence
                HasWon = true;
                IsPlaying = false;

            }
            else
            {
                expectedId = currentSequence[currentSequenceIndex];
                Buttons[expectedId].Enable();
            }
        }
        else
        {
            //lose, wrong button
            HasLost = true;
            // A wrong press disables every button, unlike a timeout, which disables only the late
            // one.
            IsPlaying = false;
            foreach (var button in Buttons)
            {
                button.Disable();
            }
        }
    }
    void Update()
    {
        // While Paused, no fill or timeout is applied to any button.
        if (Paused)
        {
            return;
        }
        foreach (var button in Buttons)
        {
            if (button.IsActive)
            {
                var currentTime = Time.realtimeSinceStartup - button.StartTime;

                // Fill is the elapsed fraction of the allowed time: with currentButtonLife 2.775,
                // 1.3875 seconds elapsed shows half full.
                button.SetFill(currentTime / currentButtonLife);

                // Disabling the button clears IsActive, so each lit button can time out only once.
                if (currentTime >= currentButtonLife)
                {
                    //lose, too late
                    button.Disable();

                    HasLost = true;
                    IsPlaying = false;
                }
            }
        }
    }
}
