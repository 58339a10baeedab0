using System;

namespace SaveData
{
/// <summary>
/// The best score of one exercise.
/// </summary>
[Serializable]
public class ExerciseScore
{
	public string name;
	public int score;

	public ExerciseScore(string name, int score)
	{
		this.name = name;
		this.score = score;
	}
}

}
