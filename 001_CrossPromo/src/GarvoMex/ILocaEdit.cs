namespace GarvoMex
{
	/// <summary>
	/// Interface for editing the loca module: reads and writes entries of a group.
	/// </summary>
	public interface ILocaEdit
	{
		string Get(string groupName, string key);

		void Set(string groupName, string key, string value);
	}
}
