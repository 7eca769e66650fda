/*
 * Drives a prize-exchange panel in which players collect fragments ("voucher" in PlayerPrefs)
 * toward a selected prize. On enable it resets the daily fragment-claim count when the day has
 * changed, fills the panel's slots from the goods data held in WxApi, and builds the rules text.
 * The change-prize and claim-fragment buttons store a tag under "sptj" and then show a TopOn
 * rewarded video. The matching reward handlers, changSpjl and getJigsawjl, send the ad data to the
 * server through WxApi and refresh the panel from the reply. State is shared through the
 * PlayerPrefs keys "getSPTimes", "voucher", "goodId", "sptj" and "getSP".
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using AnyThinkAds.Api;
using LitJson;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;

public class ExchangeUI : MonoBehaviour
{
    /// <summary>
    /// Children of content are positional: child 0 is the selected-prize slot, child 1 the daily
    /// fragment-claim card, and children from index 2 on receive the other goods.
    /// </summary>
    public Transform content;
    Transform kuang;
    Transform kuang1;
    Transform kuang2;
    Transform kuang3;
    /// <summary>
    /// Caches the first four children of content, so content needs at least four children or
    /// GetChild throws; Unity runs Awake before the first OnEnable, so the cache is ready there.
    /// </summary>
    private void Awake()
    {
        kuang = content.GetChild(0);
        kuang1 = content.GetChild(1);
        kuang2 = content.GetChild(2);
        kuang3 = content.GetChild(3);
    }

    private void OnEnable()
    {
       
        // The key falls back to 5 when it is missing, so a new player and a new day both start
        // with five claims.
        if(!Utility.isgetSPSameDay())
        {
            PlayerPrefs.SetInt("getSPTimes", 5);
        }
        kuang1.Find("rest").Find("restNum").GetComponent<Text>().text = "" + PlayerPrefs.GetInt("getSPTimes",5);

        InitReward();
        textInit();
    }


    //初始化商品
    public void InitReward()
    {
        
        // j is the next free content slot for a non-selected good and starts at 2 because slots 0
        // and 1 are reserved. For three goods with the selected one in the middle, the first good
        // fills child 2, the middle one fills kuang and the third fills child 3. Content needs one
        // child per unselected good.
        int j = 2;
        
        // With no prize chosen, the chooser panel opens and every slot keeps its old contents.
        if (!WxApi.is_select_good)
        {
            transform.parent.Find("chooseRewardObj").gameObject.SetActive(true);
            return;
        }
        
        for (int i = 0; i < WxApi.shopActivityGoodListData.Count; i++)
        {

            // Ids are compared by their string form, so a number and a string holding the same
            // digits match.
            if ("" + WxApi.shopActivityGoodListData[i]["goods_id"] == "" + WxApi.default_good["goods_id"])
            {
                kuang.Find("rewardName").GetComponent<Text>().text = "" + WxApi.default_good["goods_name"];
                string url = "" + WxApi.default_good["goods_img"];
                Network._instance.loadNWPic(url, kuang.Find("rewardPic").gameObject, false);
                kuang.Find("desc").GetComponent<Text>().text = "" + WxApi.default_good["desc"];
                kuang.Find("sp").Find("haveNum").GetComponent<Text>().text = PlayerPrefs.GetInt("voucher",0).ToString();
                kuang.Find("sp").Find("needNum").GetComponent<Text>().text = "/" + WxApi.default_good["voucher"];
                kuang.Find("sp").Find("peopleNum").GetComponent<Text>().text = "" + WxApi.default_good["check_user_num"] + "人正在努力收集中";
                // Progress is held vouchers divided by the entry's required vouchers: 30 of 120
                // gives a fillAmount of 0.25.
                kuang.Find("sp").Find("progress").Find("progressBack").GetComponent<Image>().fillAmount = PlayerPrefs.GetInt("voucher", 0) * 1.0f / Convert.ToInt32("" + WxApi.shopActivityGoodListData[i]["voucher"]);
                // The same ratio times 100 in the "00.00" format, so 30 of 120 reads "25.00%" and
                // 6 of 120 reads "05.00%".
                kuang.Find("sp").Find("progress").Find("progressNum").GetComponent<Text>().text = (PlayerPrefs.GetInt("voucher", 0) * 1.0f / Convert.ToInt32("" + WxApi.shopActivityGoodListData[i]["voucher"]) * 100).ToString("00.00") + "%";
                kuang.Find("spId").GetComponent<Text>().text = "" + WxApi.default_good["goods_id"];

            }
            else
            {
                print(j);
                content.GetChild(j).Find("rewardName").GetComponent<Text>().text = "" + WxApi.shopActivityGoodListData[i]["goods_name"];
                string url = "" + WxApi.shopActivityGoodListData[i]["goods_img"];
                Network._instance.loadNWPic(url, content.GetChild(j).Find("rewardPic").gameObject, false);
                content.GetChild(j).Find("desc").GetComponent<Text>().text = "" + WxApi.shopActivityGoodListData[i]["desc"];
                content.GetChild(j).Find("needSP").GetChild(0).GetComponent<Text>().text = "x" + WxApi.shopActivityGoodListData[i]["voucher"];

                content.GetChild(j).Find("peopleNum").GetComponent<Text>().text = "" + WxApi.shopActivityGoodListData[i]["check_user_num"] + "人选择";
                content.GetChild(j).Find("spId").GetComponent<Text>().text = "" + WxApi.shopActivityGoodListData[i]["goods_id"];
                // The id is copied into a local inside the loop, so each button's lambda keeps its
                // own good's id.
                int spId = Convert.ToInt32("" + WxApi.shopActivityGoodListData[i]["goods_id"]);
                // Listeners are cleared first because InitReward runs on every enable and after
                // each prize change, and old handlers would otherwise pile up.
                content.GetChild(j).Find("changeBtn").GetComponent<Button>().onClick.RemoveAllListeners();
                content.GetChild(j).Find("changeBtn").GetComponent<Button>().onClick.AddListener(() => {
                    changeSp(spId);
                });
                j += 1;
            }
        }
    }


    /// <summary>
    /// Tags the video as "changeSp" and stores the good id under "goodId", where changSpjl reads it
    /// back.
    /// </summary>
    void changeSp(int goodId)
    {
        PlayerPrefs.SetString("sptj", "changeSp");
        TopOn.instance.vidSce.showVideo();
        PlayerPrefs.SetInt("goodId", goodId);
    }

    //切换商品广告
    public void changSpjl(ATCallbackInfo callbackInfo)
    {
        // Copies the ad network id, placement id, source price and publisher revenue into a JSON
        // object. resultReward sends it with type 0 and only logs the reply.
        int topon_firm_id = callbackInfo.network_firm_id;
        //代码位ID TOPON
        string topon_placement_id = callbackInfo.network_placement_id;
        //广告来源方价格
        double adsource_price = callbackInfo.adsource_price;
        //预估收益（广告来源方抽成之后的价格）
        double forecast_price = callbackInfo.publisher_revenue;
        JsonData js = new JsonData();
        js["network_firm_id"] = topon_firm_id;
        js["network_placement_id"] = topon_placement_id;
        js["adsource_price"] = adsource_price;
        js["publisher_revenue"] = forecast_price;
        WxApi.resultReward(0, js, (s) =>
        {
            Debug.Log("切换商品广告参数:"+s.ToJson());
        });
        // Reads -1 when no id is stored.
        int goodId = PlayerPrefs.GetInt("goodId",-1);
        
        SoundMgr._instance.PlaySound("Button");       
       
        // Asks the server to change to the stored good. When the code is "0", it fetches the
        // default good for the activity id, then redraws the slots and calls GameUI.InitDH.
        WxApi.changeGoods(goodId, 3, null,
            (s) =>
            {
                if ("" + s["code"] == "0")
                {

                    WxApi.getDefaultGood(Convert.ToInt32("" + WxApi.shopActivityConfigData["id"]), (a) =>
                    {

                        InitReward();
                        transform.parent.Find("gameObj").GetComponent<GameUI>().InitDH();

                    });

                }
                // The server message is shown for any reply, success or not, and hidden after one
                // second.
                NWLoading.instance.showTip("" + s["msg"]);
                Invoke("hideTip", 1);
                // Clears the stored id so a later reward cannot reuse it.
                PlayerPrefs.SetInt("goodId", -1);

            });

    }

    //初始化文本
    void textInit()
    {
        //活动规则
        string hdgzd = Utility.getValueWithKey("front_activity_condition");





        //获取抽奖奖品
       
        Utility.getRewardList();

        // Builds Unity rich text: the headings use size and bold tags, and each paragraph is
        // indented by six non-breaking spaces.
        string activity_ruleTxt = "<size=60><b>活动规则</b></size>\u00a0\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a0" + "参加本活动前,请用户仔细阅读本活动规则及相关条款。凡参与本活动,则视用户已阅读、理解并同意本活动规则(包括活动参与条件、活动奖品和说明、活动参与方式及注意事项等在内)的全部内容。\n";

        activity_ruleTxt += "<size=60><b>活动规则</b></size>\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a0" + ""+hdgzd +"\n";
        activity_ruleTxt += "<size=60><b>活动奖品及说明</b></size>\n";

        // Each entry of Utility.rewardList becomes one indented line under the prize heading; this
        // list is read right after Utility.getRewardList is called.
        for (int i = 0; i < Utility.rewardList.Count; i++)
        {
            activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a0" + "" + Utility.rewardList[i];
            activity_ruleTxt += "\n";
        }
        activity_ruleTxt += "<size=60><b>活动参与方式</b></size>\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a01.用户获得虚拟道具后请根据提示及时使用。\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a02.用户可通过每日观看视频、参与游戏概率获得拼图碎片,具体获得概率及次数以产品内具体页\n面显示为准。观看视频每个用户每天最多可获得5\n个拼图碎片。\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a03.用户集齐所选奖品对应需要拼图碎片数,即可兑换对应奖品,颜色随机。每个用户最多兑换\n个奖品。\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a04.用户集齐奖品所需拼图碎片后,需在本活动结束前,在本产品页面指定位置点击兑换,并同时准确填写收货信息(姓名、手机号码、收货地址和身份证号码等,具体以相应页面显示为准,用户需提供中国大陆地区的电话和收货地址),客服将在3个工作日内与中奖用户联系确认收货信息,确认无误后将以快递方式将奖品发放到用户手中。用户点击兑换,但未完整填写收货信息的,视为未兑换。用户在集齐奖品所需拼图碎片后3天內未点击兑换并填写完整收货信息的,视为放弃领奖,本产品概不以其他形式补偿。用户需确保填写的收货信息准确无误,若因用户提供的收货信息错误、无效等导致用户未收到奖品的损失由用户自行承担,本产品概不以其他形式补\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a05.如用户中途因任何原因卸载本产品客户端,则此前已获得的拼图碎片及奖品都将清零。本活动结束后,未兑换的拼图碎片将清零。\n";

        activity_ruleTxt += "<size=60><b>注意事项</b></size>\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a01.为遵守国家关于代扣代缴个人所得税的相关规定,用户获得奖品后需提供身份信息以便本产品进行个人所得税的代扣代缴,需提供的具体身份信息以相应兑奖页面显示的信息为准。若用户不提供该等信息,本产品有权拒绝向用户发放奖品,请理解本产品无需进行赔偿或补偿。\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a02.同一终端设备、同一手机号、同一微信号或同用户ID等均视为同一用户\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a03.用户不得以任何不正当手段或舞弊方式参与本活动。一经发现,本产品有权采取限制登录、封禁账号、撤销参与活动及获奖资格、限制再次注册使用等措施,本产品有权收回用户已经获得的任何权益、追讨与奖品等价值的金额,并保留追究该用户责任的权利。如因此给用户造成损失本产品不进行任何赔偿或补偿。不正当手段及舞弊行为包括但不限于:下载非官方客户端;使用模拟器、插件、外挂等非法工具扫码、下载、安装、注册、登录、贈与、领取积分、现金或提现;注册多个账号;篡改设备数据;恶意牟利等扰乱本产品秩序;使用插件、外挂、系统或第三方工具对本产品及本活动进行干扰、破坏、修改或施加其他影响及本产品认为的其他不正当手段。\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a04.如出现不可抗力或情势变更的情况(包括重大灾害事件、活动受政府机关指令需要停止举办或调整的、活动遭受严重网络攻击或因系统故障等)导致本活动需要停止或调整的,请理解本产品无需进行赔偿或补偿,亦无需为此承担任何法律责任。活动期间,因用户操作不当或用户所在地区网络故障、电信运营商故障、第三方其他平台限制等非本产品所能控制的原因导致的用户无法参与活动或参与失败,请理解本产品无需进行赔偿或补偿,亦无需为此承担任何法律责任。\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a05.用户理解并同意本活动为抽奖式活动,奖品数量将根据参与用户数来确定,请理性参与,本产品对于恶意投诉、举报、诋毀的行为将依法采取法律手段。\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a06.如因第三方通过各种不正当手段攻击、篡改,对本产品及本活动进行干扰、破坏、修改或施加其他影响或系统故障致使奖励发放发生错误、用户无法参与或参与失败的,用户理解并同意本产品无需进行赔偿或补偿,亦无需为此承担任何法律责任\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a07.请用户务必通过本产品手机官方客户端参与本活动。任何第三方以本产品的名义宣称或从事类似活动、恶意通知用户中奖等造成用户损失的请理解本产品无需进行赔偿或补偿,亦无需为此承担任何法律责任\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a08.在法律允许的范围内,本产品有权对本活动规则进行调整,相关调整将公布在活动规则页面上,并于公布时生效,用户如拒绝前述调躉,请停止参与调整后的活动。\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a09任何人不应利用本活动进行任何违法行为,对于本产品用户,一经发现,本产品有权取消此用户参与本活动的资格、收回所有奖品。如其行为构成犯罪,本产品有权移交相应司法机关处理。如因其行为给本产品造成损失,还应承担赔偿责任\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a010.本产品的《用户协议》和《隐私政策》同样适用于本活动,本活动规则及相关条款与《用户协议》和《隐私政策》相冲突的,以本活动规则及相关条款为准。\n";
        activity_ruleTxt += "\u00a0\u00a0\u00a0\u00a0\u00a0\u00a011.本活动及活动奖品由本产品提供,与奖品生产公司无关";
        // The text goes to bg/rule/Panel/Text under this object, so that path must exist.
        transform.Find("bg").Find("rule").Find("Panel").Find("Text").GetComponent<Text>().text = activity_ruleTxt;



    }

    //规则查看按钮
    public void ruleBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        // Shows the rules overlay; ruleBackBtnCB hides the same object.
        transform.Find("bg").Find("rule").gameObject.SetActive(true);
    }

    //规则返回按钮
    public void ruleBackBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.Find("bg").Find("rule").gameObject.SetActive(false);
    }

    //领取碎片
    public void getJigsawBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        // Blocks the claim once the day's count reaches zero and shows a tip for one second.
        if (PlayerPrefs.GetInt("getSPTimes",5) <= 0)
        {

            NWLoading.instance.showTip("今日碎片已领取完，请明天再来");
            Invoke("hideTip", 1);
            return;

        }
        // Tags the video as "lpt" before showing it.
        PlayerPrefs.SetString("sptj", "lpt");
        TopOn.instance.vidSce.showVideo();
    }


    /// <summary>
    /// Sends the ad data plus reward_custom_data to activity task "4". When the reply arrives, it
    /// lowers the claim count, refreshes the counts and progress of the selected prize, stores the
    /// reply's task_voucher under "getSP" and opens the fragment reward panel.
    /// </summary>
    public void getJigsawjl(ATCallbackInfo callbackInfo)
    {
        int topon_firm_id = callbackInfo.network_firm_id;
        //代码位ID TOPON
        string topon_placement_id = callbackInfo.network_placement_id;
        //广告来源方价格
        double adsource_price = callbackInfo.adsource_price;
        //预估收益（广告来源方抽成之后的价格）
        double forecast_price = callbackInfo.publisher_revenue;
        string reward_custom_data  = callbackInfo.reward_custom_data;
        JsonData js = new JsonData();
        //广告平台ID
        js["network_firm_id"] = topon_firm_id;
        //广告位ID
        js["network_placement_id"] = topon_placement_id;
        //广告来源价格
        js["adsource_price"] = adsource_price;
        //广告来源分成后的价格
        js["publisher_revenue"] = forecast_price;
        js["liudehua"] = reward_custom_data;
        // The count is read before the request, and the reply callback decrements this captured
        // value.
        int time = PlayerPrefs.GetInt("getSPTimes", 5);
        WxApi.activityTaskReward("4", js, (s) =>
        {
            time--;
            PlayerPrefs.SetInt("getSPTimes", time);
            kuang1.Find("rest").Find("restNum").GetComponent<Text>().text = "" + PlayerPrefs.GetInt("getSPTimes",5);
            kuang.Find("sp").Find("haveNum").GetComponent<Text>().text = PlayerPrefs.GetInt("voucher", 0).ToString();
            // needNum holds "/" plus the requirement, written by InitReward, so Remove(0, 1) turns
            // "/120" into 120. InitReward must therefore have filled that slot, or the conversion
            // throws.
            int s1 = Convert.ToInt32(kuang.Find("sp").Find("needNum").GetComponent<Text>().text.Remove(0, 1));
            // The same progress ratio as in InitReward, using the required count parsed from the
            // label.
            kuang.Find("sp").Find("progress").Find("progressBack").GetComponent<Image>().fillAmount = PlayerPrefs.GetInt("voucher", 0) * 1.0f / (s1);
            kuang.Find("sp").Find("progress").Find("progressNum").GetComponent<Text>().text = (PlayerPrefs.GetInt("voucher", 0) * 1.0f / (s1) * 100).ToString("0.00") + "%";
            Debug.Log("voucher:" + PlayerPrefs.GetInt("voucher", 0));
            // Stores the fragment count from the reply's data.task_voucher under "getSP".
            PlayerPrefs.SetInt("getSP", Convert.ToInt32("" + s["data"]["task_voucher"]));
            transform.parent.Find("jigsawRewardObj").gameObject.SetActive(true);
        });

    }

    public void jigsawDetailBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");

        // Opens the fragment-detail panel, a sibling of this object.
        transform.parent.Find("jigsawDetailObj").gameObject.SetActive(true);
    }



    public void backBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        // Hides this panel and the prize chooser together, so the chooser does not stay open on
        // its own.
        gameObject.SetActive(false);
        transform.parent.Find("chooseRewardObj").gameObject.SetActive(false);

    }
    /// <summary>
    /// Called only through Invoke("hideTip", 1), which looks it up by name, so renaming it breaks
    /// both tip timers.
    /// </summary>
    void hideTip()
    {

        NWLoading.instance.HideTip();
    }


    // Update is called once per frame
    void Update()
    {

    }
}
