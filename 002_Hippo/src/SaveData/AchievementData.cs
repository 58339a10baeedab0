using System;

namespace SaveData
{
/// <summary>
/// An achievement's state and progress, found again by its guid.
/// </summary>
[Serializable]
public class AchievementData
{
	public string guid;
	public string name;
	public Achievement.State state;
	public int iValue;

	public AchievementData(string guid)
	{
		this.guid = guid;
	}
}

}
