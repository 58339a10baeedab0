using UnityEngine;

/// <summary>
/// Eases a value from one number to another over some seconds of real time.
/// </summary>
public class FloatEaser
{
	private readonly EasingFunctions.EaseType easeType;

	private float from;
	private float to;
	private float duration;
	private float startTime;

	/// <summary>
	/// Set once GetCurrentValue has returned the end value, so a caller's last read is the target.
	/// </summary>
	public bool Finished { get; private set; }

	public FloatEaser(EasingFunctions.EaseType easeType)
	{
		this.easeType = easeType;
		Finished = true;
	}

	public void Start(float from, float to, float duration)
	{
		this.from = from;
		this.to = to;
		this.duration = duration;
		startTime = Time.realtimeSinceStartup;
		Finished = false;
	}

	public float GetCurrentValue()
	{
		float t = (duration > 0.0f) ? (Time.realtimeSinceStartup - startTime) / duration : 1.0f;
		if (t >= 1.0f)
		{
			Finished = true;
			return to;
		}
		return from + (to - from) * EasingFunctions.Evaluate(easeType, t);
	}
}
