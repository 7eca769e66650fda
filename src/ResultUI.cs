/*
 * Fills the level-complete screen with the level number, the idiom's answer, explanation and
 * source, a progress bar toward the next reward stage, and both wallet balances. Reward thresholds
 * come from Utility.levelList, with matching amounts in Utility.amountList; withdrawal stages come
 * from WxApi.jstxWithdrawListData. The fragment popup and the next-level video share one scheme: a
 * configured start level, an interval, and a saved target level that advances by the interval each
 * time it fires. The next-level button bumps the saved level, reports it and reloads the game
 * scene.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using AnyThinkAds.Api;

public class ResultUI : MonoBehaviour
{
    // Start is called before the first frame update
    void Start() {
        Init();
    }

    /// <summary>
    /// Runs on every activation, while Init runs once from Start. The video is preloaded here so it
    /// is ready when the next-level button is pressed.
    /// </summary>
    void OnEnable() {
        if (!TopOn.instance.vidSce.isReady()) {
            TopOn.instance.vidSce.loadVideo();
        }
        SoundMgr._instance.PlaySound("Congratulate");
        myMoneyInit();
        cashInit();
    }

    void Init() {
        int level = PlayerPrefs.GetInt("level", 1);
        transform.Find("level").Find("levelNum").GetComponent<Text>().text = level.ToString();//设置关卡数
        // idiomsListData is indexed by level - 1, so level 1 reads entry 0.
        transform.Find("kuang").Find("answer").GetComponent<Text>().text = WxApi.idiomsListData[level - 1]["answer"].ToString();//设置答案
        transform.Find("kuang").Find("explain").GetComponent<Text>().text = WxApi.idiomsListData[level - 1]["explain"].ToString();//设置解释
        transform.Find("kuang").Find("source").GetComponent<Text>().text = WxApi.idiomsListData[level - 1]["source"].ToString();//设置出处

        //提现阶段IDList排序从小到大
        int[] numArr = new int[WxApi.jstxWithdrawListData.Count];
        for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++) {
            numArr[i] = Convert.ToInt32(WxApi.jstxWithdrawListData[i]["stage_num"].ToString());
        }
        Array.Sort(numArr);

        // Index of the first threshold at or above the level; -1 means the level is past every
        // threshold, which hides the bar and the hint.
        int startLevelIndex = -1;//当前关卡处于那个关卡阶段
        for (int i = 0; i < Utility.levelList.Count; i++) {
            if (level <= Utility.levelList[i]) {
                startLevelIndex = i;
                break;
            }
        }
        //已经完成所有关卡时的处理，进度条消失
        if (startLevelIndex == -1) {
            transform.Find("progress").gameObject.SetActive(false);
            transform.Find("nextLevelBtn").Find("down").gameObject.SetActive(false);
        } else {
            float progressnum = 0f;//进度
            // In the last stage the labels show the previous and the last thresholds. For example,
            // with levelList [10,20,30] and level 25, the index is 2 and the labels are 20 and 30.
            // Since 25 is not below 20, progress is 25/30, about 0.83.
            if (startLevelIndex == Utility.levelList.Count - 1) {//当前位于关卡阶段最后一个的时候
                transform.Find("progress").Find("first").Find("levelNum").GetComponent<Text>().text = Utility.levelList[startLevelIndex - 1].ToString();
                transform.Find("progress").Find("second").Find("levelNum").GetComponent<Text>().text = Utility.levelList[startLevelIndex].ToString();
                //当前关卡刚刚进入该关卡阶段时
                if (level < Utility.levelList[startLevelIndex - 1]) {
                    progressnum = (level * 1f) / Utility.levelList[startLevelIndex - 1] * 0.5f;
                } else {
                    progressnum = (level * 1f) / Utility.levelList[startLevelIndex];
                }
            } else {
                // In any other stage the labels show this stage's threshold and the next one. With
                // [10,20,30] and level 5, the index is 0 and the labels are 10 and 20. Since 5 is
                // below 10, progress is 5/10*0.5 = 0.25.
                transform.Find("progress").Find("first").Find("levelNum").GetComponent<Text>().text = Utility.levelList[startLevelIndex].ToString();
                transform.Find("progress").Find("second").Find("levelNum").GetComponent<Text>().text = Utility.levelList[startLevelIndex + 1].ToString();
                //当前关卡刚刚进入该关卡阶段时
                if (level < Utility.levelList[startLevelIndex]) {
                    progressnum = (level * 1f) / Utility.levelList[startLevelIndex] * 0.5f;
                } else {
                    progressnum = (level * 1f) / Utility.levelList[startLevelIndex + 1];
                }
            }
            // A level equal to the first label pins the bar at exactly half.
            if (level == Convert.ToInt32(transform.Find("progress").Find("first").Find("levelNum").GetComponent<Text>().text)) {
                progressnum = 0.5f;
            }
            transform.Find("progress").Find("progressBack").GetComponent<Image>().fillAmount = progressnum;

            //下一关卡数计算
            int csStartLevelIndex = 0;
            int nextLevel = 0;
            float money = 0;
            // The strict comparison picks the first threshold above the level. With [10,20,30] and
            // level 10, nextLevel is 20, the money is amountList[1], and 10 levels are needed. If
            // no threshold is above the level, nextLevel stays 0 and the hint below is hidden.
            for (int i = 0; i < Utility.levelList.Count; i++) {
                if (level < Utility.levelList[i]) {
                    nextLevel = Utility.levelList[i];
                    csStartLevelIndex = i;
                    break;
                }
            }
            money = Utility.amountList[csStartLevelIndex];

            int needLevelNum = nextLevel - level;
            transform.Find("nextLevelBtn").Find("down").gameObject.SetActive(nextLevel != 0);
            // Rich-text tags highlight the remaining level count and the reward amount.
            transform.Find("nextLevelBtn").Find("down").Find("Text").GetComponent<Text>().text = "再通过<b><color=#fc3d59>" + needLevelNum + "</color></b>关\n即可获得<b><color=#fc3d59>" + money.ToString() + "</color></b>元红包";
        }
        isGetSP();
    }

    /// <summary>
    /// With an interval of 0, the fragment popup shows on every level from the start level on.
    /// Otherwise it shows only when the level equals the saved target_vi_level (which defaults to
    /// the start level), and the target then moves ahead by the interval. For example, start 5 and
    /// interval 3 fire at levels 5, 8 and 11.
    /// </summary>
    void isGetSP() {
        //下一关是否需要获得碎片
        int level = PlayerPrefs.GetInt("level", 1);
        int fragmentLevelStart = Convert.ToInt32(Utility.getValueWithKey("front_fragment_level_start"));
        int fragmentLevelIterval = Convert.ToInt32(Utility.getValueWithKey("front_fragment_level_interval"));
        int fragmentLevelChance = Convert.ToInt32(Utility.getValueWithKey("front_fragment_level_chance"));

        if (level >= fragmentLevelStart) {
            if (fragmentLevelIterval == 0) {
                transform.parent.Find("fragmentPopObj").gameObject.SetActive(true);
            } else {
                if (level == PlayerPrefs.GetInt("target_vi_level", fragmentLevelStart)) {
                    PlayerPrefs.SetInt("target_vi_level", level + fragmentLevelIterval);
                    transform.parent.Find("fragmentPopObj").gameObject.SetActive(true);
                }
            }
        }
    }

    //我的钱包初始化，ui显示红包余额
    public void myMoneyInit() {
        // The cash balance is shown with two decimals and the currency suffix.
        transform.Find("tx").GetChild(0).Find("moneyNum").GetComponent<Text>().text = PlayerPrefs.GetFloat("cash").ToString("0.00") + "元";
    }

    //我的钱包初始化，ui显示碎片余额
    public void cashInit() {
        int restMoney = PlayerPrefs.GetInt("virtual_coin");
        int coinChange = Convert.ToInt32(Utility.getValueWithKey("front_exchange_rate"));
        // Fragments convert to money by dividing by the exchange rate; for example, 1500 coins at
        // a rate of 10000 give 0.15.
        float yoursMoney = restMoney * 1f / coinChange;
        float left = 0f;
        transform.Find("tx").GetChild(1).Find("moneyNum").GetComponent<Text>().text = (PlayerPrefs.GetInt("virtual_coin") * 1f / coinChange).ToString("0.00") + "元";

        //以下是计算碎片提现额是否满额
        float leftLimit = 0f;//剩余提现需要的额度
        bool isFullMoney = false;//是否有满足的阶段要求即能提现阶段
        // A stage qualifies only if it still has withdrawals left (limit_num above 0) and its
        // amount is at most the converted balance. The first qualifying stage ends the scan.
        for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++) {
            int cjTimes = Convert.ToInt32(WxApi.jstxWithdrawListData[i]["limit_num"].ToString());//提现阶段次数
            leftLimit = Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());//碎片提现阶段低额
            if (cjTimes > 0 && yoursMoney >= leftLimit) {
                isFullMoney = true;
                break;
            }
        }
        if (isFullMoney) {
            transform.Find("tx").GetChild(1).Find("kuang").GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dk_ts4", typeof(Sprite)) as Sprite;
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").gameObject.SetActive(false);
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").gameObject.SetActive(false);
        } else {
            // Otherwise the first stage amount in list order that exceeds the balance becomes the
            // target for the shortfall text.
            for (int i = 0; i < WxApi.jstxWithdrawListData.Count; i++) {
                if (Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString()) > yoursMoney) {
                    left = Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());
                    break;
                }
            }
            transform.Find("tx").GetChild(1).Find("kuang").GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dk_ts3", typeof(Sprite)) as Sprite;
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").gameObject.SetActive(true);
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").gameObject.SetActive(true);
            // For example, a balance of 0.15 against a 0.30 stage shows a shortfall of 0.15.
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").GetComponent<Text>().text = "还差<b><color=#fc3d59>" + (left - yoursMoney).ToString("0.00") + "</color></b>";
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").GetComponent<Text>().text = "即可提现";

        }
    }

    public void NextLevelBtnCB() {
        SoundMgr._instance.PlaySound("Button");

        int level = PlayerPrefs.GetInt("level", 1);
        // Uses the same start, interval and target scheme as isGetSP, but stores its target under
        // "targetLevel". Before each video, "nextLevel" is recorded under sptj.
        int ScreenViStart = Convert.ToInt32(Utility.getValueWithKey("front_start_vi_level"));
        int ScreenViIterval = Convert.ToInt32(Utility.getValueWithKey("front_start_vi_interval_level"));

        if (level >= ScreenViStart) {
            if (ScreenViIterval == 0) {
                PlayerPrefs.SetString("sptj", "nextLevel");
                TopOn.instance.vidSce.showVideo();
            } else {
                print("level:"+level.ToString());
                print("targetLevel:"+PlayerPrefs.GetInt("targetLevel", ScreenViStart));
                if (level == PlayerPrefs.GetInt("targetLevel", ScreenViStart)) {
                    PlayerPrefs.SetInt("targetLevel", level + ScreenViIterval);
                    Debug.Log("dahsjkhakjfhkjhfkjwejf");
                    PlayerPrefs.SetString("sptj", "nextLevel");
                    TopOn.instance.vidSce.showVideo();
                }
            }
        }
        // The level is incremented and saved whether or not a video played. The report's callback
        // only logs, and the scene reload does not wait for it.
        level++;
        PlayerPrefs.SetInt("level", level);
        WxApi.levelCount(level, (s) => {
            Debug.Log("上报关卡成功");
        },0);
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
    }

    //点击下一关视频广告成功，调用服务端接口记录
    public void nextLeveljl(ATCallbackInfo callbackInfo) {
        // Copies the ad network, placement, price and revenue fields into JSON and sends them with
        // type 0 through resultReward; the response is only logged.
        int network_firm_id = callbackInfo.network_firm_id;
        string network_placement_id = callbackInfo.network_placement_id;
        double adsource_price = callbackInfo.adsource_price;
        double publisher_revenue = callbackInfo.publisher_revenue;
        LitJson.JsonData json = new LitJson.JsonData();
        json["network_firm_id"] = network_firm_id;
        json["network_placement_id"] = network_placement_id;
        json["adsource_price"] = adsource_price;
        json["publisher_revenue"] = publisher_revenue;
        WxApi.resultReward(0, json, (s) => {
            Debug.Log("下一关视频广告参数:" + s.ToJson());
        });
    }

    //点击我的钱包按钮
    public void xetxBtnCB() {
        SoundMgr._instance.PlaySound("Button");
        // Opens a sibling panel found under the same parent.
        transform.parent.Find("mywalletObj").gameObject.SetActive(true);
    }
    //点击提现按钮
    public void txBtnCB() {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("DEHBTXObj").gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update() {

    }
}
