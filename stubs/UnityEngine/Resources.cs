// Stands in for UnityEngine.Resources: assets are the files under <AppContext.BaseDirectory>/Resources
// (each part's Resources/ folder is copied to the build output): .txt/.xml/.bytes/.json/.csv -> TextAsset,
// .png/.jpg -> Texture2D (or Sprite when asked for one), .wav/.ogg/.mp3 -> AudioClip.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			string stem = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(file) != stem) continue;
				Object asset = LoadFile(file, systemTypeInstance);
				if (asset != null) return asset;
			}
			return null;
		}

		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> result = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return result.ToArray();
			string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string file in files)
			{
				Object asset = LoadFile(file, systemTypeInstance);
				if (asset != null) result.Add(asset);
			}
			return result.ToArray();
		}

		static Object LoadFile(string file, Type type)
		{
			string key = file + "|" + type.FullName;
			if (loaded.TryGetValue(key, out Object cached) && cached != null) return cached;
			Object asset;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": case ".xml": case ".bytes": case ".json": case ".csv": case ".html": case ".htm": case ".yaml":
					asset = new TextAsset(File.ReadAllBytes(file));
					break;
				case ".png": case ".jpg": case ".jpeg":
					Texture2D tex = new Texture2D(2, 2) { name = name };
					tex.LoadImage(File.ReadAllBytes(file));
					// Any image file can be loaded as a Sprite here, whereas Unity returns null
					// for a texture not imported as a sprite.
					asset = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : (Object)tex;
					break;
				case ".wav": case ".ogg": case ".mp3":
					// The clip is empty: the audio file is never read, unlike Unity, which loads
					// its samples.
					asset = new AudioClip();
					break;
				default:
					return null;
			}
			asset.name = name;
			if (!type.IsInstanceOfType(asset)) return null;
			loaded[key] = asset;
			return asset;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var pair in new List<KeyValuePair<string, Object>>(loaded))
				if (ReferenceEquals(pair.Value, assetToUnload)) loaded.Remove(pair.Key);
		}
		/// <summary>
		/// Nothing is unloaded and the operation is already created done, unlike Unity, which frees
		/// unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static void Reset() { loaded.Clear(); }
	}
}
