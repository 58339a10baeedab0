/*
 * Drives a news panel with a badge counting new entries, a button that opens a list of banners,
 * and a social button hidden in parental mode. Update polls the news system's count to refresh the
 * badge, and after the show button is clicked it waits until the system reports ready before
 * swapping the buttons for the list and creating one banner per entry. Closing the list destroys
 * the banners, reports the entries as shown, and restores badge and buttons. newsSystem must be
 * assigned and a List child must exist before Awake runs.
 */
using System;
using System.Collections.Generic;
using News;
using UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XamlConnection;

public class NewsWindow : MonoBehaviour
{
    public NewsSystem newsSystem;
    public UIBanner prefabBanner;

    private RectTransform panel;
    private RectTransform btnShowNews;
    private RectTransform btnFacebook;
    private ParentalPopup parentalPopup;

    private RectTransform bannerList;
    private UIBanner[] currentBanner;

    private bool showNews;
    private int numNews;

    // facebook related
    public string urlFbApp = "fb://profile/000000000000000";
    public string urlFbBrowser = "http://www.facebook.com/examplegamesmobile";

    private void Awake()
    {
        panel = GetComponent<RectTransform>();
        btnShowNews = panel.FindUIComponent<RectTransform>("ShowNews");
        btnFacebook = panel.FindUIComponent<RectTransform>("Facebook");
        if (btnFacebook != null && newsSystem.ParentalMode)
        {
            btnFacebook.gameObject.SetActive(false);
        }
        bannerList = panel.FindUIComponent<RectTransform>("List");
        bannerList.gameObject.SetActive(false);

        currentBanner = new UIBanner[0];

        // This also stores the current count, so Update does not redo the badge on the first
        // frame.
        OnNewsUpdate();
    }

    /// <summary>
    /// Runs after Awake on first enable and again on every re-enable, reapplying the parental-mode
    /// visibility of the social button.
    /// </summary>
    private void OnEnable()
    {
        if (btnFacebook != null)
        {
            btnFacebook.gameObject.SetActive(!newsSystem.ParentalMode);
        }
    }

    private void Update()
    {
        if (numNews != newsSystem.NumNewNews)
        {
            // the news system has loaded or refreshed its list
            OnNewsUpdate();
        }

        // entries get their banners once the news system is ready
        if (showNews && !bannerList.gameObject.activeSelf && newsSystem.IsReady())
        {
            bool okay = true;
            if (newsSystem.ParentalMode && parentalPopup != null)
            {
                okay = false;
                okay = true;

                if (btnFacebook != null)
                {
                    btnFacebook.gameObject.SetActive(true);
                }

                showNews = false;
            }

            // Opening the list hides the show button; clearing showNews together with the
            // active-list check means a click made before the system was ready opens the list
            // once.
            if (okay)
            {
                btnShowNews.gameObject.SetActive(false);
                if (btnFacebook != null && !newsSystem.ParentalMode)
                {
                    btnFacebook.gameObject.SetActive(false);
                }
                bannerList.gameObject.SetActive(true);

                AssignNewsBanner();
                showNews = false;

                FlurryHandler.LogEvent("ShowNews");
            }
        }
    }

    private void OnNewsUpdate()
    {
        // The count is stored before the badge lookup, so a panel without a New child still stops
        // Update from calling again.
        numNews = newsSystem.NumNewNews;
        var btnNew = panel.FindUIComponent<RectTransform>("New");
        if (null == btnNew)
        {
            return;
        }

        var num = newsSystem.NumNewNews;
        // Zero new entries hides the badge instead of showing 0.
        if (0 == num)
        {
            btnNew.gameObject.SetActive(false);
            return;
        }

        btnNew.gameObject.SetActive(true);
        var text = btnNew.FindUIComponent<Text>("Text");
        if (null != text)
        {
            text.text = num.ToString();
        }
    }

    public void OpenFacebook()
    {
        var success = false;
        using (var unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (var activity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
                using (var fb = new AndroidJavaClass("com.brinoza.facebook.Facebook"))
                {
                    // The part after the last slash is taken as the page id; e.g. a path ending in
                    // /123 passes 123.
                    var id = urlFbApp.Substring(urlFbApp.LastIndexOf('/') + 1);
                    success = fb.CallStatic<bool>("open", activity, id);
                }
        // A false result from the Android call falls back to opening the browser address.
        if (!success)
        {
            Debug.Log("loading facebook link directly in browser on android");
            Application.OpenURL(urlFbBrowser);
        }

        FlurryHandler.LogEvent("FacebookButton");
    }


    public void OnShowNewsClicked()
    {
        showNews = true;
    }

    public void OnBannerListClosed()
    {
        bannerList.gameObject.SetActive(false);
        ClearNewsBanner();

        // the shown entries count as seen once their list closes
        newsSystem.OnNewsShown();

        // update notification!
        OnNewsUpdate();
        btnShowNews.gameObject.SetActive(true);
        if (btnFacebook != null)
        {
            btnFacebook.gameObject.SetActive(!newsSystem.ParentalMode);
        }
    }

    private void AssignNewsBanner()
    {
        var content = bannerList.FindUIComponent<RectTransform>("Content");
        if (null == content)
        {
            return;
        }

        var articles = newsSystem.Entries;
        var size = new Vector2(768, 256);
        // The array is rebuilt to match the entry count and is walked later by ClearNewsBanner to
        // destroy each banner.
        currentBanner = new UIBanner[articles.Count];
        for (int i = 0; i < articles.Count; ++i)
        {
            currentBanner[i] = Instantiate(prefabBanner);
            currentBanner[i].Initialize(size, articles[i], content);

            var entry = currentBanner[i].GetComponent<RectTransform>();
            // UIBanner.Initialize parents while keeping world position, which can rescale the
            // banner under a scaled canvas, so the local scale is set back to one.
            entry.localScale = Vector3.one;
        }
        // Marks the list so its layout places the new children on the next rebuild.
        LayoutRebuilder.MarkLayoutForRebuild(bannerList);
    }

    private void ClearNewsBanner()
    {
        for (int i = 0; i < currentBanner.Length; ++i)
        {
            Destroy(currentBanner[i].gameObject);
            currentBanner[i] = null;
        }
        // An empty array makes a repeated clear do nothing.
        currentBanner = new UIBanner[0];
    }
}
