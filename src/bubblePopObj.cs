/*
 * Bubble red-packet popup: opening it tags the "sptj" preference as "bubbleHB" and plays a
 * rewarded video, and bubbleHBjl handles the reward callback. The callback spends one vitality and
 * refreshes the game's bubbles. It then claims the reward through WxApi.vedioReward with the same
 * ad fields as the other reward popups. On success the coin amount goes to "toReward" and
 * rewardObj is shown.
 */
using System;
using UnityEngine;
using LitJson;
using AnyThinkAds.Api;

public class bubblePopObj : MonoBehaviour
{
    public void openBtnCB()
    {
        PlayerPrefs.SetString("sptj", "bubbleHB");

        TopOn.instance.vidSce.showVideo();
    }
    public void bubbleHBjl(ATCallbackInfo callbackInfo)
    {
        // One vitality is spent per claim. The time is stamped only when vitality drops to exactly
        // one below the maximum. For example, with a max of 5, going from 5 to 4 records the
        // current time, but going from 4 to 3 does not.
        PowerMgr.Main.mainVitality -= 1;
        if (PowerMgr.Main.mainVitality == PowerMgr.Main.mainVitalityMax - 1)
            PowerMgr.Main.getVitalityTime = DateTime.Now.ToString("");

        // Rebuilds the bubbles on the sibling game view before the server has answered.
        transform.parent.Find("gameObj").GetComponent<GameUI>().InitBubble();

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
            Debug.Log("气泡红包广告参数:"+s.ToJson());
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
        });

        // The popup is hidden right after the request is sent, not inside the callback, so it
        // closes without waiting for the response.
        gameObject.SetActive(false);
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
