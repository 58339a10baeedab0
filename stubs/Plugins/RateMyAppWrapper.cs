// Stands in for the device's native rating dialog behind RateMyAppWrapper: it logs what it is
// asked, and the user's answer (Answer, the host's part) goes to the receiver object by
// SendMessage("OnRateMyAppButtonResult", answer), as the native plugin does.
using UnityEngine;

public static class RateMyAppWrapper
{
	// The answers the dialog's buttons send
	public const string RemindLater = "0";
	public const string RateNow = "1";
	public const string DontAsk = "2";

	static string url;

	// Name of the object waiting for the open dialog's answer; null when no dialog is open
	public static string OpenDialog { get; private set; }

	public static void SetITunesURL(string _url)
	{
		url = _url;
		Debug.Log("RateMyApp: store url " + _url);
	}

	public static void SetLocalizedStrings(string title, string message, string remind, string rateNow, string ignore)
	{
		Debug.Log("RateMyApp: texts \"" + title + "\", \"" + message + "\", [" + remind + "] [" + rateNow + "] [" + ignore + "]");
	}

	// Opens the dialog; its answer goes to the object named receiverObjectName
	public static void AskForReview(string receiverObjectName)
	{
		OpenDialog = receiverObjectName;
		Debug.Log("RateMyApp: dialog open for " + receiverObjectName);
	}

	// The device user presses a button: "0" remind later, "1" rate now (opens the store), "2" don't ask
	public static bool Answer(string button)
	{
		if (OpenDialog == null)
		{
			Debug.Log("RateMyApp: no dialog open");
			return false;
		}
		string receiver = OpenDialog;
		OpenDialog = null;
		Debug.Log("RateMyApp: answer " + button);
		if (button == RateNow && !string.IsNullOrEmpty(url))
			Application.OpenURL(url);
		GameObject go = GameObject.Find(receiver);
		if (go == null)
			return false;
		go.SendMessage("OnRateMyAppButtonResult", button);
		return true;
	}
}
