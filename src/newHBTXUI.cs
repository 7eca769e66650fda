/*
 * Builds a scrolling list of withdrawal rewards that unlock by cleared levels, plus a separate
 * full-balance withdrawal gated at 150. Awake loads the rows from WxApi.jstxWithdrawListData into
 * index-aligned lists sorted by stage count and restores saved row states. It then calls
 * InitContent, which fills the row prefabs and hands off to Sort for ordering, labels and click
 * handlers. A row click or the full button saves its source under "sptj" and goes through
 * TryWithdraw, which checks binding and a random chance before calling one of the two withdraw
 * methods. A successful row withdrawal marks that row -1, saves the states and re-sorts this list
 * and the wallet panel's.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class newHBTXUI : MonoBehaviour
{
    private Button closeBtn;
    private Text moneyText;
    private Transform content;

    private Transform bottomProgressText;
    private Transform bottomProgress;

    private Button fullgetBtn;

    /// <summary>
    /// Stage counts (stage_num) needed to unlock each row, kept index-aligned with amountList and
    /// txIdList, including through the sort in Awake.
    /// </summary>
    private List<int> lList = new List<int>();
    private List<float> amountList = new List<float>();
    /// <summary>
    /// Row state by original list index: 0 means not enough levels cleared, 1 means claimable and
    /// -1 means withdrawn. The array is saved to PlayerPrefs as txStateArr after a successful
    /// withdrawal.
    /// </summary>
    public List<int> txStateList = new List<int>();
    private List<int> txIdList = new List<int>();

    /// <summary>
    /// Original index of the last clicked row. mfnewhbtxitemjl reads it later because the request
    /// is made only after TryWithdraw's checks, not directly by the click.
    /// </summary>
    int itemIndex;

    private void Awake()
    {
        fullgetBtn = transform.Find("kuang").Find("bottom").Find("fullgetBtn").GetComponent<Button>();
        fullgetBtn.onClick.AddListener(fullGetBtnCB);

        bottomProgress = transform.Find("kuang").Find("bottom").Find("loadingPre").Find("loadingBack");
        bottomProgressText = transform.Find("kuang").Find("bottom").Find("loadingPre").Find("progressNum");

        moneyText = transform.Find("kuang").Find("top").Find("moneyText").GetComponent<Text>();
        content = transform.Find("kuang").Find("ScrollView").Find("Viewport").Find("Content");
        closeBtn = transform.Find("kuang").Find("closeBtn").GetComponent<Button>();
        closeBtn.onClick.AddListener(closeBtnCB);

        lList.Clear();
        amountList.Clear();
        txIdList.Clear();
        txStateList.Clear();

        // Restores saved row states. The saved array can be shorter than the current reward list,
        // so the next loop pads the missing entries with 0.
        if (PlayerPrefs.HasKey("txStateArr"))
        {
            for (int j = 0; j < PlayerPrefsX.GetIntArray("txStateArr").Length; j++)
            {
                txStateList.Add(PlayerPrefsX.GetIntArray("txStateArr")[j]);
            }
        }
        for (int j = txStateList.Count; j < WxApi.jstxWithdrawListData.Count; j++)
        {
            txStateList.Add(0);
        }

        for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++)
        {
            lList.Add(Convert.ToInt32(WxApi.jstxWithdrawListData[i]["stage_num"].ToString()));
            amountList.Add(Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString()));
            txIdList.Add(Convert.ToInt32(WxApi.jstxWithdrawListData[i]["id"].ToString()));
        }

        //冒泡排序
        for (int j = 0; j < lList.Count - 1; j++)
        {
            // Each swap moves the amount and id along with the stage count, so all three lists
            // stay aligned; stages 10, 3, 5 end up as 3, 5, 10.
            for (int i = 0; i < lList.Count - 1 - j; i++)
            {
                if (lList[i] > lList[i + 1])
                {
                    int temp = lList[i + 1];
                    lList[i + 1] = lList[i];
                    lList[i] = temp;

                    float temp1 = amountList[i + 1];
                    amountList[i + 1] = amountList[i];
                    amountList[i] = temp1;

                    int temp2 = txIdList[i + 1];
                    txIdList[i + 1] = txIdList[i];
                    txIdList[i] = temp2;
                }
            }
        }

        // InitContent indexes the sorted lists and the padded state list, so it has to run after
        // both are ready.
        InitContent();

        // When isFirst is 0 or unset, this turns on the first child of the get button on the first
        // row whose txId text is 29 and whose progress text divides to exactly 1.
        if (PlayerPrefs.GetInt("isFirst")==0)
        {
            for (int i = 0; i < content.childCount; i++)
            {
                if (content.GetChild(i).Find("txId").GetComponent<Text>().text == "29" && split(content.GetChild(i).Find("loadingPre").Find("progressNum").GetComponent<Text>().text) == 1)
                {
                    content.GetChild(i).Find("getBtn").GetChild(0).gameObject.SetActive(true);
                    break;
                }
            }
        }
    }

    private void OnEnable()
    {
        if (TopOn.instance.vidSce.isReady() == false) //如果广告视频没准备好
        {
            TopOn.instance.vidSce.loadVideo();       //重新请求广告
        }
        // The chance value and a roll from 1 to 100 go to the interstitial call, with the delay
        // converted from milliseconds to seconds (2000 becomes 2).
        int vi = Convert.ToInt32(Utility.getValueWithKey("front_popup_chaping_chance"));
        int rndCount = UnityEngine.Random.Range(1, 101);
        float intTime = Convert.ToSingle(Utility.getValueWithKey("front_popup_chaping_time")) / 1000;
        TopOn.instance.intSce.showInterstitialAd(vi, rndCount, intTime);

        // virtual_coin is kept in hundredths. For 7500 coins the text shows ￥75.00, the bar fills
        // 75/150 = 0.5 and the label reads 7500/150 = 50.00%.
        moneyText.text = "￥" + (PlayerPrefs.GetInt("virtual_coin") / 100f).ToString("0.00");
        bottomProgress.GetComponent<Image>().fillAmount = (PlayerPrefs.GetInt("virtual_coin") / 100f) / 150f;
        bottomProgressText.GetComponent<Text>().text = (PlayerPrefs.GetInt("virtual_coin") / 150f).ToString("0.00") + "%";
    }

    /// <summary>
    /// 一键提现150
    /// </summary>
    private void fullGetBtnCB()
    {
        // Uses the same ratio as the bottom bar, so at least 15000 coins are needed to reach 1.
        if ((PlayerPrefs.GetInt("virtual_coin") / 100f) / 150f >= 1)
        {
            // Records which flow started the request, so TryWithdraw routes it to mffullhbtxjl.
            PlayerPrefs.SetString("sptj", "fullhbtx");
            TryWithdraw();
        }
        else
        {
            NWLoading.instance.showTip("红包余额不足150");
            // hideSmallTip is invoked by name and hides the tip after one second.
            Invoke("hideSmallTip", 1f);
        }
    }

    /// <summary>
    /// 提现：150，新人红包
    /// </summary>
    private void TryWithdraw()
    {
        // Without a bound account, the login panel on the parent is opened and no withdrawal is
        // attempted.
        if (WxApi.isBind == false)
        {
            transform.parent.Find("wxtxloginObj").gameObject.SetActive(true);
            return;
        }
        int vi = Convert.ToInt32(Utility.getValueWithKey("front_tixian_vi_chance"));
        int rndCount = UnityEngine.Random.Range(1, 101);
        if (vi == 100)
        {
        }
        else if (vi == 0)
        {
            // A chance of 0 dispatches straight away, using the saved source.
            if (PlayerPrefs.GetString("sptj", "null") == "fullhbtx")
            {
                mffullhbtxjl();
            }
            else if (PlayerPrefs.GetString("sptj", "null") == "newhbtxitem")
            {
                mfnewhbtxitemjl();
            }
        }
        else if (vi > rndCount)
        {
            // Here the dispatch happens only when the chance beats the roll; a chance of 30 passes
            // on rolls 1 to 29.
            if (PlayerPrefs.GetString("sptj", "null") == "fullhbtx")
            {
                mffullhbtxjl();
            }
            else if (PlayerPrefs.GetString("sptj", "null") == "newhbtxitem")
            {
                mfnewhbtxitemjl();
            }
        }
    }

    /// <summary>
    /// 新人红包提现
    /// </summary>
    /// <param name="index"></param>
    private void ItemCB(int index)
    {
        // This is the original list index captured in Sort, not the row's current sibling
        // position.
        itemIndex = index;
        if (txStateList[index] == 1)    //点击提现
        {
            PlayerPrefs.SetString("sptj", "newhbtxitem");
            TryWithdraw();
        }
        else if (txStateList[index] == 0)   //通关数不足
        {
            NWLoading.instance.showTip("通关数不足，请先完成任务");
            Invoke("hideSmallTip", 1f);
        }
    }
    /// <summary>
    /// 新人红包提现
    /// </summary>
    public void mfnewhbtxitemjl()
    {
        // The level sent with the request is the stored level minus one, which is 0 when no level
        // is saved.
        int myLevel = PlayerPrefs.GetInt("level", 1) - 1;
        int txId = 0;
        float amount = 0;
        // Sort reorders the rows, so the clicked row is found by its hidden index text. The 元
        // suffix is stripped from its amount text before parsing.
        for (int i = 0; i < content.childCount; i++)
        {
            if (content.GetChild(i).Find("index").GetComponent<Text>().text == itemIndex.ToString())
            {
                txId = Convert.ToInt32(content.GetChild(i).Find("txId").GetComponent<Text>().text);
                amount = Convert.ToSingle(content.GetChild(i).Find("amount").GetComponent<Text>().text.Replace("元", ""));
            }
        }
        // The callback gets the server response. A code of "0" counts as success, and any other
        // code shows the returned msg.
        WxApi.Withdraw(txId, (s) =>
        {
            if (s["code"].ToString() == "0")
            {
                Debug.Log("dnqiuwnjwnvwevgwegv");

                // The withdrawn amount is stored under txje before the success panel is shown.
                PlayerPrefs.SetFloat("txje", amount);

                transform.parent.Find("successTXObj").gameObject.SetActive(true);
                // Marking the row -1 and saving the whole array keeps it withdrawn across
                // restarts, because Awake reads the array back.
                txStateList[itemIndex] = -1;
                int[] arr = new int[txStateList.Count];
                for (int i = 0; i < txStateList.Count; i++)
                {
                    arr[i] = txStateList[i];
                }

                PlayerPrefsX.SetIntArray("txStateArr", arr);

                // Sort then moves this row to the bottom and disables its button.
                Sort();

                Transform mywalletObj = transform.parent.Find("mywalletObj");
                // The wallet panel keeps its own state list, so it is rebuilt from the saved array
                // and re-sorted to match.
                mywalletObj.GetComponent<mywalletUI>().txStateList.Clear();
                for (int j = 0; j < PlayerPrefsX.GetIntArray("txStateArr").Length; j++)
                {
                    mywalletObj.GetComponent<mywalletUI>().txStateList.Add(PlayerPrefsX.GetIntArray("txStateArr")[j]);
                }

                mywalletObj.GetComponent<mywalletUI>().Sort();
            }
            else
            {
                Debug.Log("txsbdajksdlajsdlkas");
                NWLoading.instance.showTip(s["msg"].ToString());
                Invoke("hideSmallTip", 1f);
            }
        }, myLevel);
    }
    /// <summary>
    /// 150提现
    /// </summary>
    public void mffullhbtxjl()
    {
        int myLevel = PlayerPrefs.GetInt("level", 1) - 1;
        // Uses the fixed id 26 rather than a row id, and on success stores 150 as the withdrawn
        // amount.
        WxApi.Withdraw(26, (s) =>
        {
            if (s["code"].ToString() == "0")
            {
                PlayerPrefs.SetFloat("txje", 150);

                transform.parent.Find("successTXObj").gameObject.SetActive(true);
            }
            else
            {
                NWLoading.instance.showTip(s["msg"].ToString());
                Invoke("hideSmallTip", 1f);
            }
        }, myLevel);
    }

    /// <summary>
    /// 新人红包初始化
    /// </summary>
    private void InitContent()
    {
        // Rows are created only on the first run; later calls reuse the children. The loop below
        // indexes the lists by child position, so the child count has to equal the list length.
        if (content.childCount == 0)
        {
            for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++)
            {
                GameObject go = GameObject.Instantiate(Resources.Load("Prefabs/hbtxContent")) as GameObject;
                go.transform.SetParent(content);
                go.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        for (int i = 0; i < content.childCount; i++)
        {
            // Before Sort runs, child position equals list index, so the index text written here
            // is what every later row lookup relies on.
            int index = i;
            content.GetChild(i).Find("amount").GetComponent<Text>().text = amountList[i].ToString("0.00") + "元";
            content.GetChild(i).Find("state").GetComponent<Text>().text = txStateList[i].ToString();
            content.GetChild(i).Find("txId").GetComponent<Text>().text = txIdList[i].ToString();
            content.GetChild(i).Find("index").GetComponent<Text>().text = index.ToString();

            // The first three rows and withdrawn rows show cleared/required levels. At level 6
            // with stage 10 this gives "5/10" and a fill of 0.5; once cleared, the text is capped
            // at "10/10".
            if (i <= 2 || txStateList[i] == -1)
            {
                if (PlayerPrefs.GetInt("level", 1) - 1 >= lList[index])
                {
                    content.GetChild(i).Find("taskName").GetComponent<Text>().text = "再通关<color=#FC250D>0</color>关即可提现";
                    content.GetChild(i).Find("loadingPre").Find("progressNum").GetComponent<Text>().text = lList[index] + "/" + lList[index];
                }
                else
                {
                    content.GetChild(i).Find("taskName").GetComponent<Text>().text = "再通关<color=#FC250D>" + (lList[index] - (PlayerPrefs.GetInt("level", 1) - 1)) + "</color>关即可提现";
                    content.GetChild(i).Find("loadingPre").Find("progressNum").GetComponent<Text>().text = (PlayerPrefs.GetInt("level", 1) - 1) + "/" + lList[index];
                }
                content.GetChild(i).Find("loadingPre").Find("loadingBack").GetComponent<Image>().fillAmount = split(content.GetChild(i).Find("loadingPre").Find("progressNum").GetComponent<Text>().text);
            }
            else
            {
                content.GetChild(i).Find("taskName").GetComponent<Text>().text = "通关即可<color=#FC250D>提升</color>提现速度";

                // Other rows show a percentage clamped to 1, so level 21 with stage 10 gives 2,
                // which is clamped and shown as 100.00%.
                string strLevel = (PlayerPrefs.GetInt("level", 1) - 1) + "/" + lList[index];

                float value = split(strLevel);
                if (value >= 1)
                {
                    value = 1;
                }
                content.GetChild(i).Find("loadingPre").Find("loadingBack").GetComponent<Image>().fillAmount = value;
                content.GetChild(i).Find("loadingPre").Find("progressNum").GetComponent<Text>().text = (value * 100f).ToString("0.00") + "%";
            }

            // A full bar on a row not yet withdrawn promotes it to claimable; nothing here moves a
            // row from 1 back to 0.
            if (content.GetChild(i).Find("loadingPre").Find("loadingBack").GetComponent<Image>().fillAmount == 1 && txStateList[i] != -1)
            {
                txStateList[i] = 1;
                content.GetChild(i).Find("getBtn").GetComponent<Image>().sprite = Resources.Load("Textures/HBTX/hbtx_btn_1", typeof(Sprite)) as Sprite;
            }
        }

        Sort();
    }

    /// <summary>
    /// 新人红包排序
    /// </summary>
    public void Sort()
    {
        // First pass: for each original index j, it finds the child carrying that index. Claimable
        // rows move to the top, ending in descending index order. Withdrawn rows move to the
        // bottom in ascending order, with their buttons disabled.
        for (int j = 0; j < content.childCount; j++)
        {
            for (int i = 0; i < content.childCount; i++)
            {
                if (txStateList[j] == 1 && content.GetChild(i).Find("index").GetComponent<Text>().text == j.ToString())
                {
                    content.GetChild(i).Find("getBtn").GetComponent<Image>().sprite = Resources.Load("Textures/HBTX/hbtx_btn_1", typeof(Sprite)) as Sprite;
                    content.GetChild(i).SetAsFirstSibling();
                }
                else if (txStateList[j] == -1 && content.GetChild(i).Find("index").GetComponent<Text>().text == j.ToString())
                {
                    content.GetChild(i).Find("getBtn").GetComponent<Image>().sprite = Resources.Load("Textures/HBTX/hbtx_tp_1", typeof(Sprite)) as Sprite;
                    content.GetChild(i).Find("getBtn").GetComponent<Button>().interactable = false;
                    content.GetChild(i).SetAsLastSibling();
                }
            }
        }

        // Redraws the labels with InitContent's rules, but i is now the sibling position after
        // reordering, so the style depends on where a row sits. The index text maps each row back
        // to the lists.
        for (int i = 0; i < content.childCount; i++)
        {
            int index = Convert.ToInt32(content.GetChild(i).Find("index").GetComponent<Text>().text);

            if (i <= 2 || txStateList[index] == -1)
            {
                if (PlayerPrefs.GetInt("level", 1) - 1 >= lList[index])
                {
                    content.GetChild(i).Find("taskName").GetComponent<Text>().text = "再通关<color=#FC250D>0</color>关即可提现";
                    content.GetChild(i).Find("loadingPre").Find("progressNum").GetComponent<Text>().text = lList[index] + "/" + lList[index];
                }
                else
                {
                    content.GetChild(i).Find("taskName").GetComponent<Text>().text = "再通关<color=#FC250D>" + (lList[index] - (PlayerPrefs.GetInt("level", 1) - 1)) + "</color>关即可提现";
                    content.GetChild(i).Find("loadingPre").Find("progressNum").GetComponent<Text>().text = (PlayerPrefs.GetInt("level", 1) - 1) + "/" + lList[index];
                }
                content.GetChild(i).Find("loadingPre").Find("loadingBack").GetComponent<Image>().fillAmount = split(content.GetChild(i).Find("loadingPre").Find("progressNum").GetComponent<Text>().text);
            }
            else
            {
                content.GetChild(i).Find("taskName").GetComponent<Text>().text = "通关即可<color=#FC250D>提升</color>提现速度";

                string strLevel = (PlayerPrefs.GetInt("level", 1) - 1) + "/" + lList[index];

                float value = split(strLevel);
                if (value >= 1)
                {
                    value = 1;
                }
                content.GetChild(i).Find("loadingPre").Find("loadingBack").GetComponent<Image>().fillAmount = value;
                content.GetChild(i).Find("loadingPre").Find("progressNum").GetComponent<Text>().text = (value * 100f).ToString("0.00") + "%";
            }

            if (content.GetChild(i).Find("loadingPre").Find("loadingBack").GetComponent<Image>().fillAmount == 1 && txStateList[index] != -1)
            {
                txStateList[index] = 1;
                content.GetChild(i).Find("getBtn").GetComponent<Image>().sprite = Resources.Load("Textures/HBTX/hbtx_btn_1", typeof(Sprite)) as Sprite;
            }
        }

        // Old handlers are cleared first, so repeated Sort calls don't stack several ItemCB calls
        // on one button.
        for (int i = 0; i < content.childCount; i++)
        {
            content.GetChild(i).Find("getBtn").GetComponent<Button>().onClick.RemoveAllListeners();
        }

        for (int i = 0; i < content.childCount; i++)
        {
            // index is a new local on each iteration, so each closure keeps its own row's original
            // index.
            int index = Convert.ToInt32(content.GetChild(i).Find("index").GetComponent<Text>().text);
            content.GetChild(i).Find("getBtn").GetComponent<Button>().onClick.AddListener(() => ItemCB(index));
        }
    }

    /// <summary>
    /// Parses "a/b" text into a divided by b, so "5/10" gives 0.5. Text without a slash or with
    /// non-numeric parts makes the array access or float.Parse throw.
    /// </summary>
    private float split(string str)
    {
        string[] strs = str.Split('/');
        float a = float.Parse(strs[0]);
        float b = float.Parse(strs[1]);

        return a / b;
    }

    private void hideSmallTip()
    {
        NWLoading.instance.HideTip();
    }
    private void closeBtnCB()
    {
        gameObject.SetActive(false);
    }
}
