/*
 * Runs the hint shop window. While the shop is open it hides the mechanism window, and it restores
 * it on close. It shows the hint count and grants hints from rewarded video and Facebook shares.
 * Paid packs are forwarded to the Purchaser on the "GameController" object. Every grant adds to
 * the "CountPrompt" preference, except when it holds -1, the unlimited value, which is left as it
 * is.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class Shop : MonoBehaviour {
    public GameObject wndLevel;
    public GameObject wndMechanism;
    public GameObject tutorial_share;

    void OnEnable()
    {
        // The share tutorial appears only when "tutorial" is 0 and no hints are left.
        if(PlayerPrefs.GetInt("tutorial", 0) == 0 && PlayerPrefs.GetInt("CountPrompt", 0) == 0)
        {
            tutorial_share.SetActive(true);
        }


        if (wndLevel.activeSelf)
            wndMechanism.SetActive(false);

        SetStatusShareButton();
        AdManager.Instance.SetStatusVideoButton();
        int countPrompt = PlayerPrefs.GetInt("CountPrompt", 0);
        // Unlimited hints, stored as -1, show as an empty label rather than "-1".
        GameObject.Find("CountPromptShop").GetComponent<UILabel>().text = countPrompt == -1 ? string.Empty : countPrompt.ToString();
    }
    
    void OnDisable()
    {
        if (wndLevel.activeSelf)
        {
            wndMechanism.SetActive(true);
            // The level window is shown again only if it was open, and its hint display is
            // refreshed.
            wndLevel.GetComponent<Level>().ShowPrompt();            
        }
    }

    void Update()
    {
        // The flag is cleared before the reward is granted, so each completed video adds exactly
        // one hint, however many frames pass.
        if(AdManager.Instance.isRewardedVideo)
        {
            AdManager.Instance.isRewardedVideo = false;
            int countPrompt = PlayerPrefs.GetInt("CountPrompt", 0);
            if (countPrompt != -1)
            {
                countPrompt += 1;
                PlayerPrefs.SetInt("CountPrompt", countPrompt);
                GameObject.Find("CountPromptShop").GetComponent<UILabel>().text = countPrompt.ToString();
            }
        }
    }

    public void Prompt10()
    {
        GameObject.Find("GameController").GetComponent<CompleteProject.Purchaser>().BuyPrompt10();
    }

    public void Prompt35()
    {
        GameObject.Find("GameController").GetComponent<CompleteProject.Purchaser>().BuyPrompt35();
    }

    public void Prompt55()
    {
        GameObject.Find("GameController").GetComponent<CompleteProject.Purchaser>().BuyPrompt55();
    }

    public void PromptUnlim()
    {
        GameObject.Find("GameController").GetComponent<CompleteProject.Purchaser>().BuyPromptUnlim();
    }

    public void PromptShare()
    {
        var perms = new List<string>(){"publish_actions"};
        // Asks Facebook for publish permission. The share itself happens in AuthCallback, and only
        // if the login succeeded.
        FB.LogInWithPublishPermissions(perms, AuthCallback);
    }

    public void SetStatusShareButton()
    {        
        // Sharing stays disabled while less than 86400 has passed, as measured by AdManager's date
        // value, since the stored "dateShare". With no share saved, that date defaults to 0.
        if (AdManager.Instance.GetCurrentDate() - PlayerPrefs.GetInt("dateShare",0) < 86400)
        {
            GameObject.Find("ButtonShare").GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            GameObject.Find("ButtonShare").GetComponent<UIButton>().isEnabled = true;
        }
    }

    private void  AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            GameController gameCont = GameObject.Find("GameController").GetComponent<GameController>();
            FB.FeedShare(
                string.Empty,
                new System.Uri(gameCont.url),
                gameCont.title,
                string.Empty,
                gameCont.description,
                new System.Uri(gameCont.imageUrl),
                string.Empty,
                ShareCallback
            );
        }
    }

    private void  ShareCallback (IShareResult result) {
        // A cancelled share or any error message gives no reward and leaves the share date
        // unchanged.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: "+result.Error);
        }else
        {
            int countPrompt = PlayerPrefs.GetInt("CountPrompt", 0);
            if (countPrompt != -1)
            {
                // A successful share adds two hints and records the current date. This starts the
                // wait that SetStatusShareButton checks.
                countPrompt += 2;
                PlayerPrefs.SetInt("CountPrompt", countPrompt);
                GameObject.Find("CountPromptShop").GetComponent<UILabel>().text = countPrompt.ToString();
            }
            PlayerPrefs.SetInt("dateShare", AdManager.Instance.GetCurrentDate());
            GameObject.Find("ButtonShare").GetComponent<UIButton>().isEnabled = false;
        }
    }

    public void AdDelete()
    {
        GameObject.Find("GameController").GetComponent<CompleteProject.Purchaser>().BuyAdDelete();
    }
}
