/*
 * Shows two balances and progress toward a withdrawal. OnEnable fills the two balance rows through
 * myMoneyInit and cashInit. It then fills the main kuang block from the cash float in PlayerPrefs,
 * measured against a fixed 300 target. cashInit converts the virtual_coin int into money using the
 * front_exchange_rate setting, then checks it against the WxApi.jstxWithdrawListData tiers to
 * choose the sprite and the remaining-amount text. The other buttons play a click and then show a
 * tip when cash is below 300, open sibling panels, or close this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;


public class dehbtxUI : MonoBehaviour
{
    private void OnEnable()
    {
        myMoneyInit();
        cashInit();
        float tomoney = PlayerPrefs.GetFloat("cash", 0);
        transform.Find("kuang").Find("moneyNum").GetComponent<Text>().text = tomoney.ToString("0.00");

        // Example: cash 120.5 gives rest 179.50 and fillAmount 120.5 / 300 ≈ 0.40. Image clamps
        // fillAmount to 0..1.
        float rest = 300f - tomoney;
        transform.Find("kuang").Find("progress").Find("restNum").Find("restText").GetComponent<Text>().text = "仅差" + rest.ToString("0.00") + "元可提现";
        transform.Find("kuang").Find("progress").Find("progressBack").GetComponent<Image>().fillAmount = tomoney / 300;
    }

    public void myMoneyInit()
    {
        transform.Find("tx").GetChild(0).Find("moneyNum").GetComponent<Text>().text = PlayerPrefs.GetFloat("cash").ToString("0.00") + "元";

    }

    public void cashInit()
    {
        int virtual_coin = PlayerPrefs.GetInt("virtual_coin");
        int exchangeRate = System.Convert.ToInt32(Utility.getValueWithKey("front_exchange_rate"));
        // Multiplying by 1.0f forces float division. For example, 2500 coins at rate 10000 give
        // 0.25.
        float tokuaishou = virtual_coin * 1.0f / exchangeRate;

        float jine = 0;

        transform.Find("tx").GetChild(1).Find("moneyNum").GetComponent<Text>().text = (PlayerPrefs.GetInt("virtual_coin") * 1.0f / exchangeRate).ToString("0.00") + "元";

        float limit_amount = 0;
        bool isCanWithdraw = false;
        // Finds the first tier that has uses left (limit_num above zero) and whose amount the
        // converted balance reaches. List order decides which tier matches.
        for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++)
        {

            int limit_num = System.Convert.ToInt32(WxApi.jstxWithdrawListData[i]["limit_num"].ToString());
            limit_amount = System.Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());

            if (limit_num > 0 && tokuaishou >= limit_amount)
            {
                isCanWithdraw = true;
                break;
            }
            else
            {
                continue;
            }
        }

        if (isCanWithdraw)
        {
            transform.Find("tx").GetChild(1).Find("kuang").GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dk_ts4", typeof(Sprite)) as Sprite;
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").gameObject.SetActive(false);
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").gameObject.SetActive(false);

        }
        else
        {
            // Otherwise the gap is measured to the first tier, in list order, whose amount exceeds
            // the balance. For example, balance 0.25 with tiers 0.3 and 1 gives 0.05.
            for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++)
            {
                if (System.Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString()) > tokuaishou)
                {
                    jine = System.Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());
                    break;
                }
            }
            transform.Find("tx").GetChild(1).Find("kuang").GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dk_ts3", typeof(Sprite)) as Sprite;
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").gameObject.SetActive(true);
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").gameObject.SetActive(true);
            // Rich-text tags make the shortfall bold and coloured. The Text component needs rich
            // text enabled for them to render.
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").GetComponent<Text>().text = "还差<b><color=#fc3d59>" + (jine - tokuaishou).ToString("0.00") + "</color></b>";
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").GetComponent<Text>().text = "即可提现";
        }





    }

    public void ljtxBtnCB()
    {

        SoundMgr._instance.PlaySound("Button", false);
        // Below the 300 target a tip shows, and hideTip clears it after one second.
        if (PlayerPrefs.GetFloat("cash") < 300)
        {
            NWLoading.instance.showTip("当前红包账户不足");
            Invoke("hideTip", 1f);
        }

    }

    private void hideTip()
    {
        NWLoading.instance.HideTip();
    }

    public void xetxBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        transform.parent.Find("mywalletObj").gameObject.SetActive(true);
    }

    public void txBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        transform.parent.Find("DEHBTXObj").gameObject.SetActive(true);
    }



    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);

        gameObject.SetActive(false);
    }
}
