using UnityEngine;

/// <summary>
/// Small math and list helpers.
/// </summary>
public static class ToolFunctions
{
	/// <summary>
	/// The same heading in -180..180 degrees, e.g. 270 gives -90.
	/// </summary>
	public static float WrapHeading(float degrees)
	{
		degrees %= 360.0f;
		if (degrees > 180.0f)
		{
			degrees -= 360.0f;
		}
		else if (degrees < -180.0f)
		{
			degrees += 360.0f;
		}
		return degrees;
	}

	// shuffles the array in place (Fisher-Yates)
	public static void Randomize<T>(T[] array)
	{
		for (int i = array.Length - 1; i > 0; --i)
		{
			int j = Random.Range(0, i + 1);
			T tmp = array[i];
			array[i] = array[j];
			array[j] = tmp;
		}
	}
}
