// Stand-in for the ad service (banner, interstitial and rewarded video): keeps what the game asked for, shows nothing, grants nothing.
using UnityEngine;

public class adController : MonoBehaviour {
    public bool bannerShown = false;
    public int interstitialsAsked = 0;
    public int videosAsked = 0;
    public bool lastVideoRewarded = false;

    public void showBanner() {
        bannerShown = true;
        Debug.Log("Ads: banner shown");
    }

    public void hideBanner() {
        bannerShown = false;
        Debug.Log("Ads: banner hidden");
    }

    public void showInterstitial(bool once) {
        interstitialsAsked++;
        Debug.Log("Ads: interstitial asked");
    }

    public void showVideo(bool rewarded, bool once) {
        videosAsked++;
        lastVideoRewarded = rewarded;
        Debug.Log("Ads: video asked, rewarded " + rewarded);
    }
}
