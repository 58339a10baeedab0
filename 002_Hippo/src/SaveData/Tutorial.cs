using System;

namespace SaveData
{
/// <summary>
/// Whether the tutorial of the given name is done.
/// </summary>
[Serializable]
public class Tutorial
{
	public string name;
	public bool done;

	public Tutorial(string name, bool done)
	{
		this.name = name;
		this.done = done;
	}
}

}
