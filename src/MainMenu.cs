/*
 * Opens the device browser on a VK, Twitter or Facebook share page, building each query from the
 * same public text fields set in the inspector. Each Share method stands alone, as for a button,
 * and keeps no state.
 */
using UnityEngine;
using Facebook.Unity;

public class MainMenu : MonoBehaviour
{
    public string title;
    public string description;
    public string imageUrl;
    public string url;
    public string facebookAppId;

    public void ShareVK()
    {
        Application.OpenURL("http://vk.com/share.php?title="+WWW.EscapeURL(title)+
            "&description="+WWW.EscapeURL(description)+
            "&image="+WWW.EscapeURL(imageUrl)+
            "&url="+WWW.EscapeURL(url));
    }

    public void ShareTwitter()
    {
        // Only description and url go to Twitter; title and imageUrl are not sent.
        Application.OpenURL("https://twitter.com/intent/tweet?text=" +
            WWW.EscapeURL(description) + "&url="+
            WWW.EscapeURL(url));
    }

    public void ShareFacebook()
    {
        // The app id goes in unescaped, unlike the other fields, and the redirect target is fixed.
        Application.OpenURL("http://www.facebook.com/dialog/feed?app_id="+
            facebookAppId+
            "&link="+WWW.EscapeURL(url)+
                    "&picture="+WWW.EscapeURL(imageUrl)+
                    "&caption="+WWW.EscapeURL(title)+
                    "&description="+WWW.EscapeURL(description)+
                    "&redirect_uri=http://www.facebook.com");
    }
}
