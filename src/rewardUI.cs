/*
 * Shows a coin reward popup. On each enable it may show an interstitial, plays a sound, prints the
 * amount saved under toReward and the current balance, refreshes the balance cards on this panel
 * and five sibling panels, then spawns a cashPop prefab. Its buttons open the wallet or withdrawal
 * panel, or close the popup.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class rewardUI : MonoBehaviour
{
    /// <summary>
    /// Coins per yuan. Awake replaces the default of 100 with the server value; 2500 coins at 100
    /// shows 25.00.
    /// </summary>
    float rate = 100;//兑换比例    


    private void Awake()
    {
        rate = Convert.ToSingle(Utility.getValueWithKey("front_exchange_rate"));
    }

    private void OnEnable()
    {
        // The chance value and a roll from 1 to 100 go to the interstitial call, which decides
        // whether to show the ad.
        int vi = Convert.ToInt32(Utility.getValueWithKey("front_popup_chaping_chance"));
        int rndCount = UnityEngine.Random.Range(1, 101);
        float intTime = Convert.ToSingle(Utility.getValueWithKey("front_popup_chaping_time")) / 1000;//毫秒转秒

        TopOn.instance.intSce.showInterstitialAd(vi, rndCount, intTime);

        SoundMgr._instance.PlaySound("GetMoney", false);

        // toReward is displayed as it was stored elsewhere; this method does not add it to
        // virtual_coin.
        int amount = PlayerPrefs.GetInt("toReward");
        transform.Find("kuang").Find("addmoneyNum").GetComponent<Text>().text = "+" + amount;
        transform.Find("kuang").Find("restmoneyNum").GetComponent<Text>().text = "当前余额：" + (PlayerPrefs.GetInt("virtual_coin", 0) / rate).ToString("0.00") + "元";

        myMoneyInit();
        cashInit();
        // Each sibling panel is found by name under the same parent and keeps its own balance
        // text, so all are refreshed here. A missing object makes these chained calls throw.
        transform.parent.Find("taskObj").GetComponent<TaskUI>().myMoneyInit();
        transform.parent.Find("taskObj").GetComponent<TaskUI>().cashInit();
        transform.parent.Find("gameObj").GetComponent<GameUI>().myMoneyInit();
        transform.parent.Find("gameObj").GetComponent<GameUI>().cashInit();
        transform.parent.Find("signObj").GetComponent<SignPanelUI>().myMoneyInit();
        transform.parent.Find("signObj").GetComponent<SignPanelUI>().cashInit();
        transform.parent.Find("turntableObj").GetComponent<TurntableUI>().myMoneyInit();
        transform.parent.Find("turntableObj").GetComponent<TurntableUI>().cashInit();
        transform.parent.Find("resultObj").GetComponent<ResultUI>().myMoneyInit();
        transform.parent.Find("resultObj").GetComponent<ResultUI>().cashInit();

        // A new cashPop instance is created on every enable and parented here at unit scale.
        GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/cashPop")) as GameObject;
        go.transform.SetParent(transform);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.SetActive(true);
    }

    /// <summary>
    /// 我的余额初始化
    /// </summary>
    public void myMoneyInit()
    {
        transform.Find("tx").GetChild(0).Find("moneyNum").GetComponent<Text>().text = PlayerPrefs.GetFloat("cash").ToString("0.00") + "元";
    }

    /// <summary>
    /// 提现初始化
    /// </summary>
    public void cashInit()
    {
        int temp = PlayerPrefs.GetInt("virtual_coin");
        int vi = Convert.ToInt32(Utility.getValueWithKey("front_exchange_rate"));
        // Converts coins to yuan with an integer rate read again here, separately from the rate
        // field.
        float myValue = temp * 1f / vi;

        float tixianValue = 0;

        transform.Find("tx").GetChild(1).Find("moneyNum").GetComponent<Text>().text = (PlayerPrefs.GetInt("virtual_coin") * 1f / vi).ToString("0.00") + "元";

        float txValue = 0;
        bool txStatus = false;

        // Counts as withdrawable when any entry has limit_num above 0 and an amount within the
        // balance. Otherwise the gap to the first larger amount in list order is shown.
        for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++)
        {
            int limitNum = Convert.ToInt32(WxApi.jstxWithdrawListData[i]["limit_num"].ToString());
            txValue = Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());
            if (limitNum > 0 && myValue >= txValue)
            {
                txStatus = true;
                break;
            }
        }

        if (txStatus == true)
        {
            transform.Find("tx").GetChild(1).Find("kuang").GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dk_ts4", typeof(Sprite)) as Sprite;
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").gameObject.SetActive(false);
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").gameObject.SetActive(false);
        }
        else
        {
            for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++)
            {
                if (Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString()) > myValue)
                {
                    tixianValue = Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());
                    break;
                }
            }

            transform.Find("tx").GetChild(1).Find("kuang").GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dk_ts3", typeof(Sprite)) as Sprite;
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").gameObject.SetActive(true);
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").gameObject.SetActive(true);

            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").GetComponent<Text>().text = "还差<b><color=#fc3d59>" + (tixianValue - myValue).ToString("0.00") + "</color></b>";
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").GetComponent<Text>().text = "即可提现";
        }
    }

    public void xetxBtnCB()  //查看更多提现记录
    {
        SoundMgr._instance.PlaySound("Button", false);
        transform.parent.Find("mywalletObj").gameObject.SetActive(true);
    }
    public void txBtnCB()   //提现
    {
        SoundMgr._instance.PlaySound("Button", false);
        transform.parent.Find("DEHBTXObj").gameObject.SetActive(true);
    }

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        gameObject.SetActive(false);
    }
    public void receiveBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        gameObject.SetActive(false);
    }
    private void Update()
    {

    }
}
