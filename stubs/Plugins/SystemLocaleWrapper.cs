// Stands in for the device's native locale plugin behind SystemLocaleWrapper: the preferred
// language is this machine's (or what the host sets in PreferredLocale).
using System;
using System.Globalization;

public static class SystemLocaleWrapper
{
	// Set by the host or a test to play a device with that language; null: this machine's
	public static string PreferredLocale;

	// The two-letter language id, lowercase, e.g. "en" or "de"
	public static string GetPreferredLocale()
	{
		if (!string.IsNullOrEmpty(PreferredLocale))
			return PreferredLocale;

		string id = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
		if (string.IsNullOrEmpty(id) || id == "iv")
		{
			// Invariant culture: the environment's locale, e.g. "de_DE.UTF-8"
			string lang = Environment.GetEnvironmentVariable("LC_ALL");
			if (string.IsNullOrEmpty(lang))
				lang = Environment.GetEnvironmentVariable("LANG");
			id = string.IsNullOrEmpty(lang) ? string.Empty : lang.Split('_', '.', '-', '@')[0];
		}
		id = id.ToLowerInvariant();
		return (id.Length == 2) ? id : "en";
	}
}
