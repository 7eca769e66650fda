/*
 * Shows a newcomer cash reward of a fixed 88 alongside the player's two balances. Awake reads the
 * coin-to-yuan rate and fills both balance cards, and openBtnCB switches from the closed panel to
 * the amount panel. receiveBtnCB stores the reward, flags it as taken, spawns a popup, refreshes
 * this panel and the game top bar, then hides itself after 2.5 seconds. cashInit compares the coin
 * balance with the server's withdrawal list and shows either a ready frame or how much is still
 * missing.
 */
using DG.Tweening;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class newerUI : MonoBehaviour
{
    private float amount;
    private float rate;

    private void Awake()
    {
        rate = Convert.ToSingle(Utility.getValueWithKey("front_exchange_rate"));

        // Fixed reward amount, shown by openBtnCB and written as the cash balance on receive.
        amount = 88;
        myMoneyInit();
        cashInit();
    }

    public void openBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        transform.Find("kuang").gameObject.SetActive(false);
        transform.Find("kuang2").Find("amountText").GetComponent<Text>().text = amount.ToString("0.00") + "元";
        transform.Find("kuang2").gameObject.SetActive(true);
    }

    public void receiveBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        SoundMgr._instance.PlaySound("GetMoney", false);
        // Sets cash to the amount rather than adding to it, and deNew = 1 records that the reward
        // was taken.
        PlayerPrefs.SetFloat("cash", amount);
        PlayerPrefs.SetInt("deNew", 1);
        // Disabling the button blocks a second claim during the 2.5 seconds before hide runs.
        transform.Find("kuang2").Find("receiveBtn").GetComponent<Button>().interactable = false;

        GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/rpPop")) as GameObject;
        go.transform.SetParent(transform);
        go.transform.localScale = new Vector3(1, 1, 1);
        go.SetActive(true);

        myMoneyInit();
        cashInit();

        transform.parent.Find("gameObj").Find("top").Find("hb").Find("moneyText").GetComponent<Text>().text = PlayerPrefs.GetFloat("cash").ToString("0.00") + "元";
        transform.parent.Find("gameObj").Find("top").Find("cash").Find("moneyText").GetComponent<Text>().text = (PlayerPrefs.GetInt("virtual_coin") / rate).ToString("0.00") + "元";

        Invoke("hide", 2.5f);
    }

    /// <summary>
    /// 我的余额初始化
    /// </summary>
    public void myMoneyInit()
    {
        transform.Find("tx").GetChild(0).Find("moneyNum").GetComponent<Text>().text = PlayerPrefs.GetFloat("cash", 0).ToString("0.00") + "元";
    }

    /// <summary>
    /// 提现初始化
    /// </summary>
    public void cashInit()
    {
        int temp = PlayerPrefs.GetInt("virtual_coin");
        int vi = Convert.ToInt32(Utility.getValueWithKey("front_exchange_rate"));
        // Coins are converted to yuan, so 3000 coins at a rate of 100 is 30.00.
        float myValue = temp * 1f / vi;

        float tixianValue = 0;

        transform.Find("tx").GetChild(1).Find("moneyNum").GetComponent<Text>().text = (PlayerPrefs.GetInt("virtual_coin", 0) * 1f / vi).ToString("0.00") + "元";

        float txValue = 0;
        bool txStatus = false;

        // Counts as withdrawable when any entry still has limit_num above 0 and an amount no
        // greater than the balance; the loop stops at the first such entry.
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
            // Otherwise the target is the first entry in list order whose amount exceeds the
            // balance, so a balance of 30.00 against an entry of 50 shows 20.00 still needed.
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

    private void hide()
    {
        gameObject.SetActive(false);
    }
}
