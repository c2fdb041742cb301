// Stand-in for the admob plugin (Google AdMob for Unity): answers as a working ad service would,
// without a network, and prints what it was asked.
using UnityEngine;

namespace admob
{
    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize { width = 320, height = 50 };
        public int width, height;
    }

    public static class AdPosition
    {
        public const int BOTTOM_CENTER = 8;
    }

    public class Admob
    {
        static Admob instance;
        bool interstitialReady;

        public static Admob Instance() { return instance ?? (instance = new Admob()); }

        public void initAdmob(string bannerID, string fullID) { Debug.Log("Admob: started for banner " + bannerID + " and interstitial " + fullID); }

        public void loadInterstitial()
        {
            interstitialReady = true;
            Debug.Log("Admob: interstitial loaded");
        }

        public bool isInterstitialReady() { return interstitialReady; }

        public void showInterstitial()
        {
            interstitialReady = false;
            Debug.Log("Admob: interstitial shown");
        }

        public void showBannerRelative(AdSize size, int position, int marginY)
        {
            Debug.Log("Admob: banner " + size.width + "x" + size.height + " shown at position " + position);
        }

        public void removeBanner() { Debug.Log("Admob: banner removed"); }
    }
}
