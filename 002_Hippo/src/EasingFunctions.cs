/*
 * Samples six easing curves over 0..1 into lookup tables and reads them back by linear
 * interpolation. Init builds the tables only once, and Evaluate calls it on every read, so callers
 * need no setup. Compute picks the formula for each EaseType, and Bounce supplies it as four
 * parabolic arcs. Tables are indexed by enum value, so the enum's values must run 0..count-1.
 */
using UnityEngine;

/// <summary>
/// Easing curves over 0..1, sampled once into tables by Init.
/// </summary>
public static class EasingFunctions
{
	public enum EaseType
	{
		Linear,
		EaseInQuad,
		EaseOutQuad,
		EaseInOutQuad,
		EaseOutBack,
		EaseOutBounce
	}

	// samples per curve
	private const int TABLE_SIZE = 256;

	/// <summary>
	/// Each table holds TABLE_SIZE+1 samples, so t = 1 has its own entry.
	/// </summary>
	private static float[][] tables;

	// create tables
	public static void Init()
	{
		if (tables != null)
		{
			return;
		}

		int count = System.Enum.GetValues(typeof(EaseType)).Length;
		float[][] newTables = new float[count][];
		for (int i = 0; i < count; ++i)
		{
			newTables[i] = new float[TABLE_SIZE + 1];
			for (int j = 0; j <= TABLE_SIZE; ++j)
			{
				newTables[i][j] = Compute((EaseType)i, (float)j / TABLE_SIZE);
			}
		}
		// Assigned only after every table is filled.
		tables = newTables;
	}

	/// <summary>
	/// The curve's value at t (clamped to 0..1), read from the tables.
	/// </summary>
	public static float Evaluate(EaseType type, float t)
	{
		Init();

		float[] table = tables[(int)type];
		float position = Mathf.Clamp01(t) * TABLE_SIZE;
		int index = Mathf.FloorToInt(position);
		// Example: t = 1 gives position 256 and index 256, so index+1 would overrun.
		if (index >= TABLE_SIZE)
		{
			return table[TABLE_SIZE];
		}

		// linear between two samples
		float fraction = position - index;
		return table[index] + (table[index + 1] - table[index]) * fraction;
	}

	private static float Compute(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.EaseInQuad:
				return t * t;
			case EaseType.EaseOutQuad:
				return t * (2.0f - t);
			case EaseType.EaseInOutQuad:
				return t < 0.5f ? 2.0f * t * t : -1.0f + (4.0f - 2.0f * t) * t;
			case EaseType.EaseOutBack:
			{
				// overshoots a little before settling at 1
				const float s = 1.70158f;
				float u = t - 1.0f;
				// Example: t = 0 gives u = -1 and 0; t = 1 gives 1.
				return u * u * ((s + 1.0f) * u + s) + 1.0f;
			}
			case EaseType.EaseOutBounce:
				return Bounce(t);
			default:
				return t;
		}
	}

	private static float Bounce(float t)
	{
		// 7.5625 is 2.75 squared, so the first arc reaches 1 at t = 1/2.75.
		if (t < 1.0f / 2.75f)
		{
			return 7.5625f * t * t;
		}
		if (t < 2.0f / 2.75f)
		{
			t -= 1.5f / 2.75f;
			return 7.5625f * t * t + 0.75f;
		}
		if (t < 2.5f / 2.75f)
		{
			t -= 2.25f / 2.75f;
			return 7.5625f * t * t + 0.9375f;
		}
		t -= 2.625f / 2.75f;
		return 7.5625f * t * t + 0.984375f;
	}
}
