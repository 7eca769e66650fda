/*
 * Drives one banner placement through the AnyThink banner API. Start records the screen width and
 * requests a banner sized to it, and the public methods then show it at the bottom, hide it, show
 * it again or remove it. One static listener is registered on the first load and shared by every
 * instance. When a load succeeds, that listener hides the banner at once, so nothing appears until
 * showBannerAd or reshowBannerAd is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AnyThinkAds.Api;

public class BannerTopOn : MonoBehaviour
{
    private static string  mPlacementId_banner_all = "YOUR_BANNER_PLACEMENT_ID"; //聚合Banner广告位ID
    private int screenWidth;
    static string showingScenario = "YOUR_BANNER_SCENARIO_ID"; //聚合Banner广告位中Auto load场景ID

    //广告回调
    private static BannerCallback bannerCallback;

    // Start is called before the first frame update
    void Start()
    {
        // Cached before the first load because loadBannerAd sizes the banner from this value.
        screenWidth = Screen.width;
        //加载Banner广告
        loadBannerAd();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnDestroy()
    {

    }

    public void loadBannerAd()
    {
        // The listener is static, so it is created and handed to the SDK only on the first load;
        // later loads, even from another instance, reuse it.
        if (bannerCallback == null)
        {
            bannerCallback = new BannerCallback();
            ATBannerAd.Instance.setListener(bannerCallback);
        }
        Dictionary<string, object> localInfo = new Dictionary<string, object>();
        // Height is a third of the width by integer division: a 1080-pixel-wide screen gives a
        // 1080 by 360 banner, and the same width is passed again as the adaptive width.
        ATSize size = new ATSize(screenWidth, screenWidth/3, true);
        localInfo.Add(ATBannerAdLoadingExtra.kATBannerAdLoadingExtraBannerAdSizeStruct, size);
        localInfo.Add(ATBannerAdLoadingExtra.kATBannerAdLoadingExtraAdaptiveWidth, size.width);
        localInfo.Add(ATBannerAdLoadingExtra.kATBannerAdLoadingExtraAdaptiveOrientation, ATBannerAdLoadingExtra.kATBannerAdLoadingExtraAdaptiveOrientationPortrait);

        ATBannerAd.Instance.loadBannerAd(mPlacementId_banner_all,localInfo);
    }

    public void showBannerAd()
    {
        // Shows at the bottom position; reshowBannerAd calls the same SDK method without a
        // position.
        ATBannerAd.Instance.showBannerAd(mPlacementId_banner_all,ATBannerAdLoadingExtra.kATBannerAdShowingPisitionBottom);
    }

    public void removeBannerAd()
    {
        ATBannerAd.Instance.cleanBannerAd(mPlacementId_banner_all);
    }

    public void hideBannerAd()
    {
        ATBannerAd.Instance.hideBannerAd(mPlacementId_banner_all);
    }

    public void reshowBannerAd()
    {
        ATBannerAd.Instance.showBannerAd(mPlacementId_banner_all);
    }

    class BannerCallback : ATBannerAdListener
    {

        public void onAdAutoRefresh(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onAdAutoRefresh :" + placementId + "->");
        }

        public void onAdAutoRefreshFail(string placementId, string code, string message)
        {
            Debug.Log("Developer callback onAdAutoRefreshFail : " + placementId + "--code:" + code + "--msg:" + message);
        }

        public void onAdClick(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onAdClick :" + placementId + "->");
        }

        public void onAdClose(string placementId)
        {
            Debug.Log("Developer callback onAdClose :" + placementId);
        }

        public void onAdCloseButtonTapped(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onAdCloseButtonTapped :" + placementId + "->");
        }

        public void onAdImpress(string placementId, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer callback onAdImpress :" + placementId + "->");
        }

        public void onAdLoad(string placementId)
        {
            // Hides by the static placement id rather than the placementId argument, so a
            // successful load never puts a banner on screen by itself.
            ATBannerAd.Instance.hideBannerAd(mPlacementId_banner_all);
            Debug.Log("Developer callback onAdLoad :" + placementId);
        }

        public void onAdLoadFail(string placementId, string code, string message)
        {
            Debug.Log("************Developer callback onAdLoadFail : : " + placementId + "--code:" + code + "--msg:" + message);
        }
    }
}
