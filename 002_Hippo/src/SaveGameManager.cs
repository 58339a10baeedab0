using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Writes save data as a file under the local storage path and reads it back.
/// </summary>
public static class SaveGameManager
{
	// the save classes keep their data in public fields
	private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>
	/// The saved object of the given type, or null when there is no save or it cannot be read.
	/// </summary>
	public static object LoadSaveGame(string fileName, Type type)
	{
		string path = Utils.GetLocalStoragePath(fileName);
		if (!File.Exists(path))
		{
			return null;
		}

		try
		{
			return JsonSerializer.Deserialize(File.ReadAllText(path), type, options);
		}
		catch (Exception ex)
		{
			// a broken file counts as no save
			Debug.LogWarning("LoadSaveGame: cannot read " + fileName + ": " + ex.Message);
			return null;
		}
	}

	public static void WriteSaveGame(object data, string fileName)
	{
		string path = Utils.GetLocalStoragePath(fileName);
		try
		{
			File.WriteAllText(path, JsonSerializer.Serialize(data, data.GetType(), options));
		}
		catch (Exception ex)
		{
			Debug.LogError("WriteSaveGame: cannot write " + fileName + ": " + ex.Message);
		}
	}
}
