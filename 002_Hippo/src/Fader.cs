using UnityEngine;

/// <summary>
/// Fades the screen to black (out) or back (in) over some seconds, then reports which fade ended.
/// </summary>
public class Fader : MonoBehaviour
{
	public delegate void FadeCallback(bool fadeOut);

	// 0 clear, 1 black
	private float alpha;
	private float from;
	private float to;
	private float duration;
	private float time;
	private bool fading;
	private FadeCallback fadeCallback;

	public void FadeOut(float seconds)
	{
		StartFade(1.0f, seconds);
	}

	public void FadeIn(float seconds)
	{
		StartFade(0.0f, seconds);
	}

	// called when a fade has ended, with true after a fade out
	public void SetFadeCallback(FadeCallback callback)
	{
		fadeCallback = callback;
	}

	private void StartFade(float target, float seconds)
	{
		from = alpha;
		to = target;
		duration = seconds;
		time = 0;
		fading = true;

		// no rendering: the fade is logged
		Debug.Log(string.Format("Fader: {0} {1}s", target > 0 ? "FadeOut" : "FadeIn", seconds));

		if (seconds <= 0)
		{
			alpha = target;
		}
	}

	private void Update()
	{
		if (!fading)
		{
			return;
		}

		time += Time.deltaTime;
		alpha = (duration > 0) ? from + (to - from) * Mathf.Clamp01(time / duration) : to;
		if (time >= duration)
		{
			alpha = to;
			fading = false;

			if (fadeCallback != null)
			{
				fadeCallback(to > 0);
			}
		}
	}
}
