/*
 * Builds the cross-promotion panel under a given canvas and handles its taps: a start button with
 * a counter of new banners, a banner list with a Facebook button, and a parental popup with a hold
 * button. All state lives in static fields, so Build must run before any other call, and a second
 * Build starts over on the same fields. The host adds empty slots with AddBanner and fills each
 * with ShowBanner once its picture is there. Opening and closing the list switch the canvas
 * between two sorting orders and call the focus callbacks from Options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CrossPromo
{	
	/// <summary>
	/// The panel's objects and taps: the start button with the count of new banners, the banner list
	/// and the parental popup.
	/// </summary>
	public static class CrossPromoUI
	{
		static Options options;
		static Canvas canvas;
		static GameObject startButton;
		static Text textCounter;
		static GameObject bannerList;
		static Transform bannerParent;
		static CrossPromoPopup popup;
		/// <summary>
		/// Slots in the order AddBanner received them; ClearBanners destroys their objects and
		/// empties the list.
		/// </summary>
		static List<uiBanner> banners=new List<uiBanner>();
		/// <summary>
		/// New banners shown since the list was last opened; Open and ClearBanners reset it to
		/// zero.
		/// </summary>
		static int countNew;
		/// <summary>
		/// This blocks taps only while the popup is also active; see IsLocked.
		/// </summary>
		static bool locked;

		//build the panel on the canvas
		public static void Build(Canvas _canvas, Options _options)
		{
			options=_options;
			canvas=_canvas;
			banners.Clear();
			countNew=0;
			locked=false;
			// The canvas uses canvasOrderStandard while the list is closed and canvasOrderFull
			// while it is open.
			if(options.setCanvasOrder)
				canvas.sortingOrder=options.canvasOrderStandard;
			Transform root=canvas.transform;

			//start button
			startButton=NewObject("StartButton",root);
			startButton.AddComponent<Image>();
			startButton.AddComponent<Button>().onClick.AddListener(OnStartButton);
			NewText("Text",startButton.transform,options.textStartButton,options.fontStartButton);
			textCounter=NewText("Counter",startButton.transform,"0",options.fontStartButtonCounter);
			// The counter stays hidden until SetCounter gets a count above zero.
			textCounter.gameObject.SetActive(false);

			//banner list
			bannerList=NewObject("BannerList",root);
			bannerList.AddComponent<Image>();
			NewText("Title",bannerList.transform,options.textTitleBanner,options.fontTitleBanner);
			bannerParent=NewObject("Banners",bannerList.transform).transform;
			GameObject facebook=NewObject("Facebook",bannerList.transform);
			facebook.AddComponent<Image>();
			facebook.AddComponent<Button>().onClick.AddListener(OnFacebookButton);

			//parent popup
			GameObject popupObj=NewObject("ParentPopup",root);
			popupObj.AddComponent<Image>();
			popup=popupObj.AddComponent<CrossPromoPopup>();
			popup.textParentPopup=NewText("Text",popupObj.transform,"",null);
			GameObject hold=NewObject("ParentButton",popupObj.transform);
			hold.AddComponent<Image>();
			EventTrigger trigger=hold.AddComponent<EventTrigger>();
			AddTrigger(trigger,EventTriggerType.PointerDown,popup.OnDown);
			AddTrigger(trigger,EventTriggerType.PointerUp,popup.OnUp);
			popup.textParentButton=NewText("Text",hold.transform,"",null);
			popup.textCounter=NewText("Counter",hold.transform,"",null);
			// The popup's text fields are all assigned before Init receives the options.
			popup.Init(options);

			// hidden until SetState(Active)
			popupObj.SetActive(false);
			bannerList.SetActive(false);
			startButton.SetActive(false);
		}

		/// <summary>
		/// While the parental button is held the other buttons do not react.
		/// </summary>
		public static void Lock(bool _lock)
		{
			locked=_lock;
		}

		public static void SetVisible(bool _visible)
		{
			// Hiding the button also closes an open list, which closes the popup and calls the
			// release-focus callback.
			startButton.SetActive(_visible);
			if(!_visible)
				Close();
		}

		//banner slots, in list order; hidden until their picture is there
		public static void ClearBanners()
		{
			foreach(uiBanner banner in banners)
				Object.Destroy(banner.obj);
			banners.Clear();
			SetCounter(0);
		}

		public static void AddBanner(uiBanner _banner)
		{
			_banner.obj=NewObject("Banner_"+_banner.name,bannerParent);
			_banner.banner=_banner.obj.AddComponent<CrossPromoBanner>();
			_banner.banner.link=_banner.link;
			_banner.banner.imgBg=NewObject("Background",_banner.obj.transform).AddComponent<Image>();
			_banner.banner.imgBanner=NewObject("Picture",_banner.obj.transform).AddComponent<Image>();
			CrossPromoBanner banner=_banner.banner;
			// The listener reads banner.link at tap time instead of capturing the string, so a
			// link that ShowBanner replaces later is the one that opens.
			_banner.obj.AddComponent<Button>().onClick.AddListener(() => OnBanner(banner.link));
			_banner.obj.SetActive(false);
			banners.Add(_banner);
		}

		public static void ShowBanner(uiBanner _banner, BannerData _data)
		{
			_banner.banner.imgBanner.sprite=_data.sprite;
			_banner.banner.link=_data.link;
			// the background highlights a banner not seen yet
			_banner.banner.imgBg.enabled=_data.isNew;
			_banner.loaded=true;
			_banner.obj.SetActive(true);

			// Each call with isNew adds one: three new banners shown before the list is opened
			// make the counter read 3.
			if(_data.isNew)
				SetCounter(countNew+1);
		}

		//start button: opens the list through the app's focus, or closes it
		static void OnStartButton()
		{
			if(IsLocked())
				return;

			// An open list closes. A closed one opens at once, or, when the host gives
			// requestFocusCallback, the host receives Open and calls it once it grants focus.
			if(bannerList.activeSelf)
				Close();
			else if(options.requestFocusCallback!=null)
				options.requestFocusCallback(Open);
			else
				Open();

			// This runs after either branch, even while Open is still waiting for the host, but
			// not when the tap was locked out.
			if(options.onButtonClickCallback!=null)
				options.onButtonClickCallback();
		}

		static void Open()
		{
			// An Open call that arrives after the list is already open, or after the start button
			// was hidden, does nothing.
			if(bannerList.activeSelf || !startButton.activeSelf)
				return;

			bannerList.SetActive(true);
			if(options.setCanvasOrder)
				canvas.sortingOrder=options.canvasOrderFull;

			CrossPromo.OnListShown();
			// Opening clears the counter, but the highlights stay on until Close.
			SetCounter(0);
		}

		static void Close()
		{
			if(!bannerList.activeSelf)
				return;

			// The popup closes first so it is not left showing over a hidden list.
			if(popup.IsActive())
				popup.Close();
			bannerList.SetActive(false);
			// seen now: no more highlights
			foreach(uiBanner banner in banners)
				banner.banner.imgBg.enabled=false;
			if(options.setCanvasOrder)
				canvas.sortingOrder=options.canvasOrderStandard;

			// This is reached only when the list was open, because of the guard above.
			if(options.releaseFocusCallback!=null)
				options.releaseFocusCallback();
		}

		static void OnBanner(string _link)
		{
			if(IsLocked())
				return;

			if(options.parentalMode)
				popup.Show(_link);
			else
				Application.OpenURL(_link);
		}

		static void OnFacebookButton()
		{
			if(IsLocked())
				return;

			// the popup takes an empty link for the Facebook page
			if(options.parentalMode)
				popup.Show("");
			else
				CrossPromo.OnFacebook();
		}

		// a lock ends with the popup too: it hides itself once the hold is done
		static bool IsLocked()
		{
			// Lock(true) on its own does not block taps: once the popup hides itself, taps go
			// through again even if Lock(false) never came.
			return locked && popup.IsActive();
		}

		static void SetCounter(int _count)
		{
			countNew=_count;
			textCounter.text=_count.ToString();
			// A count of zero hides the counter text instead of showing 0.
			textCounter.gameObject.SetActive(_count>0);
		}

		static GameObject NewObject(string _name, Transform _parent)
		{
			// The object is created with a RectTransform so UI layout applies, and SetParent with
			// false keeps its local values instead of its world position.
			GameObject obj=new GameObject(_name,typeof(RectTransform));
			obj.transform.SetParent(_parent,false);
			return obj;
		}

		static Text NewText(string _name, Transform _parent, string _text, Font _font)
		{
			Text text=NewObject(_name,_parent).AddComponent<Text>();
			text.text=_text;
			text.font=_font;
			return text;
		}

		static void AddTrigger(EventTrigger _trigger, EventTriggerType _type, UnityAction _action)
		{
			EventTrigger.Entry entry=new EventTrigger.Entry();
			entry.eventID=_type;
			// The event data is dropped so that a plain UnityAction such as popup.OnDown can serve
			// as the handler.
			entry.callback.AddListener(_data => _action());
			_trigger.triggers.Add(entry);
		}
	}
}
