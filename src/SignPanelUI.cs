/*
 * Sign-in panel. On enable it refreshes both balance rows through TaskUI's shared helpers. The
 * sign button marks the video with "sptj" = "qd" and shows a rewarded video. qdjl takes the ad's
 * callback info, finds the task keyed "sign" in taskCondition's list and completes it with that ad
 * data attached.
 */
using System;
using AnyThinkAds.Api;
using LitJson;
using UnityEngine;

public class SignPanelUI : MonoBehaviour
{
    private void OnEnable()
    {
        myMoneyInit();
        cashInit();
    }

    public void myMoneyInit()
    {
        TaskUI.showMoney(transform);
    }

    public void cashInit()
    {
        TaskUI.showCash(transform);
    }

    /// <summary>
    /// 签到：看视频后签到
    /// </summary>
    public void signBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        PlayerPrefs.SetString("sptj", "qd");
        TopOn.instance.vidSce.showVideo();
    }

    /// <summary>
    /// 签到视频回调：按服务器任务列表里的签到任务完成签到
    /// </summary>
    public void qdjl(ATCallbackInfo callbackInfo)
    {
        JsonData json = new JsonData();
        json["network_firm_id"] = callbackInfo.network_firm_id;
        json["network_placement_id"] = callbackInfo.network_placement_id;
        json["adsource_price"] = callbackInfo.adsource_price;
        json["publisher_revenue"] = callbackInfo.publisher_revenue;
        json["liudehua"] = callbackInfo.reward_custom_data;
        WxApi.taskCondition((t) =>
        {
            string taskId = "";
            // The last task keyed "sign" wins; if none is found, taskId stays empty and is still
            // sent.
            for (int i = 0; i < t["data"].Count; i++)
            {
                if (t["data"][i]["key"].ToString() == "sign")
                {
                    taskId = t["data"][i]["id"].ToString();
                }
            }
            WxApi.taskComplete(taskId, json, (s) =>
            {
                if (s["code"].ToString() == "0")
                {
                    // The reward amount is stored in toReward before rewardObj opens, and
                    // GameUI.InitCal runs on gameObj afterwards.
                    PlayerPrefs.SetInt("toReward", Convert.ToInt32(s["data"]["task_virtual_coin"].ToString()));
                    transform.parent.Find("rewardObj").gameObject.SetActive(true);
                    transform.parent.Find("gameObj").GetComponent<GameUI>().InitCal();
                }
                else
                {
                    NWLoading.instance.showTip(s["msg"].ToString());
                    // Invoke finds hideTip by name, so the tip closes one second later.
                    Invoke("hideTip", 1f);
                }
            });
        });
    }

    private void hideTip()
    {
        NWLoading.instance.HideTip();
    }

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        gameObject.SetActive(false);
    }
}
