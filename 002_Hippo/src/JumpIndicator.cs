using UnityEngine;

/// <summary>
/// The release indicator of the trampoline: a marker runs back and forth over a bar (0..1), speeding
/// up from a minimum to a maximum speed; the safe zone is the middle part of the bar.
/// </summary>
public class JumpIndicator : MonoBehaviour
{
	// the marker and the safe zone on the bar, placed by their anchors
	public RectTransform marker;
	public RectTransform safeZone;

	private float maxSpeed;
	private float acceleration;
	private float speed;
	private float zone;

	// marker position on the bar and its direction
	private float value;
	private float direction = 1.0f;

	public float CurrentSpeed { get { return speed; } }

	public bool IsVisible { get { return gameObject.activeSelf; } }

	public bool IsSafe { get { return Mathf.Abs(value - 0.5f) <= 0.5f * zone; } }

	void Update()
	{
		// stopped: the marker stays where it is
		if (maxSpeed <= 0.0f)
		{
			return;
		}

		speed = Mathf.Min(speed + acceleration * Time.deltaTime, maxSpeed);
		value += direction * speed * Time.deltaTime;
		// turns at the ends of the bar
		if (value >= 1.0f)
		{
			value = 2.0f - value;
			direction = -1.0f;
		}
		else if (value <= 0.0f)
		{
			value = -value;
			direction = 1.0f;
		}

		if (marker != null)
		{
			marker.anchorMin = new Vector2(value, marker.anchorMin.y);
			marker.anchorMax = new Vector2(value, marker.anchorMax.y);
		}
	}

	/// <summary>
	/// Starts the marker over at the left end with minSpeed; a zero maxSpeed stops it where it is
	/// and keeps its last speed as CurrentSpeed.
	/// </summary>
	public void SetSpeed(float minSpeed, float maxSpeed, float acceleration)
	{
		this.maxSpeed = maxSpeed;
		this.acceleration = acceleration;

		if (maxSpeed > 0.0f)
		{
			speed = minSpeed;
			value = 0.0f;
			direction = 1.0f;
		}
	}

	// size of the safe zone, 0..1 of the bar
	public void SetSafeZone(float size)
	{
		zone = size;

		if (safeZone != null)
		{
			safeZone.anchorMin = new Vector2(0.5f - 0.5f * size, safeZone.anchorMin.y);
			safeZone.anchorMax = new Vector2(0.5f + 0.5f * size, safeZone.anchorMax.y);
		}
	}

	public void SetVisible(bool visible)
	{
		if (gameObject.activeSelf != visible)
		{
			gameObject.SetActive(visible);
		}
	}
}
