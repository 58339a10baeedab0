using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;

namespace GarvoMex
{

	/// <summary>
	/// Internal implementation of localization manager.
	/// </summary>
	public class LocaManager : ILocaManager, ILocaEdit
	{
		/// <summary>
		/// Current language key.
		/// </summary>
		private string currentLocale = "en";
		/// <summary>
		/// Returns current language key.
		/// </summary>
		public override string CurrentLocale { get { return currentLocale;  } }

		/// <summary>
		/// Internal storage for localization groups and entries.
		/// </summary>
		private Dictionary<string, LocaGroup> groups = new Dictionary<string, LocaGroup>();

		/// <summary>
		/// Returns count of currently imported localization entries.
		/// </summary>
		public override int NumEntries {
			// Sums across every loaded group, not only "general".
			get {
				int result = 0;
				foreach (KeyValuePair<string, LocaGroup> kp in groups) {
					result += kp.Value.NumEntries;
				}
				return result;
			}
		}

		/// <summary>
		/// Returns entry for key in default group.
		/// If entry does not exist, the same id is returned.
		/// </summary>
		public override string this[string key] {
			get {
				LocaGroup group;
				string result = null;
				// Falls back to the key itself when the group or the entry is missing, so missing
				// texts show their id instead of null.
				return groups.TryGetValue("general", out group) ? (result = group[key]) != null ? result : key : key;
			}
		}

		/// <summary>
		/// Loads localization from file.
		/// </summary>
		/// <returns>Loading success.</returns>
		/// <param name="filename">Path to localization file.</param>
		public override bool Load(string filename)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// No resolver, so external entities and DTDs in the file are not fetched.
			xmlDoc.XmlResolver = null;
			try {
				xmlDoc.Load(filename);
				return LoadFromXMLDocument(xmlDoc);
			} catch (Exception e) {
				ILoggerManager.LogWarning ("*** localization loading failed.");
				ILoggerManager.LogException (e);
				return false;
			}

		}

		/// <summary>
		/// Loads localization from byte array.
		/// </summary>
		/// <returns>Loading success.</returns>
		/// <param name="xmlBytes">Localization xml as byte representation.</param>
		public override bool LoadFromText(byte[] xmlBytes)
		{
			XmlDocument xmlDoc = new XmlDocument();
			try {
				using (MemoryStream stream = new MemoryStream(xmlBytes))
				using (XmlTextReader textReader = new XmlTextReader(stream)) {
					// DTDs are skipped so byte input is parsed without resolving them.
					textReader.DtdProcessing = DtdProcessing.Ignore;

					xmlDoc.Load(textReader);
				}

				return LoadFromXMLDocument(xmlDoc);
			} catch (Exception e) {
				ILoggerManager.LogWarning ("*** localization loading failed.");
				ILoggerManager.LogException (e);
				return false;
			}
		}

