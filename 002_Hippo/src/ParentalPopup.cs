/*
 * Confirms a parent by requiring a button to be held for buttonHoldTime seconds: Update adds frame
 * time while it is held, shows the remaining seconds and hides the popup once the time is
 * exceeded. Releasing early hides the countdown, and pressing again restarts from zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ParentalPopup : MonoBehaviour
{
    public int buttonHoldTime = 5;
    private Text timeDisplay;

    private float buttonDownTime;
    private bool isDown;

    public bool IsConfirmed
    {
        get
        {
            // Uses >= while Update hides only on >, so with 5 seconds it confirms at 5.0 and stays
            // confirmed after hiding until OnEnable resets the time.
            return buttonDownTime >= buttonHoldTime;
        }
    }

    private void Awake()
    {
        isDown = false;
        timeDisplay = GetComponent<RectTransform>().FindUIComponent<Text>("Time");
        timeDisplay.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        buttonDownTime = 0f;
        isDown = false;
    }

    private void Update()
    {
        if (isDown)
        {
            buttonDownTime += Time.deltaTime;
            UpdateTimeDisplay();
            if (buttonDownTime > buttonHoldTime)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void SetParentalButton(bool down)
    {
        if (down == isDown)
        {
            // no changes
            return;
        }

        isDown = down;
        if (isDown)
        {
            // reset time counter
            buttonDownTime = 0f;
            UpdateTimeDisplay();
            timeDisplay.gameObject.SetActive(true);
        }
        else
        {
            timeDisplay.gameObject.SetActive(false);
        }
    }

    public void OnCancel()
    {
        buttonDownTime = 0f;
        isDown = false;
        gameObject.SetActive(false);
    }

    private void UpdateTimeDisplay()
    {
        // Rounds the remaining time, e.g. 5 minus 0.6 gives 4.
        int timeLeft = Mathf.RoundToInt(buttonHoldTime - buttonDownTime);
        timeDisplay.text = timeLeft.ToString();
    }
}
