/*
 * Loads one interstitial placement on Start and shows it after a delay, either every time or by a
 * chance the caller supplies. A static listener registered on the first load reloads the placement
 * whenever an ad closes, fails to play or fails to load. It reaches this component through
 * TopOn.instance.intSce, so TopOn must have run Awake with this component on its object for those
 * reloads to work.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AnyThinkAds.Api;

public class InterstitialTopOn : MonoBehaviour
{
    private static string  mPlacementId_interstitial_all = "YOUR_INTERSTITIAL_PLACEMENT_ID"; //聚合插屏广告位ID
    static string showingScenario = "YOUR_INTERSTITIAL_SCENARIO_ID"; //聚合插屏广告位中Auto load场景ID

    //广告回调
    private static InterstitalCallback callback;

    // Start is called before the first frame update
    void Start()
    {
        //加载插屏广告
        loadInterstitialAd();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void loadInterstitialAd()
    {
        // Static, so the SDK gets one listener for the whole app however many times this runs.
        if (callback == null)
        {
            callback = new InterstitalCallback();
            ATInterstitialAd.Instance.setListener(callback);
        }
        Dictionary<string, object> localInfo = new Dictionary<string, object>();
        localInfo.Add("UseRewardedVideoAsInterstitial","0");
        ATInterstitialAd.Instance.loadInterstitialAd(mPlacementId_interstitial_all,localInfo);
    }

    public void isReady()
    {
        bool ready = ATInterstitialAd.Instance.hasInterstitialAdReady(mPlacementId_interstitial_all);
        string status = ATInterstitialAd.Instance.checkAdStatus(mPlacementId_interstitial_all);
    }

    /// <summary>
    /// A rate of 100 always schedules the ad; any other rate schedules it only when random is at
    /// most rate, so rate 30 shows with random 25 and not with random 31. sec is the delay in
    /// seconds.
    /// </summary>
    public void showInterstitialAd(int rate,int random,float sec)
    {
        if (rate == 100)
        {
            Dictionary<string, string> jsonmap = new Dictionary<string, string>();
            jsonmap.Add("Scenario", showingScenario);

            //延迟sec秒弹出插屏广告
            GameObject delay = new GameObject();
            // The new GameObject exists only to carry a DOTween move lasting sec seconds, so the
            // tween acts as a timer; its OnComplete shows the ad and then destroys the object.
            delay.transform.DOMoveZ(0.1f, sec).OnComplete(delegate {
                ATInterstitialAd.Instance.showInterstitialAd(mPlacementId_interstitial_all, jsonmap);
                Destroy(delay);
            });
        }
        else
        {
            if (random <= rate)
            {
                Dictionary<string, string> jsonmap = new Dictionary<string, string>();
                jsonmap.Add("Scenario", showingScenario);

                //延迟sec秒弹出插屏广告
                GameObject delay = new GameObject();
                delay.transform.DOMoveZ(0.1f, sec).OnComplete(delegate {
                    ATInterstitialAd.Instance.showInterstitialAd(mPlacementId_interstitial_all, jsonmap);
                    Destroy(delay);
                });
            }
        }
    }

    private void OnDestroy()
    {

    }

    //广告回调
    class InterstitalCallback : ATInterstitialAdListener
    {
        public void onInterstitialAdClick(string placementId, ATCallbackInfo callbackInfo)
        {

        }

        public void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo)
        {
            // Closing an ad starts loading the next one at once through the TopOn singleton.
            TopOn.instance.intSce.loadInterstitialAd();
        }

        public void onInterstitialAdEndPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
        {

        }

        public void onInterstitialAdFailedToPlayVideo(string placementId, string code, string message)
        {
            TopOn.instance.intSce.loadInterstitialAd();
        }

        public void onInterstitialAdLoad(string placementId)
        {

        }

        public void onInterstitialAdLoadFail(string placementId, string code, string message)
        {
            // A failed load starts another load immediately, with no delay between attempts.
            TopOn.instance.intSce.loadInterstitialAd();
        }

        public void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo)
        {

        }

        public void onInterstitialAdStartPlayingVideo(string placementId, ATCallbackInfo callbackInfo)
        {

        }

        public void onInterstitialAdFailedToShow(string placementId)
        {
        }


    }
}
