/*
 * Popup that may show an interstitial ad each time it is enabled, starts a rewarded video when
 * opened, and claims the server reward when the video's reward callback arrives. Before starting
 * the video it records its own tag under the "sptj" preference. tghbjl forwards the ad revenue
 * fields to WxApi.vedioReward. On code "0" it stores the coin amount under "toReward" and shows
 * the sibling rewardObj.
 */
using AnyThinkAds.Api;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class TghbUI : MonoBehaviour
{
    private void OnEnable()
    {
        // The time value is divided by 1000, so a configured 1500 is passed on as 1.5.
        int chance = System.Convert.ToInt32(Utility.getValueWithKey("front_popup_chaping_chance"));
        // Range with int arguments excludes the upper bound, so randomNum is 1 to 100 inclusive.
        // How it is compared with chance is decided inside showInterstitialAd.
        int randomNum = Random.Range(1, 101);
        float front_popup_chaping_time = System.Convert.ToSingle(Utility.getValueWithKey("front_popup_chaping_time")) / 1000;
        TopOn.instance.intSce.showInterstitialAd(chance, randomNum, front_popup_chaping_time);
    }

    public void openBtnCB()
    {
        PlayerPrefs.SetString("sptj", "tghb");

        TopOn.instance.vidSce.showVideo();
    }

    /// <summary>
    /// Reward callback: copies the network, placement, price and revenue from callbackInfo into the
    /// request body, and the custom reward data travels under its own key.
    /// </summary>
    public void tghbjl(ATCallbackInfo callbackInfo)
    {
        int network_firm_id = callbackInfo.network_firm_id;
        string network_placement_id = callbackInfo.network_placement_id;
        double adsource_price = callbackInfo.adsource_price;
        double publisher_revenue = callbackInfo.publisher_revenue;
        string custom_data = callbackInfo.reward_custom_data;

        JsonData data = new JsonData
        {
            ["network_firm_id"] = network_firm_id,
            ["network_placement_id"] = network_placement_id,
            ["adsource_price"] = adsource_price,
            ["publisher_revenue"] = publisher_revenue,
            ["liudehua"] = custom_data,
        };
        WxApi.vedioReward(data, (s) =>
        {
            // Only code "0" counts as success; any other code shows the server's msg for one
            // second. The popup closes only after the response arrives, whichever way it went.
            if (s["code"].ToString() == "0")
            {
                PlayerPrefs.SetInt("toReward", System.Convert.ToInt32(s["data"]["reward_virtual_coin"].ToString()));
                transform.parent.Find("rewardObj").gameObject.SetActive(true);
            }
            else
            {
                NWLoading.instance.showTip(s["msg"].ToString());
                Invoke("hideTip", 1f);
            }
            gameObject.SetActive(false);
        });
    }

    public void closeBtnCB()
    {
        gameObject.SetActive(false);
    }

    private void hideTip()
    {
        NWLoading.instance.HideTip();
    }
}
