/*
 * Bundles the settings handed to CrossPromo.Init: platform and id, language, save path, parental
 * and fade modes, canvas sort orders, texts and fonts for the start button, parent popup and
 * banner title, Facebook URLs, a refresh interval, and the focus and click callbacks.
 */
using UnityEngine;

namespace CrossPromo
{	
	public class Options
	{
		/// <summary>
		/// Starts at -1 unless assigned; the example assigns 5*60, which is 300.
		/// </summary>
		public float refreshInterval=-1;

		//global
		public string id;
		public PlatformID platform;
		public bool parentalMode;

		public string pathSaveFile;
		public string language;
		public bool fadeMode;

		

		// canvas
		public bool setCanvasOrder;
		public int canvasOrderFull;
		public int canvasOrderStandard;

		//start button
		public string textStartButton;
		public Font fontStartButton;
		public Font fontStartButtonCounter;

		// parent popup
		public string textParentPopup;
		public Font fontParentPopup;

		// parent button
		public string textParentButton;
		public Font fontParentButton;
		public Font fontParentCounter;

		//banner
		public string textTitleBanner;
		public Font fontTitleBanner;


		//facebook
		public string urlFacebookBrowser;
		public string urlFacebookApp;

		//delegates
		public RequestFocusDelegate requestFocusCallback;
		public ReleaseFocusDelegate releaseFocusCallback;
		public StandardDelegate onButtonClickCallback;

	}
}