		/// <summary>
		/// Loads localization from parsed XmlDocument.
		/// </summary>
		/// <returns>Loading success.</returns>
		/// <param name="xmlDoc">XmlDocument containing localization.</param>
		public bool LoadFromXMLDocument(XmlDocument xmlDoc)
		{
			// Requires a "default" child node, yet the locale is read from the root's "default"
			// attribute below; both must exist.
			if (xmlDoc.DocumentElement.SelectSingleNode("default") == null)
			{
				ILoggerManager.LogError ("localization error : default language node not available.");
				return false;
			}

			try {
				// A missing attribute throws NullReferenceException here and is reported by the
				// catch as a failed load.
				currentLocale = xmlDoc.DocumentElement.Attributes["default"].InnerText;
				// Existing groups are dropped before parsing; on a later failure the manager stays
				// empty instead of keeping the old data.
				groups.Clear();
				// Each child of the matching language element becomes one group named after its
				// element name.
				XmlNodeList groupNodes = xmlDoc.DocumentElement.SelectNodes("language[@id=\"" + currentLocale + "\"]/*");
				if (groupNodes.Count == 0) {
					ILoggerManager.LogError("localization error : language id not available - " + currentLocale);
					return false;
				}
				foreach (XmlNode groupNode in groupNodes) {
					LocaGroup group = new LocaGroup(groupNode.Name);
					group.Load(groupNode);
					// Add throws on a repeated group name, which aborts the whole load.
					groups.Add (groupNode.Name, group);
				}
			} catch (Exception e) {
				ILoggerManager.LogWarning ("*** localization loading failed.");
				ILoggerManager.LogException (e);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Collects used characters in current localization.
		/// </summary>
		/// <returns>String containing used characters.</returns>
		public override string GetUsedCharacterSet()
		{
			// Characters are gathered in first-seen order without duplicates, e.g. "aba" and "bc"
			// give "abc".
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, LocaGroup> kp in groups) {
				kp.Value.CollectUniqueCharacters(sb);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns ids of all entries of the default group.
		/// </summary>
		public override IList<string> GetKeys() {
			return GetKeys ("general");
		}

		/// <summary>
		/// Returns ids of all entries of the requested group.
		/// </summary>
		public override IList<string> GetKeys(string group) {
			LocaGroup locaGroup;
			// Unknown groups give a new empty list, never null.
			return groups.TryGetValue (group, out locaGroup) ? locaGroup.GetIDs () : new List<string> ();
		}

		/// <summary>
		/// Returns string entry stored with id.
		/// </summary>
		/// <returns>Localization entry with requested id.</returns>
		/// <param name="groupName">Group name.</param>
		/// <param name="key">String id.</param>
		public string Get(string groupName, string key)
		{
			LocaGroup group;
			// Unlike the indexer, returns null for missing group or key.
			return groups.TryGetValue (groupName, out group) ? group[key] : null;
		}

		/// <summary>
		/// Modifies or creates an entry to be stored into the localization.
		/// </summary>
		/// <param name="groupName">Group name.</param>
		/// <param name="key">String id.</param>
		/// <param name="value">Entry to be stored.</param>
		public void Set(string groupName, string key, string value)
		{
			LocaGroup group;
			// Setting into an unknown group creates it.
			if (!groups.TryGetValue (groupName, out group)) {
				group = new LocaGroup (groupName);
				groups.Add (groupName, group);
			}
			group.Set (key, value);
		}
	}

	/// <summary>
	/// Internal class to store all loca entries of a group.
	/// </summary>
	internal class LocaGroup
	{
		private readonly string group;
		private Dictionary<string, string> entries = new Dictionary<string, string>();

		/// <summary>
		/// Initializes a new instance of the <see cref="GarvoMex.LocaGroup"/> class.
		/// </summary>
		/// <param name="group">Group name.</param>
		public LocaGroup(string group) {
			this.group = group;
		}

		/// <summary>
		/// Loads entries of a group.
		/// </summary>
		/// <param name="xmlNode">Xml node from the localization file.</param>
		public void Load(XmlNode xmlNode) {
			entries.Clear();
			foreach (XmlNode childNode in xmlNode) {
				// Add throws on a duplicate element name inside a group, failing the load.
				entries.Add(childNode.Name, childNode.InnerText);
			}
		}

		/// <summary>
		/// Saves entries to xml file localization format.
		/// </summary>
		/// <param name="xmlDoc">Xml document.</param>
		/// <param name="xmlNode">Xml node.</param>
		public void Save(XmlDocument xmlDoc, XmlNode xmlNode) {
			foreach (KeyValuePair<string, string> kp in entries) {
				XmlElement element = xmlDoc.CreateElement (kp.Key);
				element.InnerText = kp.Value;
				xmlNode.AppendChild (element);
			}
		}

		/// <summary>
		/// Indexer returning entries.
		/// </summary>
		/// <param name="key">Key.</param>
		public string this [ string key ]
		{
			get { 
				string result;
				return entries.TryGetValue(key, out result) ? result : null;
			}
		}

		/// <summary>
		/// Sets the specified key and value.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		public void Set(string key, string value) {
			// Null or empty value deletes the key, so an empty text can never be stored.
			if (value != null && value.Length > 0) {
				if (entries.ContainsKey(key)) {
					entries[key] = value;
				} else {
					entries.Add (key, value);
				}
			} else {
				entries.Remove (key);
			}
		}

		/// <summary>
		/// Returns keys of localization entries.
		/// </summary>
		public IList<string> GetIDs() {
			List<string> result = new List<string>();
			foreach (KeyValuePair<string, string> kp in entries) {
				result.Add (kp.Key);
			}
			return result;
		}

		public int NumEntries { 
			get {
				return entries.Keys.Count;
			}
		}

		/// <summary>
		/// Collects characters used in localization.
		/// </summary>
		public void CollectUniqueCharacters(StringBuilder sb)
		{
			foreach (KeyValuePair<string, string> kp in entries) {
				CollectUniqueCharacters (sb, kp.Value);
			}
		}

		/// <summary>
		/// Linear scan of the builder per character; cost grows with text length times distinct
		/// characters.
		/// </summary>
		private void CollectUniqueCharacters(StringBuilder sb, string text) {
			foreach (char ch in text) {
				bool unique = true;
				for (int i=0; i<sb.Length; i++) {
					if (sb [i] == ch) {
						unique = false;
						break;
					}
				}
				if (unique) {
					sb.Append(ch);
				}
			}
		}
	}
}
