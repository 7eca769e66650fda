/*
 * Task panel, and the home of the balance rows it shares with the sign panel. Both rows live under
 * the panel's tx child: the first shows the stored cash, and the second shows the coins converted
 * by the server rate. The second row also shows whether a withdrawal tier is reached or how much
 * is missing. The task button shows a video marked "hbrw", and its callback hands the reward to
 * GameUI.
 */
using System;
using AnyThinkAds.Api;
using UnityEngine;
using UnityEngine.UI;

public class TaskUI : MonoBehaviour
{
    private void OnEnable()
    {
        myMoneyInit();
        cashInit();
    }

    /// <summary>
    /// 我的余额初始化
    /// </summary>
    public void myMoneyInit()
    {
        showMoney(transform);
    }

    /// <summary>
    /// 提现初始化
    /// </summary>
    public void cashInit()
    {
        showCash(transform);
    }

    /// <summary>
    /// 面板tx下的红包余额（任务、签到面板共用）
    /// </summary>
    public static void showMoney(Transform panel)
    {
        // Reads tx's first child and shows the cash float with two decimals, so 1.5 becomes
        // "1.50元".
        panel.Find("tx").GetChild(0).Find("moneyNum").GetComponent<Text>().text = PlayerPrefs.GetFloat("cash").ToString("0.00") + "元";
    }

    /// <summary>
    /// 面板tx下的金币余额和离最近提现档位的差额（任务、签到面板共用）
    /// </summary>
    public static void showCash(Transform panel)
    {
        int rate = Convert.ToInt32(Utility.getValueWithKey("front_exchange_rate"));
        // Coins convert at the server rate: 3000 coins at rate 10000 give 0.30元.
        float myValue = PlayerPrefs.GetInt("virtual_coin") * 1f / rate;
        Transform cash = panel.Find("tx").GetChild(1);
        cash.Find("moneyNum").GetComponent<Text>().text = myValue.ToString("0.00") + "元";

        bool txStatus = false;
        float tixianValue = 0;
        for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++)
        {
            int limitNum = Convert.ToInt32(WxApi.jstxWithdrawListData[i]["limit_num"].ToString());
            float txValue = Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());
            // A withdrawal is possible when any tier still has uses left and its amount is
            // reached.
            if (limitNum > 0 && myValue >= txValue)
            {
                txStatus = true;
                break;
            }
        }
        if (!txStatus)
        {
            // Otherwise the first tier in list order above the balance sets the gap, whatever its
            // limit_num: with tiers 0.3 (no uses left) and 1 and a balance of 0.30元, the text
            // reads 还差0.70.
            for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++)
            {
                if (Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString()) > myValue)
                {
                    tixianValue = Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());
                    break;
                }
            }
            cash.Find("kuang").Find("restNum").GetComponent<Text>().text = "还差<b><color=#fc3d59>" + (tixianValue - myValue).ToString("0.00") + "</color></b>";
            cash.Find("kuang").Find("totalNum").GetComponent<Text>().text = "即可提现";
        }
        // The frame sprite and both texts' visibility follow txStatus; when a tier is reached, the
        // gap texts are hidden but keep their old text.
        cash.Find("kuang").GetComponent<Image>().sprite = Resources.Load(txStatus ? "Textures/Start/zjm_dk_ts4" : "Textures/Start/zjm_dk_ts3", typeof(Sprite)) as Sprite;
        cash.Find("kuang").Find("restNum").gameObject.SetActive(!txStatus);
        cash.Find("kuang").Find("totalNum").gameObject.SetActive(!txStatus);
    }

    /// <summary>
    /// 红包任务：看视频领金币
    /// </summary>
    public void hbrwBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        PlayerPrefs.SetString("sptj", "hbrw");
        TopOn.instance.vidSce.showVideo();
    }

    /// <summary>
    /// 红包任务视频回调：与现金选项相同，领金币后弹出奖励
    /// </summary>
    public void hbrwjl(ATCallbackInfo callbackInfo)
    {
        // The reward is handled by GameUI.xjxxjl with the same ad info.
        transform.parent.Find("gameObj").GetComponent<GameUI>().xjxxjl(callbackInfo);
    }

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        gameObject.SetActive(false);
    }
}
