/*
 * Opens a level box after a rewarded video. openBtnCB tags the video under sptj with levelBox.
 * levelBoxjl reports the ad callback data through WxApi.resultReward. It then picks the current
 * level's amount from Utility.amountList, stores it as tohbReward and hands over to hbRewardObj,
 * whose OnEnable credits that amount.
 */
using UnityEngine;
using System;


public class levelBoxUI : MonoBehaviour
{
    public void openBtnCB()
    {

        SoundMgr._instance.PlaySound("Button", false);

        PlayerPrefs.SetString("sptj", "levelBox");
        TopOn.instance.vidSce.showVideo();
    }

    public void levelBoxjl(
    AnyThinkAds.Api.ATCallbackInfo callbackInfo)
    {

        int network_firm_id = callbackInfo.network_firm_id;
        string network_placement_id = callbackInfo.network_placement_id;
        double adsource_price = callbackInfo.adsource_price;
        double publisher_revenue = callbackInfo.publisher_revenue;

        LitJson.JsonData jd = new LitJson.JsonData();
        jd["network_firm_id"] = network_firm_id;
        jd["network_placement_id"] = network_placement_id;
        jd["adsource_price"] = adsource_price;
        jd["publisher_revenue"] = publisher_revenue;
        // The report result is only logged. The reward below is granted without waiting for it.
        WxApi.resultReward(0, jd, (s) =>
        {
            Debug.Log("红包奖励广告参数:" + s.ToJson());
        });
        int levelIndex = 0;
        int currentLevel = PlayerPrefs.GetInt("level", 1);
        // Finds the current level's index in levelList. If the level is absent, index 0 is used,
        // so the first amount is granted.
        for (int i = 0; i < Utility.levelList.Count; i++)
        {
            if (currentLevel == Utility.levelList[i])
            {
                levelIndex = i;
                break;
            }
        }
        float amount = Utility.amountList[levelIndex];
        // Stored before hbRewardObj is activated, because SetActive runs its OnEnable at once and
        // that reads tohbReward.
        PlayerPrefs.SetFloat("tohbReward", amount);
        transform.parent.Find("hbRewardObj").gameObject.SetActive(true);
        gameObject.SetActive(false);
    }

    private void hideTip()
    {
        NWLoading.instance.HideTip();
    }

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        gameObject.SetActive(false);
    }
}
