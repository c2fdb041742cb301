/*
 * Shows ads from two sources: AdMob banners and interstitials through the admob plugin, and video
 * and rewarded video through Unity Ads. Start sets up the single shared Instance and AdMob and
 * requests a first interstitial. A rewarded video watched to the end saves a Unix-seconds
 * timestamp to PlayerPrefs and disables the "ButtonVideo" button. SetStatusVideoButton reads that
 * timestamp back to keep the button off for 24 hours.
 */
using admob;
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
    [HideInInspector]
    public bool isRewardedVideo;
    public static AdManager Instance { get; set; }

    public string bannerIdANDROID = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
    public string interstitialIdANDROID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    public string rewardIdANDROID = "YOUR_ANDROID_REWARDED_AD_UNIT_ID";
    public string bannerIdIOS = "YOUR_IOS_BANNER_AD_UNIT_ID";
    public string interstitialIdIOS = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
    public string rewardIdIOS = "YOUR_IOS_REWARDED_AD_UNIT_ID";
    void Start()
    {
        // A reloaded scene brings its own manager: the one kept from the last load is released.
        if (Instance != null && Instance != this)
            Destroy(Instance.gameObject);
        Instance = this;

        // Kept across loads of other scenes so the one instance and its isRewardedVideo flag
        // persist between levels.
        DontDestroyOnLoad(gameObject);
       
        isRewardedVideo = false;
        // initAdmob gets the Android banner and interstitial IDs, and an interstitial is requested
        // at once so ShowFullscreenBanner can have one loaded.
        Admob admob = Admob.Instance();

        admob.initAdmob(bannerIdANDROID, interstitialIdANDROID);
        admob.loadInterstitial();
    }
  
    public void LoadFullscreenBanner()
    {
        Admob.Instance().loadInterstitial();
    }

    public void LoadRewardVideo()
    {
    }

    public void ShowBanner()
    {
        Admob.Instance().showBannerRelative(AdSize.Banner, AdPosition.BOTTOM_CENTER, 0);
    }

    public void HideBanner()
    {
        Admob.Instance().removeBanner();
    }

    public void ShowFullscreenBanner()
    {
        // Nothing happens while no interstitial is loaded, and no new load is requested here.
        if (Admob.Instance().isInterstitialReady())
        {
            Admob.Instance().showInterstitial();
        }
    }

    public void ShowVideo()
    {
        if (Advertisement.IsReady("video"))
        {
            Advertisement.Show("video");
        }
    }

    public void ShowRewardVideo()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions {
                resultCallback = result => {
                    // Only a video watched to the end grants the reward; a skipped or failed one
                    // leaves the flag and the button unchanged.
                    if (result == ShowResult.Finished)
                    {
                        isRewardedVideo = true;
                        PlayerPrefs.SetInt("dateShowRewardVideo", GetCurrentDate());
                        GameObject.Find("ButtonVideo").GetComponent<UIButton>().isEnabled = false;
                    }
                }
            };
            Advertisement.Show("rewardedVideo", options);
        }
    }
    /// <summary>
    /// GetCurrentDate measures from this UTC epoch, giving whole seconds truncated to int.
    /// </summary>
    private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    public int GetCurrentDate()
    {
        return (int)((System.DateTime.UtcNow - UnixEpoch).TotalSeconds);
    }

    public void SetStatusVideoButton()
    {
        // 86400 seconds is 24 hours. If the stored time is T and now is T+3600, the gap is 3600,
        // so the button stays disabled. With no saved value the default 0 gives a huge gap, so the
        // button is enabled.
        if (GetCurrentDate() - PlayerPrefs.GetInt("dateShowRewardVideo", 0) < 86400)
            GameObject.Find("ButtonVideo").GetComponent<UIButton>().isEnabled = false;
        else
            GameObject.Find("ButtonVideo").GetComponent<UIButton>().isEnabled = true;
        
    }
}
