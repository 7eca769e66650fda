/*
 * Grants a task reward after a rewarded video. getBtnCB tags the video under sptj with getPoppt
 * and shows it. getPT takes the ad callback info and reports it through WxApi.activityTaskReward
 * for task "5". In the response callback it stores the returned task_voucher under getSP, then
 * swaps this popup for jigsawRewardObj, whose OnEnable reads getSP.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;


public class fragmentPopUI : MonoBehaviour
{
    public void getBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);

        PlayerPrefs.SetString("sptj", "getPoppt");
        TopOn.instance.vidSce.showVideo();
    }

    public void getPT(
    AnyThinkAds.Api.ATCallbackInfo callbackInfo)
    {

        int network_firm_id = callbackInfo.network_firm_id;
        string network_placement_id = callbackInfo.network_placement_id;
        double adsource_price = callbackInfo.adsource_price;
        double publisher_revenue = callbackInfo.publisher_revenue;
        string reward_custom_data = callbackInfo.reward_custom_data;
        // Bundles the network id, placement, price, revenue and reward custom data as the request
        // body.
        JsonData jd = new JsonData();
        jd["network_firm_id"] = network_firm_id;
        jd["network_placement_id"] = network_placement_id;
        jd["adsource_price"] = adsource_price;
        jd["publisher_revenue"] = publisher_revenue;
        jd["liudehua"] = reward_custom_data;
        WxApi.activityTaskReward("5", jd, delegate (JsonData data)
        {
            Debug.Log("voucher:" + PlayerPrefs.GetInt("voucher", 0).ToString());

            // Saved before jigsawRewardObj is activated because that panel reads getSP as soon as
            // it is enabled. A non-numeric task_voucher makes Convert.ToInt32 throw.
            PlayerPrefs.SetInt("getSP",System.Convert.ToInt32(data["data"]["task_voucher"].ToString()));

            transform.parent.Find("jigsawRewardObj").gameObject.SetActive(true);
            gameObject.SetActive(false);
        });
    }

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        gameObject.SetActive(false);
    }
}
