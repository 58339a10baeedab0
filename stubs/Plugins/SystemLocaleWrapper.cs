// Stands in for the device's native locale plugin behind SystemLocaleWrapper: the preferred
// language is this machine's (or what the host sets in PreferredLocale).
using UnityEngine;

public static class SystemLocaleWrapper
{
	// Set by the host or a test to play a device with that language; null: this machine's
	public static string PreferredLocale;

	// The two-letter language id, lowercase, e.g. "en" or "de"
	public static string GetPreferredLocale()
	{
		return string.IsNullOrEmpty(PreferredLocale) ? Host.MachineLanguage() : PreferredLocale;
	}
}
