/*
 * Credits a level's cash reward when the panel is shown. OnEnable rolls for an interstitial ad and
 * adds the tohbReward float to the cash float in PlayerPrefs. It then shows the new total against
 * the 300 target and spawns an rpPop effect. Next it refreshes both this panel's and GameUI's
 * balance rows and marks the current level as claimed. The credit happens in OnEnable, so each
 * activation adds tohbReward once. myMoneyInit and cashInit convert coins with front_exchange_rate
 * and check them against the WxApi.jstxWithdrawListData tiers.
 */
using UnityEngine;
using UnityEngine.UI;


public class hbRewardUI : MonoBehaviour
{
    private void OnEnable()
    {
        SoundMgr._instance.PlaySound("GetMoney", false);
        int chance = System.Convert.ToInt32(Utility.getValueWithKey("front_popup_chaping_chance"));
        // Int Random.Range excludes the top, giving 1..100 to pass along with chance.
        int randomNum = Random.Range(1, 101);
        // The configured time is divided by 1000, so 30000 becomes 30.
        float show_limit_time = System.Convert.ToSingle(Utility.getValueWithKey("front_popup_chaping_time")) / 1000;
        TopOn.instance.intSce.showInterstitialAd(chance, randomNum, show_limit_time);
        float tohbReward = PlayerPrefs.GetFloat("tohbReward");
        transform.Find("kuang").Find("hb").Find("moneyNum").GetComponent<Text>().text = "+" + tohbReward.ToString("0.00");
        // Read, add, write on the stored total. For example, 120.00 plus 0.30 stores 120.30, and
        // the bar fills to 0.401.
        float tomoney = PlayerPrefs.GetFloat("cash", 0);
        tomoney += tohbReward;
        PlayerPrefs.SetFloat("cash", tomoney);
        float rest = 300f - PlayerPrefs.GetFloat("cash");
        transform.Find("kuang").Find("nowMoney").GetComponent<Text>().text = "当前金额：" + PlayerPrefs.GetFloat("cash", 0).ToString("0.00") + "元";
        transform.Find("kuang").Find("progress").Find("restNum").Find("restText").GetComponent<Text>().text = "仅差" + rest.ToString("0.00") + "元可提现";
        // Uses the local tomoney, which equals the value just written to PlayerPrefs.
        transform.Find("kuang").Find("progress").Find("progressBack").GetComponent<Image>().fillAmount = tomoney / 300f;
        GameObject rp = Instantiate((GameObject)Resources.Load("Prefabs/rpPop"));
        // SetParent keeps world scale by default, so local scale is reset to 1 afterwards.
        rp.transform.SetParent(transform);
        rp.transform.localScale = new Vector3(1, 1, 1);
        rp.SetActive(true);
        myMoneyInit();
        cashInit();
        // The game panel's balance rows are refreshed as well, so they match the new total.
        transform.parent.Find("gameObj").GetComponent<GameUI>().myMoneyInit();
        transform.parent.Find("gameObj").GetComponent<GameUI>().cashInit();
        int currentLevel = PlayerPrefs.GetInt("level", 1);
        // Flags the level under "get" plus its number, for example get7 for level 7. The level
        // defaults to 1.
        PlayerPrefs.SetInt("get" + currentLevel.ToString(), 1);
    }

    public void myMoneyInit()
    {
        transform.Find("tx").GetChild(0).Find("moneyNum").GetComponent<Text>().text = PlayerPrefs.GetFloat("cash").ToString("0.00") + "元";
    }

    public void cashInit()
    {
        int virtual_coin = PlayerPrefs.GetInt("virtual_coin");
        int exchangeRate = System.Convert.ToInt32(Utility.getValueWithKey("front_exchange_rate"));

        float tokuaishou = virtual_coin * 1.0f / exchangeRate;

        float jine = 0;

        transform.Find("tx").GetChild(1).Find("moneyNum").GetComponent<Text>().text = (PlayerPrefs.GetInt("virtual_coin") * 1.0f / exchangeRate).ToString("0.00") + "元";
        float limit_amount = 0;
        bool isCanWithdraw = false;
        // The first tier with uses left whose amount the balance reaches marks the balance as
        // withdrawable. Otherwise the text shows the gap to the first tier above the balance.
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
            // Example: balance 0.25 and next tier 0.3 show a shortfall of 0.05 in bold colour.
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").GetComponent<Text>().text = "还差<b><color=#fc3d59>" + (jine - tokuaishou).ToString("0.00") + "</color></b>";
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").GetComponent<Text>().text = "即可提现";
        }
    }

    public void ljtxBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        // Below 300 a one-second tip shows, and hideTip clears it.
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

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        gameObject.SetActive(false);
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
}
