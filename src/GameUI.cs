/*
 * Runs the main puzzle screen of a four-character idiom game. Awake reads the saved level, shows
 * that level's picture and three of the four characters, and builds option buttons in two rows.
 * The buttons offer the missing character, distractors, and sometimes cash or fragment reward
 * items. chooseItem checks each pick against rightAnswer, animates wrong picks and, once answerArr
 * matches in every slot, opens the result popups. Other handlers use saved PlayerPrefs values and
 * WxApi data to drive the top-bar displays, vitality bubbles, tutorial fingers and the
 * remove-distractor tool, and they open sibling popup objects under the same parent.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Option buttons are indexed as one list across both rows: content1 children come first (0 to
/// content1.childCount-1), then content2 children, and every index-to-row mapping in the class
/// relies on that order.
/// </summary>
public class GameUI : MonoBehaviour
{
    /// <summary>
    /// Holds the level's answer one character per slot, so the answer string is expected to be four
    /// characters long.
    /// </summary>
    private string[] rightAnswer = new string[4];
    /// <summary>
    /// What each answer cell currently shows; isFinish compares it slot by slot with rightAnswer.
    /// </summary>
    private string[] answerArr = new string[4];
    private string answerStr = "";
    private string optionStr = "";
    /// <summary>
    /// Index of the answer cell that the next picked option fills; InitIdoms sets it to the hidden
    /// cell and chooseItem advances it after a correct pick.
    /// </summary>
    private int chooseAnswerItem = 3;
    public Transform content1;
    public Transform content2;
    /// <summary>
    /// Option texts after shuffling; position i matches global button index i, so chooseItem can
    /// read chooseArr[index] directly.
    /// </summary>
    private string[] chooseArr;
    private bool isEnd;
    /// <summary>
    /// Number of reward items (cash and/or fragment) added to this level's options, 0 to 2.
    /// </summary>
    private int tCount;
    /// <summary>
    /// Index of the single answer cell the player must fill; the other three are shown from the
    /// start.
    /// </summary>
    private int randomK;
    /// <summary>
    /// Distractor count; it is recomputed once per level in InitIdoms.
    /// </summary>
    private int wrongNum = 2;
    private int flagg;
    private Transform answer;
    private Transform bubbles;
    /// <summary>
    /// Set to 1 when boom is paid for with a stored charge rather than a video, so boom knows to
    /// spend a charge.
    /// </summary>
    private int tempFlag;
    /// <summary>
    /// The red-packet button's progress bar rises by 1/maxClickNum per click and opens the box at
    /// needClickNum/maxClickNum.
    /// </summary>
    private float maxClickNum = 10;
    private float needClickNum = 4;

    void Awake()
    {
        Debug.Log("is_new:" + PlayerPrefs.GetInt("is_new_user", 0).ToString());
        // Shows the new-user popup only for a user not yet marked as new who is still on level 1.
        if (PlayerPrefs.GetInt("is_new_user", 0) == 0 && PlayerPrefs.GetInt("level", 1) == 1)
        {
            transform.parent.Find("xenewerObj").gameObject.SetActive(true);
        }
        transform.Find("top").Find("power").Find("powerNumText").GetComponent<Text>().text = PowerMgr.Main.mainVitality.ToString();
        // Shows ten minutes minus the manager's restore time as mm:ss, e.g. a value of 3:20
        // displays as 06:40.
        transform.Find("top").Find("power").Find("powerTimeText").GetComponent<Text>().text = string.Format("{0:mm\\:ss}", new TimeSpan(0, 10, 0).Subtract(PowerMgr.Main.nextVitalityRestoreTime));
        transform.Find("mid").Find("kuang").Find("levelNum").GetComponent<Text>().text = PlayerPrefs.GetInt("level", 1).ToString();

        answer = transform.Find("mid").Find("answer");
        bubbles = transform.Find("mid").Find("bubbles");
        // Answer animations start frozen; chooseItem sets speed to 1 only to shake a wrong cell or
        // play the finish animation.
        answer.GetComponent<Animator>().speed = 0;
        for (int i = 0; i < answer.childCount; i++)
        {
            answer.GetChild(i).GetComponent<Animator>().speed = 0;
        }
        for (int i = 0; i < 3; i++)
        {
            // Copies the loop variable so each listener keeps its own bubble index instead of
            // sharing the final value of i.
            int index = i;
            bubbles.GetChild(i).GetComponent<Button>().onClick.AddListener(() => { bubbleHB(index); });
        }
        // These run in Awake, before OnEnable, because OnEnable's InitBubble needs the bubbles
        // reference set above.
        levelBoxObjPop();
        InitIdoms();
        InitDH();
    }

    /// <summary>
    /// 宝箱首次弹出
    /// </summary>
    private void levelBoxObjPop()
    {
        // Pops the level box when the saved level plus 2 equals a milestone and that level's "get"
        // flag is unset; e.g. level 3 matches milestone 5 and checks key "get3".
        int lastLevel = PlayerPrefs.GetInt("level", 1) + 1;
        for (int i = 0; i < Utility.levelList.Count; i++)
        {
            if (lastLevel + 1 == Utility.levelList[i])       //当前宝箱领取关卡
            {
                if (PlayerPrefs.GetInt("get" + (lastLevel - 1).ToString(), 0) == 0)
                {
                    transform.parent.Find("levelBoxObj").gameObject.SetActive(true);
                    return;
                }
            }
        }
    }

    void OnEnable()
    {
        // Runs every time the screen is shown, so the bubbles and the interstitial check refresh
        // after returning from any popup.
        NWLoading.instance.HideTip();
        ////刷新护罩
        InitBubble();
        //拦截插屏
        int interceptSwitch = Convert.ToInt32(Utility.getValueWithKey("front_show_chaping_change"));
        //概率
        int factNum = UnityEngine.Random.Range(1, 101);
        //时间间隔
        float time = Convert.ToSingle(Utility.getValueWithKey("front_show_chaping_time")) / 1000;

        // Passes the configured switch, a roll from 1 to 100, and the configured interval
        // converted from milliseconds to seconds.
        TopOn.instance.intSce.showInterstitialAd(interceptSwitch, factNum, time);
        //小红人
        if (PlayerPrefs.GetInt("level", 1) == 2 && PlayerPrefs.GetInt("deNew", 0) == 0)
        {
            transform.parent.Find("newerObj").gameObject.SetActive(true);
        }
    }

    public void InitBubble()
    {
        for (int i = 0; i < bubbles.childCount; i++)
        {
            // Bubble i stays visible only while i is below the current vitality, e.g. vitality 2
            // shows bubbles 0 and 1.
            bubbles.GetChild(i).gameObject.SetActive(i < PowerMgr.Main.mainVitality);
        }
    }

    private void bubbleHB(int index)
    {
        // Every bubble opens the same popup; the index is not used.
        transform.parent.Find("bubblePopObj").gameObject.SetActive(true);
    }
    /// <summary>
    /// 气泡红包广告激励回调/得红包
    /// </summary>
    /// <param name="callbackInfo"></param>
    public void bubbleHBjl(AnyThinkAds.Api.ATCallbackInfo callbackInfo)
    {
        // Spends one vitality; when it falls to one below the maximum, the current time is saved
        // as the start of the restore period.
        PowerMgr.Main.mainVitality--;
        if (PowerMgr.Main.mainVitality == PowerMgr.Main.mainVitalityMax - 1)
        {
            PowerMgr.Main.getVitalityTime =  DateTime.Now.ToString("");
        }
        InitBubble();
        //存入广告信息
        int ad_firm = callbackInfo.network_firm_id;  //渠道
        string ad_id = callbackInfo.network_placement_id;
        double ad_cost_price = callbackInfo.adsource_price;   //ecpm
        double ad_get_price = callbackInfo.publisher_revenue;
        string reward_custom_data = callbackInfo.reward_custom_data;
        // Reports the ad's network, placement, price and revenue plus the reward custom data to
        // the server, which answers with the coin reward.
        LitJson.JsonData json = new LitJson.JsonData();
        json["network_firm_id"] = ad_firm;
        json["network_placement_id"] = ad_id;
        json["adsource_price"] = ad_cost_price;
        json["publisher_revenue"] = ad_get_price;
        json["liudehua"] = reward_custom_data;
        WxApi.vedioReward(json, (JsonData s) =>
        {
            Debug.Log("气泡红包广告参数:" + s.ToJson());
            if (s["code"].ToString() == "0")
            {
                // A code of "0" means success; the reward amount is stored under "toReward" for
                // the reward popup to read.
                PlayerPrefs.SetInt("toReward", Convert.ToInt32(s["data"]["reward_virtual_coin"].ToString()));
                transform.parent.Find("rewardObj").gameObject.SetActive(true);
            }
            else
            {
                NWLoading.instance.showTip(s["msg"].ToString());
                // Invoke calls hideTip by name after one second, so renaming hideTip would break
                // the tip's auto-hide.
                Invoke("hideTip", 1.0f);
            }
        });
    }

    private void InitIdoms()
    {
        //获取关卡
        int level = PlayerPrefs.GetInt("level", 1);
        //转换图片
        string worldPic = WxApi.idiomsListData[level - 1]["drawing"].ToString();
        GameObject obj = transform.Find("mid").Find("kuang").Find("Pic").gameObject;
        //调用图片加载
        Network._instance.loadNWPic(worldPic, obj, true);
        //设置答案区
        answerStr = WxApi.idiomsListData[level - 1]["answer"].ToString();
        for (int i = 0; i < answerStr.Length; i++)
        {
            rightAnswer[i] = answerStr.Substring(i, 1);        //正确答案获取
        }
        // On the first call from Awake wrongNum is 2 or more here, so each level gets one
        // distractor character.
        wrongNum += level / 10;
        if (wrongNum >= 2)
        {
            wrongNum = 1;
        }
        int cashRate = Convert.ToInt32(Utility.allKindList[0]);
        int spRate = Convert.ToInt32(Utility.allKindList[1]);
        bool isCash = false;
        bool isSP = false;
        // Each reward type appears with a chance equal to its configured percent: a roll from 0 to
        // 99 below a rate of 30 happens 30% of the time.
        int a = UnityEngine.Random.Range(0, 100);
        int b = UnityEngine.Random.Range(0, 100);
        if (a < cashRate)
        {
            isCash = true;
            tCount++;
        }
        if (b < spRate)
        {
            isSP = true;
            tCount++;
        }

        //设置选项区
        chooseArr = new string[wrongNum + 1 + tCount];

        //获取随机的答案中的一个字
        randomK = UnityEngine.Random.Range(0, 4);
        // Slot 0 always holds the missing answer character before shuffling.
        chooseArr[0] = rightAnswer[randomK];
        optionStr = WxApi.idiomsListData[level - 1]["option"].ToString();
        for (int i = 1; i < chooseArr.Length - tCount; i++)
        {
            int k = UnityEngine.Random.Range(0, optionStr.Length);
            chooseArr[i] = optionStr.Substring(k, 1);
            // Each picked character is removed from optionStr so no distractor repeats.
            optionStr = optionStr.Remove(k, 1);
        }
        // Reward items fill the last tCount slots, with cash placed before the fragment when both
        // were rolled.
        for (int i = chooseArr.Length - tCount; i < chooseArr.Length; i++)
        {
            if (isCash)
            {
                chooseArr[i] = "现金";
                isCash = false;
            }
            else if (isSP)
            {
                chooseArr[i] = "碎片";
                isSP = false;
            }
        }
        //进行乱序打乱
        chooseArr = Utility.shuffleArr(chooseArr);

        // The first half of the shuffled options (rounded down) goes to content1 and the rest to
        // content2; with three options, content1 gets one and content2 gets two.
        for (int i = 0; i < chooseArr.Length / 2; i++)
        {
            string path = "Prefabs/normalChoose";
            if (chooseArr[i] == "现金")
            {
                path = "Prefabs/cashChoose";
            }
            else if (chooseArr[i] == "碎片")
            {
                path = "Prefabs/spChoose";
            }
            GameObject prefab = Instantiate((GameObject)Resources.Load(path));
            prefab.transform.SetParent(content1);
            prefab.transform.localScale = new Vector3(1, 1, 1);
            prefab.transform.Find("Text").GetComponent<Text>().text = chooseArr[i];
        }
        for (int i = chooseArr.Length / 2; i < chooseArr.Length; i++)
        {
            string path = "Prefabs/normalChoose";
            if (chooseArr[i] == "现金")
            {
                path = "Prefabs/cashChoose";
            }
            else if (chooseArr[i] == "碎片")
            {
                path = "Prefabs/spChoose";
            }
            GameObject prefab = Instantiate((GameObject)Resources.Load(path));
            prefab.transform.SetParent(content2);
            prefab.transform.localScale = new Vector3(1, 1, 1);
            prefab.transform.Find("Text").GetComponent<Text>().text = chooseArr[i];
        }
        // Only the hidden cell is clickable; clicking it returns its placed character to the
        // options.
        answer.GetChild(randomK).GetComponent<Button>().interactable = true;
        answer.GetChild(randomK).GetComponent<Button>().onClick.AddListener(() =>
        {
            answerCB();
        });

        for (int i = 0; i < content1.childCount; i++)
        {
            int index = i;
            content1.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
            {
                chooseItem(index);
            });
        }
        for (int i = 0; i < content2.childCount; i++)
        {
            // content2 buttons continue numbering after content1, matching chooseArr positions.
            int index = i + content1.childCount;
            content2.GetChild(i).GetComponent<Button>().onClick.AddListener(() =>
            {
                chooseItem(index);
            });
        }

        hbtxTip();
        myMoneyInit();
        cashInit();
        InitCal();

        // Fills every cell except the hidden one with its correct character, so only slot randomK
        // is left for the player.
        for (int i = 0; i < 4; i++)
        {
            if (i != randomK)
            {
                answerArr[i] = rightAnswer[i];
                answer.GetChild(i).GetChild(1).GetComponent<Text>().text = rightAnswer[i];
            }
        }
        chooseAnswerItem = randomK;
        answer.GetChild(chooseAnswerItem).Find("select").gameObject.SetActive(true);
        transform.Find("mid").Find("btnNode").Find("dismissBtn").Find("time").Find("timeNum").GetComponent<Text>().text = PlayerPrefs.GetInt("boom", 0).ToString();
    }

    /// <summary>
    /// 答案区的正确答案
    /// </summary>
    private void answerCB()
    {
        if (isEnd)
        {
            return;
        }
        // An empty cell text means nothing has been placed yet, and the click does nothing.
        string tempStr = transform.Find("mid").Find("answer").GetChild(randomK).Find("Text").GetComponent<Text>().text;

        if (tempStr != "")
        {
            for (int i = 0; i < content1.childCount; i++)
            {
                // Finds the option whose text matches the placed character, shows that option
                // again, clears the cell and restores the empty-cell sprite; only the first match
                // is restored.
                if (content1.GetChild(i).Find("Text").GetComponent<Text>().text == tempStr)
                {
                    Rec(randomK);
                    content1.GetChild(i).gameObject.SetActive(true);
                    transform.Find("mid").Find("answer").GetChild(randomK).Find("Text").GetComponent<Text>().text = "";
                    transform.Find("mid").Find("answer").GetChild(randomK).GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dt_1", typeof(Sprite)) as Sprite;
                    return;
                }
            }
            for (int i = 0; i < content2.childCount; i++)
            {
                if (content2.GetChild(i).Find("Text").GetComponent<Text>().text == tempStr)
                {
                    Rec(randomK);
                    content2.GetChild(i).gameObject.SetActive(true);
                    transform.Find("mid").Find("answer").GetChild(randomK).Find("Text").GetComponent<Text>().text = "";
                    transform.Find("mid").Find("answer").GetChild(randomK).GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dt_1", typeof(Sprite)) as Sprite;
                    return;
                }
            }
        }
    }

    public void InitDH()
    {
        print("InitDH:" + WxApi.first_good["goods_id"].ToString());
        string path = "";
        // Maps goods id 1, 2 and 3 to exchange button images 3, 2 and 1 respectively.
        if (WxApi.first_good["goods_id"].ToString() == "1")
        {
            path = "Textures/SWDH/dh_wpx_3";
        }
        else if (WxApi.first_good["goods_id"].ToString() == "2")
        {
            path = "Textures/SWDH/dh_wpx_2";
        }
        else if (WxApi.first_good["goods_id"].ToString() == "3")
        {
            path = "Textures/SWDH/dh_wpx_1";
        }
        transform.Find("bottom").Find("Btn").Find("exchangeBtn").Find("Pic").GetComponent<Image>().sprite = Resources.Load(path, typeof(Sprite)) as Sprite;
    }

    void Start()
    {
        // Starts the tutorial pointing at the fourth character; Guide itself does nothing after
        // level 1.
        Guide(3);
    }

    private void hbtxTip()
    {
        //获取关卡
        int levelNum = PlayerPrefs.GetInt("level", 1);
        //遍历关卡表
        int level = 0;
        int index = 0;
        // Finds the first milestone level at or above the current level; amountList is read at the
        // same index, so both lists must line up.
        for (int i = 0; i < Utility.levelList.Count; i++)
        {
            if (Utility.levelList[i] >= levelNum)
            {
                level = Utility.levelList[i];
                index = i;
                break;
            }
        }
        //获取到下一个争抢宝箱的金额
        float amount = Utility.amountList[index];
        //通过间距
        int gap = level - levelNum;
        // Shows the gap plus one as the levels still to pass, e.g. current level 3 with milestone
        // 5 shows 3 levels.
        transform.Find("mid").Find("btnNode").Find("hbtx").Find("kuang").Find("amountNum").GetComponent<Text>().text = "再通过<b><color=#fc3d59>" + (gap + 1) + "关</color></b>";
        transform.Find("mid").Find("btnNode").Find("hbtx").Find("kuang").Find("levelNum").GetComponent<Text>().text = "可获得<b><color=#fc3d59>" + amount.ToString("0.00") + "元</color></b>红包";
        // Progress is completed levels over the milestone, e.g. level 3 toward 5 fills 2/5 = 0.4.
        transform.Find("mid").Find("btnNode").Find("hbtx").Find("progress").Find("progressBack").GetComponent<Image>().fillAmount = (levelNum - 1) * 1f / level;
    }

    public void myMoneyInit()
    {
        float money = PlayerPrefs.GetFloat("cash");
        transform.Find("top").Find("hb").Find("moneyText").GetComponent<Text>().text = money.ToString("0.00") + "元";
    }
    /// <summary>
    /// 余额信息显示
    /// </summary>
    public void cashInit()
    {
        //获取总余额
        int virtual_coin = PlayerPrefs.GetInt("virtual_coin");
        int exchange_rate = Convert.ToInt32(Utility.getValueWithKey("front_exchange_rate"));
        //余额
        float money = virtual_coin * 1f / exchange_rate;
        float minMoney = 0;
        transform.Find("top").Find("cash").Find("moneyText").GetComponent<Text>().text = money.ToString("0.00") + "元";
        float limitNum = 0;
        bool isReady = false;
        // The balance counts as withdrawable if any tier still has uses left (limit_num above 0)
        // and an amount the balance covers.
        for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++)
        {
            int allowNum = Convert.ToInt32(WxApi.jstxWithdrawListData[i]["limit_num"].ToString());
            limitNum = Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());
            if (allowNum > 0 && money >= limitNum )                 //还能提现
            {
                isReady = true;
                break;
            }
        }

        if (isReady)
        {
            transform.Find("top").Find("cash").Find("kuang").GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dk_ts4", typeof(Sprite)) as Sprite;
            transform.Find("top").Find("cash").Find("kuang").Find("restNum").gameObject.SetActive(false);
            transform.Find("top").Find("cash").Find("kuang").Find("totalNum").gameObject.SetActive(false);

        }
        else
        {
            // Otherwise the first tier, in list order, whose amount exceeds the balance sets the
            // shortfall, e.g. balance 1.50 and tier 2.00 shows 0.50 still needed.
            for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++)
            {
                if (Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString()) > money)         //第一个可以提现提现
                {
                    minMoney = Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());
                    break;
                }
            }
            transform.Find("top").Find("cash").Find("kuang").GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dk_ts3", typeof(Sprite)) as Sprite;
            transform.Find("top").Find("cash").Find("kuang").Find("restNum").gameObject.SetActive(true);
            transform.Find("top").Find("cash").Find("kuang").Find("totalNum").gameObject.SetActive(true);
            transform.Find("top").Find("cash").Find("kuang").Find("restNum").GetComponent<Text>().text = "还差<b><color=#fc3d59>" + (minMoney - money).ToString("0.00") + "</color></b>";
            transform.Find("top").Find("cash").Find("kuang").Find("totalNum").GetComponent<Text>().text = "即可提现";
        }
    }

    /// <summary>
    /// 引导 1.游戏引导 2.界面引导
    /// </summary>
    /// <param name="step"></param>
    private void Guide(int step)
    {
        //如果不是第一次进入游戏
        if (PlayerPrefs.GetInt("level", 1) != 1)
        {
            return;
        }
        //表示答题结束
        if (step == 4)
        {
            HideFingerTips();
            return;
        }
        // Steps 0 to 3 select the tutorial idiom's character for that answer position.
        string character = "";
        if (step == 0)
        {
            character = "春";
        }
        else if (step == 1)
        {
            character = "暖";
        }
        else if (step == 2)
        {
            character = "花";
        }
        else if (step == 3)
        {
            character = "开";
        }
        for (int i = 0; i < content1.childCount; i++)
        {
            if (content1.GetChild(i).Find("Text").GetComponent<Text>().text == character)
            {
                // Hides all fingers before showing one, so at most one option points at a time.
                HideFingerTips();
                content1.GetChild(i).Find("fingerTip").gameObject.SetActive(true);
            }
        }

        for (int i = 0; i < content2.childCount; i++)
        {
            if (content2.GetChild(i).Find("Text").GetComponent<Text>().text == character)
            {
                HideFingerTips();
                content2.GetChild(i).Find("fingerTip").gameObject.SetActive(true);
            }
        }
    }
    private void HideFingerTips()
    {
        for (int i = 0; i < content1.childCount; i++)
        {
            content1.GetChild(i).Find("fingerTip").gameObject.SetActive(false);
        }
        for (int i = 0; i < content2.childCount; i++)
        {
            content2.GetChild(i).Find("fingerTip").gameObject.SetActive(false);
        }
    }

    public void powerBtnCB()
    {
        // Same vitality spend as the bubble reward: reaching one below the maximum records the
        // restore start time.
        PowerMgr.Main.mainVitality--;
        if (PowerMgr.Main.mainVitality == PowerMgr.Main.mainVitalityMax - 1)
        {
            PowerMgr.Main.getVitalityTime = DateTime.Now.ToString("");
        }
    }

    public void InitCal()
    {
        WxApi.getSignList((s) =>
        {
            if (s != null)
            {
                print("123:" + s["is_sign_today"].ToString());
                print("234:" + PlayerPrefs.GetInt("qdtip", 0).ToString());
                // Opens the sign-in popup and shows the button's badge only when today is unsigned
                // and the "qdtip" flag is 1; clearing the flag makes it pop at most once per
                // setting.
                if (s["is_sign_today"].ToString() == "0" && PlayerPrefs.GetInt("qdtip", 0) == 1)
                {
                    transform.Find("mid").Find("btnNode").Find("signBtn").GetChild(0).gameObject.SetActive(true);
                    transform.parent.Find("signObj").gameObject.SetActive(true);
                    PlayerPrefs.SetInt("qdtip", 0);
                }
                else
                {
                    transform.Find("mid").Find("btnNode").Find("signBtn").GetChild(0).gameObject.SetActive(false);
                }
            }
        });
    }

    //mid修改 
    private void chooseItem(int index)
    {
        if (isEnd)
        {
            return;
        }
        // Killing all tweens and resetting every cell cancels a pending wrong-answer shake before
        // a new pick.
        DOTween.KillAll();
        for (int i = 0; i < 4; i++)
        {
            Rec(i);
        }
        //判断是哪个item
        if (index < (wrongNum + 1 + tCount) / 2)     //容错调整
        {
            string s = content1.GetChild(index).Find("Text").GetComponent<Text>().text;
            // Reward items are not placed in the answer; they start a video for that reward and
            // the item is hidden.
            if (s == "碎片")
            {
                spxx();
                content1.GetChild(index).gameObject.SetActive(false);
                print("碎片");
                return;
            }
            else if (s == "现金")
            {
                xjxx();
                content1.GetChild(index).gameObject.SetActive(false);
                print("现金");
                return;
            }
        }
        else
        {
            string s = content2.GetChild(index - content1.childCount).Find("Text").GetComponent<Text>().text;
            if (s == "碎片")
            {
                spxx();
                content2.GetChild(index - content1.childCount).gameObject.SetActive(false);
                print("碎片");
                return;
            }
            else if (s == "现金")
            {
                xjxx();
                content2.GetChild(index - content1.childCount).gameObject.SetActive(false);
                print("现金");
                return;
            }
        }
        //判断内答案区是否有存储
        int tempAnswerNum = Convert.ToInt32(answer.GetChild(chooseAnswerItem).GetChild(2).GetComponent<Text>().text);

        if (tempAnswerNum != -1)
        {
            if (tempAnswerNum < (wrongNum + 1 + tCount) / 2)
            {
                content1.GetChild(tempAnswerNum).gameObject.SetActive(true);
            }
            else
            {
                content2.GetChild(tempAnswerNum - content1.childCount).gameObject.SetActive(true);
            }
        }
        if (index < (wrongNum + 1 + tCount) / 2)
        {
            content1.GetChild(index).gameObject.SetActive(false);
        }
        else
        {
            content2.GetChild(index - content1.childCount).gameObject.SetActive(false);
        }
        answer.GetChild(chooseAnswerItem).GetChild(2).GetComponent<Text>().text = index.ToString();
        float timeCount = 0;
        // The cell takes the picked option's text from chooseArr, whose positions match the global
        // button index.
        answerArr[chooseAnswerItem] = chooseArr[index];
        answer.GetChild(chooseAnswerItem).GetChild(1).GetComponent<Text>().text = answerArr[chooseAnswerItem];
        answer.GetChild(chooseAnswerItem).GetChild(0).gameObject.SetActive(false);
        if (answerArr[chooseAnswerItem] != rightAnswer[chooseAnswerItem])     //错误卡顿
        {
            SoundMgr._instance.PlaySound("False");
            answer.GetChild(chooseAnswerItem).GetComponent<Animator>().Update(0);
            answer.GetChild(chooseAnswerItem).GetComponent<Animator>().speed = 1;
            // The tween animates only a local counter from 0 to 1 over one second, serving as a
            // timer to stop the shake and reset the cell.
            DOTween.To(() => timeCount, a => timeCount = a, 1, 1).OnComplete(() =>
            {
                transform.Find("mid").Find("answer").GetChild(chooseAnswerItem).GetComponent<Animator>().speed = 0;
                Rec(chooseAnswerItem);
            });
            answer.GetChild(chooseAnswerItem).GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dt_3", typeof(Sprite)) as Sprite;
        }
        else                    //正确
        {
            SoundMgr._instance.PlaySound("True");
            answer.GetChild(chooseAnswerItem).GetComponent<Animator>().speed = 0;
            Rec(chooseAnswerItem);
            answer.GetChild(chooseAnswerItem).GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dt_1", typeof(Sprite)) as Sprite;
            // After a correct pick the cursor moves to the next cell, but never past cell 3, and
            // the tutorial finger moves with it.
            if (chooseAnswerItem != 3)
            {
                chooseAnswerItem++;
                Guide(chooseAnswerItem);
            }
        }
        // When all four slots match, input is locked through isEnd, all cells get the finished
        // sprite, and after a 1.5-second tween timer the result and reward popups open.
        if (isFinish())
        {
            Utility.Vibrate();
            SoundMgr._instance.PlaySound("Success");
            isEnd = true;
            for (int i = 0; i < 4; i++)
            {
                answer.GetChild(i).GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dt_2", typeof(Sprite)) as Sprite;
                Rec(i);
            }
            answer.GetComponent<Animator>().speed = 1;
            float temp = 0;
            DOTween.To(() => temp, a => temp = a, 1, 1.5f).OnComplete(() =>
            {
                transform.parent.Find("resultObj").gameObject.SetActive(true);
                transform.parent.Find("tgjlPopObj").gameObject.SetActive(true);
            });
        }
    }

    private void Rec(int index)
    {
        DOTween.KillAll();
        // Resets an answer cell to its home x position: cells 0 to 3 sit at -200, -60, 80 and 220,
        // 140 units apart.
        int x = -200;
        if (index == 1)
        {
            x = -60;
        }
        else if (index == 2)
        {
            x = 80;
        }
        else if (index == 3)
        {
            x = 220;
        }
        // Also stops the cell's animator, so a shake halted midway does not leave it offset.
        transform.Find("mid").Find("answer").GetChild(index).GetComponent<Animator>().speed = 0;
        transform.Find("mid").Find("answer").GetChild(index).GetComponent<RectTransform>().localPosition = new Vector3(x, 0, 0);
        DOTween.KillAll();
    }

    private void AnswerItemCB(int index)
    {
        if (isEnd)
        {
            return;
        }
        // Makes the given cell the target of the next pick and shows the marker in child 0 of that
        // cell only.
        chooseAnswerItem = index;       //当终点填入时
        for (int i = 0; i < answer.childCount; i++)
        {
            answer.GetChild(i).GetChild(0).gameObject.SetActive(false);
        }
        answer.GetChild(index).GetChild(0).gameObject.SetActive(true);
    }
    /// <summary>
    /// 答案区移除一个干扰项
    /// </summary>
    public void boomBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        int n = PlayerPrefs.GetInt("boom", 0);
        // With no stored charges, a video is shown and "sptj" records that it is for this tool;
        // otherwise one charge is used at once.
        if (n <= 0)
        {
            PlayerPrefs.SetString("sptj", "boom");
            TopOn.instance.vidSce.showVideo();
        }
        else
        {
            tempFlag = 1;
            boom();
            // Re-reads the count because boom may already have spent a charge, so the save below
            // writes the updated value.
            n = PlayerPrefs.GetInt("boom", 0);
        }
        PlayerPrefs.SetInt("boom", n);
        transform.Find("mid").Find("btnNode").Find("dismissBtn").Find("time").Find("timeNum").GetComponent<Text>().text = n.ToString();
    }

    /// <summary>
    /// 删除一个选项词的奈回调
    /// </summary>
    /// <param name="callbackInfo"></param>
    public void boomjl(AnyThinkAds.Api.ATCallbackInfo callbackInfo)
    {
        //存入广告信息
        int ad_firm = callbackInfo.network_firm_id;  //渠道
        string ad_id = callbackInfo.network_placement_id;
        double ad_cost_price = callbackInfo.adsource_price;   //ecpm
        double ad_get_price = callbackInfo.publisher_revenue;
        LitJson.JsonData json = new LitJson.JsonData();
        json["network_firm_id"] = ad_firm;
        json["network_placement_id"] = ad_id;
        json["adsource_price"] = ad_cost_price;
        json["publisher_revenue"] = ad_get_price;
        // Reports the ad to the server; only a failure is shown to the player, and boom runs
        // whatever the server replies.
        WxApi.resultReward(0, json, (JsonData s) =>
        {
            if (s["code"].ToString() != "0")
            {
                NWLoading.instance.showTip(s["msg"].ToString());
                Invoke("hideTip", 1.0f);
            }
        });

        boom();
    }

    private void boom()
    {
        List<int> arr = new List<int>();
        for (int i = 0; i < content1.childCount; i++)
        {
            // Candidates are visible options with exactly two children whose text does not appear
            // in the answer, so correct characters are never removed.
            if (content1.GetChild(i).childCount == 2 && content1.GetChild(i).gameObject.activeSelf && !answerStr.Contains(content1.GetChild(i).GetChild(0).GetComponent<Text>().text))        //为true
            {
                arr.Add(i);
            }
        }
        for (int i = 0; i < content2.childCount; i++)
        {
            if (content2.GetChild(i).childCount == 2 && content2.GetChild(i).gameObject.activeSelf && !answerStr.Contains(content2.GetChild(i).GetChild(0).GetComponent<Text>().text))        //为true
            {
                arr.Add(i + content1.childCount);
            }
        }
        if (arr.Count != 0)
        {
            // Hides one candidate at random, turning its global index back into a row and child
            // index.
            int index = UnityEngine.Random.Range(0, arr.Count);
            int temp = arr[index];
            if (temp < content1.childCount)
            {
                content1.GetChild(temp).gameObject.SetActive(false);
            }
            else
            {
                temp -= content1.childCount;
                content2.GetChild(temp).gameObject.SetActive(false);
            }

            // A charge is spent only when one paid for this removal.
            if (tempFlag == 1)
            {
                int toUsePro = PlayerPrefs.GetInt("boom", 0);
                toUsePro -= 1;
                PlayerPrefs.SetInt("boom", toUsePro);
                tempFlag = 0;
            }
        }
        else
        {
            // If nothing was left to remove after a video, a charge is granted instead so the
            // video is not wasted.
            if (tempFlag != 1)
            {
                int n1 = PlayerPrefs.GetInt("boom", 0);
                n1 += 1;
                PlayerPrefs.SetInt("boom", n1);
                transform.Find("mid").Find("btnNode").Find("dismissBtn").Find("time").Find("timeNum").GetComponent<Text>().text = n1.ToString();
            }
        }
    }

    public void RedPacketBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");

        //图片获取位置
        GameObject prefab = Instantiate(Resources.Load("Prefabs/money") as GameObject);
        prefab.transform.SetParent(transform);
        prefab.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        prefab.transform.position = transform.Find("bottom").Find("Btn").Find("redpacketBtn").position;

        //增加进度条
        transform.Find("bottom").Find("Btn").Find("redpacketBtn").Find("progressPre").GetChild(0).GetComponent<Image>().fillAmount += 1/ maxClickNum;
        // At the default values the box opens once the bar reaches 4/10, about the fourth click,
        // and then on every click after.
        if (transform.Find("bottom").Find("Btn").Find("redpacketBtn").Find("progressPre").GetChild(0).GetComponent<Image>().fillAmount >= needClickNum * 1f / maxClickNum)
        {
            PlayerPrefs.SetInt("lhb", 1);
            int index = transform.GetSiblingIndex();
            transform.parent.Find("levelBoxObj").gameObject.SetActive(true);
            // Places the box directly after this screen among its siblings so it draws above it.
            transform.parent.Find("levelBoxObj").SetSiblingIndex(index + 1);
        }
    }
    public void hbtxBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("newHBTXObj").gameObject.SetActive(true);
    }
    public void taskBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("taskObj").gameObject.SetActive(true);
    }

    /// <summary>
    /// 跳转大转盘
    /// </summary>
    public void turntableBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("turntableObj").gameObject.SetActive(true);
    }
    /// <summary>
    /// 跳转 兑换 页面
    /// </summary>
    public void exchangeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("exchangeObj").gameObject.SetActive(true);
    }


    private bool isFinish()     //判断是否完成
    {
        // Logs both arrays each check; only the second loop decides the result.
        for (int i = 0; i < rightAnswer.Length; i++)
        {
            print("rightAnswer:" + rightAnswer[i]);
            print("answerArr:" + answerArr[i]);
        }
        for (int i = 0; i < rightAnswer.Length; i++)
        {
            // Any slot that differs, including a still-empty one, means the idiom is not complete.
            if (rightAnswer[i] != answerArr[i])
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 现金选项播放广告
    /// </summary>
    public void xjxx()
    {
        // Records in "sptj" which reward this video is for before showing it.
        PlayerPrefs.SetString("sptj", "xjxx");
        TopOn.instance.vidSce.showVideo();
    }
    public void xjxxjl(AnyThinkAds.Api.ATCallbackInfo callbackInfo)
    {
        //存入广告信息
        int ad_firm = callbackInfo.network_firm_id;  //渠道
        string ad_id = callbackInfo.network_placement_id;
        double ad_cost_price = callbackInfo.adsource_price;   //ecpm
        double ad_get_price = callbackInfo.publisher_revenue;
        string reward_custom_data = callbackInfo.reward_custom_data;
        LitJson.JsonData json = new LitJson.JsonData();
        json["network_firm_id"] = ad_firm;
        json["network_placement_id"] = ad_id;
        json["adsource_price"] = ad_cost_price;
        json["publisher_revenue"] = ad_get_price;
        json["liudehua"] = reward_custom_data;
        WxApi.vedioReward(json, (JsonData s) =>
        {
            if (s["code"].ToString() == "0")
            {
                // On success the coin reward is stored under "toReward" and the reward popup
                // opens; otherwise the server message shows for one second.
                PlayerPrefs.SetInt("toReward", Convert.ToInt32(s["data"]["reward_virtual_coin"].ToString()));
                transform.parent.Find("rewardObj").gameObject.SetActive(true);
            }
            else
            {
                NWLoading.instance.showTip(s["msg"].ToString());
                Invoke("hideTip", 1.0f);
            }
        });
    }

    public void spxx()
    {
        // Records in "sptj" that the video is for the fragment reward.
        PlayerPrefs.SetString("sptj", "spxx");
        TopOn.instance.vidSce.showVideo();
    }

    public void spxxjl(AnyThinkAds.Api.ATCallbackInfo callbackInfo)
    {
        //存入广告信息
        int ad_firm = callbackInfo.network_firm_id;  //渠道
        string ad_id = callbackInfo.network_placement_id;
        double ad_cost_price = callbackInfo.adsource_price;   //ecpm
        double ad_get_price = callbackInfo.publisher_revenue;
        string reward_custom_data = callbackInfo.reward_custom_data;
        LitJson.JsonData json = new LitJson.JsonData();
        json["network_firm_id"] = ad_firm;
        json["network_placement_id"] = ad_id;
        json["adsource_price"] = ad_cost_price;
        json["publisher_revenue"] = ad_get_price;
        json["liudehua"] = reward_custom_data;
        // Claims activity task "7" with the ad data; on success the returned voucher count is
        // stored under "getSP" and the jigsaw reward popup opens.
        WxApi.activityTaskReward("7", json, (JsonData s) =>
        {
            Debug.Log("voucher:" + PlayerPrefs.GetInt("voucher", 0).ToString());
            if (s["code"].ToString() == "0")
            {
                PlayerPrefs.SetInt("getSP", Convert.ToInt32(s["data"]["task_voucher"].ToString()));
                transform.parent.Find("jigsawRewardObj").gameObject.SetActive(true);
            }
            else
            {
                NWLoading.instance.showTip(s["msg"].ToString());
                Invoke("hideTip", 1.0f);
            }
        });
    }

    public void signBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("signObj").gameObject.SetActive(true);
    }
    public void settingBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("settingObj").gameObject.SetActive(true);
    }
    public void xetxBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("mywalletObj").gameObject.SetActive(true);
    }
    public void txBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("DEHBTXObj").gameObject.SetActive(true);
    }

    private void hideTip()
    {
        // Called by name through Invoke after each failed reward request.
        NWLoading.instance.HideTip();
    }

}
