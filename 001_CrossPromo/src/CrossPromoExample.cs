using UnityEngine;

/// <summary>
/// Sample setup showing how a game wires CrossPromo.Options and the focus callbacks.
/// </summary>
public class CrossPromoExample : MonoBehaviour
{	
	bool crosspromoFullscreen;

	public Font fontNormal;
	public Font fontBold;
	public Font fontCounter;

	// Use this for initialization
	void Start ()
	{
		// Init runs once in Start; all fonts and texts must be assigned here because the popup
		// copies them in its Init.
		CrossPromo.CrossPromo.Init(new CrossPromo.Options()
		                           {
			platform=CrossPromo.PlatformID.google,id="gp1337",language="de-de",
												
			parentalMode=false,
			
			textStartButton="More Games",
			textTitleBanner="More Games from Renvefen",
			textParentPopup    ="Dear parents,"+
				"Hold down the submit button "+
				"for at least 5 seconds to "+
				"confirm you're a grown-up",
			textParentButton="continue",

			fontStartButton=fontBold,
			fontStartButtonCounter=fontCounter,
			fontParentPopup=fontNormal,
			fontParentButton=fontNormal,
			fontParentCounter=fontCounter,
			fontTitleBanner=fontBold,

			setCanvasOrder=true,
			canvasOrderFull=2,
			canvasOrderStandard=0,
			refreshInterval=5*60,

			requestFocusCallback=OnRequestLock,
			releaseFocusCallback=OnReleaseLock,
			onButtonClickCallback=OnButtonTapped,
			urlFacebookBrowser="https://www.facebook.com/pages/Example-Game/100000000000000",
			urlFacebookApp="fb://profile/100000000000000",
			pathSaveFile=Application.persistentDataPath+"/crosspromo.sav"
		});
	}

	/// <summary>
	/// callback for request lock event
	/// </summary>
	/// <param name="_callback">Callback.</param>
	public void OnRequestLock(CrossPromo.StandardDelegate _callback)
	{
		//tell the app to lock itself and do not click through
		_callback();
		//example script tells the app to lock itself
		crosspromoFullscreen=true;
	}

	/// <summary>
	/// callback for release lock event
	/// </summary>
	public void OnReleaseLock()
	{
		//allow click throughs
		crosspromoFullscreen=false;
	}

	/// <summary>
	/// callback when button triggers banner visibiliy
	/// </summary>
	public void OnButtonTapped()
	{

	}


}
