using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the image slots of one banner; link is the target opened through the parental gate.
/// </summary>
public class CrossPromoBanner : MonoBehaviour
{
	public Image imgBg;
	public Image imgBanner;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}



	public string link;
}
