/*
 * Replaces the Text content with its localized string, using the text entered in the editor as the
 * lookup key.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour 
{
	private Text text;
	private string locaId;

	void Awake ()
	{
		text = GetComponent<Text>();
		// The key is read in Awake, before Start overwrites the same text.
		locaId = text.text;
	}

	void Start() 
	{   
		SetLocalizedText();
	}

	private void SetLocalizedText() 
	{
		string localizedString = LocaMgr.GetLocaText(locaId);
		text.text = localizedString;
	}

}
