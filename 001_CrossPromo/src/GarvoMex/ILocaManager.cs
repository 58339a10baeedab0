using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace GarvoMex
{
	/// <summary>
	/// Interface for localization manager.
	/// This interface is developed for accesing the loca module.
	/// It provides access of loca entry values entries.
	/// </summary>
	public abstract class ILocaManager
	{

		/// <summary>
		/// Returns the localization singleton.
		/// The singleton implements module interface (ILocaManager) and loca module manipulation interface (ILocaEdit).
		/// </summary>
		public static ILocaManager Instance()
		{
			if (s_instance == null)
			{
				// Created lazily on first call; no locking, so first use should be from one
				// thread.
				s_instance = new LocaManager();
			}
			return s_instance;
		}

		/// <summary>
		/// Returns the localization singleton of type ILocaEdit.
		///  The singleton implements module interface (ILocaManager) and loca module manipulation interface (ILocaEdit).
		/// </summary>

		public static ILocaEdit GetEditor()
		{
			// Returns null until Instance() has been called once.
			return s_instance;
		}

		/// <summary>
		/// Returns currently set locale id.
		/// </summary>
		public abstract String CurrentLocale { get; }

		/// <summary>
		/// Loads localization from file.
		/// </summary>
		/// <returns>Loading success state</returns>
		/// <param name="filename">Localization file path</param>
		public abstract bool Load(String filename);

		/// <summary>
		/// Loads localization from byte array.
		/// </summary>
		/// <returns>Loading success state.</returns>
		/// <param name="xmlBytes">Localization xml as byte representation.</param>
		public abstract bool LoadFromText(byte[] xmlBytes);

		/// <summary>
		/// Typed as the concrete class so GetEditor can return it as ILocaEdit.
		/// </summary>
		private static LocaManager s_instance = null;

		/// <summary>
		/// Returns the localized entry.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <returns>Localized entry</returns>
		public abstract string this[string key]
		{
			get;
		}

		/// <summary>
		/// Returns the number of localized entries.
		/// </summary>
		public abstract int NumEntries {
			get;
		}

		/// <summary>
		/// Returns UTF-8 encoded string containing all 16 bit characters used in the localization.
		/// </summary>
		public abstract string GetUsedCharacterSet();

		/// <summary>
		/// Returns ids of the entries stored in the default group.
		/// </summary>
		public abstract IList<string> GetKeys();

		/// <summary>
		/// Returns ids of the entries stored in a group.
		/// </summary>
		/// <param name="group">Group.</param>
		public abstract IList<string> GetKeys(string group);
	}
}
