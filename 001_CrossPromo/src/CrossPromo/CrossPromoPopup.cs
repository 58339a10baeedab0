using UnityEngine;
using UnityEngine.UI;

namespace CrossPromo
{	
	/// <summary>
	/// Parental gate: the link opens only after the button has been held for timerLength seconds
	/// without release.
	/// </summary>
	public class CrossPromoPopup : MonoBehaviour
	{
		public Text textParentPopup;
		public Text textParentButton;
		public Text textCounter;

		//click
		private string link;
		const float timerLength=5;
		float counter;
		bool down;
		System.DateTime timeStart;

		//update
		void Update ()
		{
			//button handling
			if(down)
				SetTime((float)(System.DateTime.Now-timeStart).TotalSeconds);

			// Checked every frame, so reaching five seconds fires once and the popup then hides
			// itself, stopping further Updates.
			if(counter>=timerLength)
			{
				// An empty link means the Facebook page rather than a store page.
				if(string.IsNullOrEmpty(link))
				{
					CrossPromo.OnFacebook();
				}
				else
				{				
					UnityEngine.Application.OpenURL(link);
				}

				// Hiding before the next frame keeps OpenURL from firing twice. The hidden button
				// never gets its release, so the lock ends here.
				gameObject.SetActive(false);
				down=false;
				CrossPromoUI.Lock(false);

			}
		}

		//init from options
		public void Init(Options _options)
		{
			textParentPopup.font=_options.fontParentPopup;
			textParentPopup.text=_options.textParentPopup;
			textParentButton.font=_options.fontParentButton;
			textParentButton.text=_options.textParentButton;
			textCounter.font=_options.fontParentCounter;
		}

		//show
		public void Show(string _link)
		{
			// Reset the counter before showing so the display starts at 5 instead of a stale
			// value.
			SetTime(0);
			gameObject.SetActive(true);
			link=_link;
			down=false;
		}

		//button event handling
		public void OnDown()
		{
			down=true;
			timeStart=System.DateTime.Now;

			//lock all
			CrossPromoUI.Lock(true);
		}

		/// <summary>
		/// Releasing early resets progress; the hold must be continuous.
		/// </summary>
		public void OnUp()
		{			
			down=false;
			SetTime(0);	

			//unlock all
			CrossPromoUI.Lock(false);	
		}

		public void SetTime(float _time)
		{
			// Clamped a little above timerLength so the >= check in Update is reached; e.g. 5.3 s
			// becomes 5.1.
			counter=Mathf.Clamp(_time,0,timerLength+0.1f);
			// Shows whole seconds left, rounded up: 0.2 s held shows 5, 4.0 s shows 1, 5.1 shows
			// 0.
			textCounter.text=Mathf.CeilToInt(timerLength-counter).ToString();
		}
			

		//external interface
		public void Close()
		{
			gameObject.SetActive(false);
		}

		public bool IsActive()
		{
			return gameObject.activeSelf;
		}
	}
}
