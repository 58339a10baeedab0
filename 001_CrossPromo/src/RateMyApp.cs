using UnityEngine;

/*
 * 
 * For return codes see "iOS > [RateMyAppWrapper.mm] > RateMyAppButtonResultCallback()"
 * or "Android > RateMyApp.java" or "UWP > RateMyAppWrapper.cs AlertPopupMessage.OnButtonClick()".
 * 
 */
public class RateMyApp : MonoBehaviour
{
	public int showRatePopupAfterNStarts = 10; //Number of application starts before the popup is shown

    // Apple app id
    public string appIdIos = "YOUR_IOS_APP_ID";
    public string appIdAmazon = "YOUR_AMAZON_APP_ID";
    public string appIdGoogle = "YOUR_GOOGLE_APP_ID";

    /// <summary>
    /// Start count in PlayerPrefs; Result overwrites it after a button press.
    /// </summary>
    private static string key = "RateMyAppStarts";

	private static string urlIosOld = "itms-apps://ax.itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?type=Purple+Software&id="; //Up to iOS6
	private static string urlIos7 = "itms-apps://itunes.apple.com/app/id"; //iOS7 and above
	private static string urlAmazon = "http://www.amazon.de/gp/aw/cr/";
	private static string urlGoogle = "https://play.google.com/store/apps/details?id=";
	private static string urlIos = string.Empty; //This is a reference that decides whether to call urlIosOld or urlIos7 (depending on iOS version)

    
    /// <summary>
    /// Counts every start. The popup shows only when the count equals the threshold exactly, so
    /// once it is passed the popup stays hidden until Result resets the count.
    /// </summary>
    void Start ()	
	{        
            //Get the rate my app starts value (used to check if the number of game starts meets the popup threshold)
            int rateMyAppStarts = PlayerPrefs.GetInt(key);

            //Increment and save the rate my app starts value
            rateMyAppStarts++;
            PlayerPrefs.SetInt(key, rateMyAppStarts);

            Debug.Log("rate my app: starts=" + rateMyAppStarts);
            FlurryHandler.LogEvent("ratemyapp", "starts", rateMyAppStarts.ToString());

            //Show popup when the app start count threshold is met
            if (rateMyAppStarts == showRatePopupAfterNStarts)
            {
                Debug.Log("rate my app: show rating popup now!!!");
                ShowReviewPopup(gameObject.name);
            }

            urlIos = urlIosOld;

          
            //Check for empty strings for Urls
            if (string.IsNullOrEmpty(urlIosOld)
            || string.IsNullOrEmpty(urlIos7)  
            || string.IsNullOrEmpty(urlAmazon)
            || string.IsNullOrEmpty(urlGoogle)
            || string.IsNullOrEmpty(urlIos))
            {
                Debug.LogError("rate my app urls are empty (this should never happen, not even in the editor)!");   
            }
	
	}

    /// <summary>
    /// Show a popup asking if the user wants to review the app (done on some value eg. 10 level completes or calendar time eg. 1 week after install/app first opened)
    /// </summary>
    public void ShowReviewPopup (string _receiverObjectName)
	{

		string url = "error";

		// The URL is always the Google Play one.
		url = urlGoogle + appIdGoogle;

        Debug.Log("rate my app urL: " + url);
		RateMyAppWrapper.SetITunesURL(url);
		RateMyAppWrapper.AskForReview(_receiverObjectName);
	}



    //Message relayed from SendMessage method call in RateMyAppWrapper.cs (which is on button press of popup buttons e.g. rate now)
	public void OnRateMyAppButtonResult (string _message)
	{
		Debug.Log("rate my app button result: " + _message);
		// The message must be an integer string, or parsing throws.
		switch (int.Parse(_message))
		{
		case 0:
			Debug.Log("rate my app: button result = 0 (remind me later)");
			// Resetting to 0 asks again after another full run of starts.
			Result(0, "remind me later", "RateMyAppLater");
			break;
		case 1:
			Debug.Log("rate my app: button result = 1 (rate it now)");
			// 999 moves the count past the default threshold of 10, so the popup does not return.
			Result(999, "rate it now", "RateMyAppYes");
			break;
		case 2:
			Debug.Log("rate my app: button result = 2 (do not ask again)");
			Result(999, "do not ask again", "RateMyAppNo");
			break;
		case -1:
		default:
			Debug.Log("rate my app: button result = -1 (unknown)");
			Result(0, "unknown", null);
			break;
		}
	}






    //Used in OnRateMyAppButtonResult
    private void Result(int _starts, string _event, string _adjustIoEvent)
	{
		FlurryHandler.LogEvent("ratemyapp", "buttonstate", _event);
        PlayerPrefs.SetInt(key, _starts);
	}
}
