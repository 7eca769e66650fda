/*
 * Runs a prize-wheel panel. On enable it passes a configured chance and a random roll to
 * showInterstitialAd, gives each wheel slot a sprite from WxApi.rewardListData, shows the cash and
 * coin balances and shows the spins left today. Pressing the spin button plays a rewarded video.
 * zpjl takes ad callback info, sends it to WxApi.getReward, turns the table to the returned prize
 * slot, and three seconds later calls Rec or Rec2 to end the spin. The isStart flag and the
 * PlayerPrefs key "tabletimes" are the state shared across these steps.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;
using AnyThinkAds.Api;

public class TurntableUI : MonoBehaviour {

    /// <summary>
    /// Exchange rate read in Awake; here it feeds only the print in OnEnable, since cashInit reads
    /// its own local copy.
    /// </summary>
    private float rate=100;
    /// <summary>
    /// Spins left today, mirrored from PlayerPrefs "tabletimes"; at zero or below the spin button
    /// is disabled and switched to the zp_btn_3 sprite.
    /// </summary>
    private int times;
    /// <summary>
    /// Set when a spin tween starts and cleared by Rec or Rec2 three seconds later; CJPointUp
    /// refuses to start a video while it is set.
    /// </summary>
    private bool isStart;
    /// <summary>
    /// The rotating wheel, whose children are the prize slots that OnEnable skins.
    /// </summary>
    private Transform table;

    void Awake () {
        // Awake runs before the first OnEnable, so the rate is already set when OnEnable prints
        // it.
        rate = System.Convert.ToSingle(Utility.getValueWithKey("front_exchange_rate"));
        table = transform.Find("turntable").Find("table");
    }

    void OnEnable () {
        //自家插屏广告的几率
        int zijia_rate = System.Convert.ToInt32(Utility.getValueWithKey("front_popup_chaping_chance"));
        // Random.Range with ints excludes the upper bound, so the roll is 1 to 100; both it and
        // the configured chance go to showInterstitialAd.
        int pt_rate = Random.Range(1, 101);
        //延迟时间
        float wait = System.Convert.ToSingle(Utility.getValueWithKey("front_popup_chaping_time")) / 1000f;
        //准备打开插屏广告
        TopOn.instance.intSce.showInterstitialAd(zijia_rate, pt_rate, wait);

        // Slot i is paired with entry i of rewardListData, so the list needs at least as many
        // entries as the table has children; the three named prizes get zp_hb_1 to zp_hb_3 and any
        // other name gets zp_hb_4.
        for(int i=0; i<table.childCount; ++i){
            if(WxApi.rewardListData[i]["name"].ToString()=="少量红包"){
                table.GetChild(i).GetComponent<Image>().sprite = Resources.Load("Textures/TurnTable/zp_hb_1", typeof(Sprite)) as Sprite;
            }else if(WxApi.rewardListData[i]["name"].ToString()=="中量红包"){
                table.GetChild(i).GetComponent<Image>().sprite = Resources.Load("Textures/TurnTable/zp_hb_2", typeof(Sprite)) as Sprite;
            }else if(WxApi.rewardListData[i]["name"].ToString()=="大量红包"){
                table.GetChild(i).GetComponent<Image>().sprite = Resources.Load("Textures/TurnTable/zp_hb_3", typeof(Sprite)) as Sprite;
            }else{
                table.GetChild(i).GetComponent<Image>().sprite = Resources.Load("Textures/TurnTable/zp_hb_4", typeof(Sprite)) as Sprite;
            }
        }

        print("rate"+rate);
        myMoneyInit();
        cashInit();
        int tb_total = System.Convert.ToInt32(WxApi.zplimitData["total_num"].ToString());
        // On a new day the counter is refilled to the full total_num before it is read; on the
        // same day the saved count carries over.
        if(!Utility.isZPSameDay())
            PlayerPrefs.SetInt("tabletimes", tb_total);
        times = PlayerPrefs.GetInt("tabletimes",tb_total);
        // Child 1 of "rest" shows the remaining count and child 0 the total, giving for example
        // "3" and "/5".
        transform.Find("turntable").Find("rest").GetChild(1).GetComponent<Text>().text = times.ToString();
        transform.Find("turntable").Find("rest").GetChild(0).GetComponent<Text>().text = "/" + tb_total.ToString();
        if (times <= 0)
        {
            transform.Find("turntable").Find("CJButton").GetComponent<Button>().interactable = false;
            transform.Find("turntable").Find("CJButton").GetComponent<Image>().sprite = Resources.Load("Textures/TurnTable/zp_btn_3", typeof(Sprite)) as Sprite;
        }
        // Freezes the pan animation while idle; Rec and Rec2 set its speed back to 1 after a spin.
        transform.Find("turntable").Find("pan").GetChild(0).GetComponent<Animator>().speed=0.0f;
    }

    public void myMoneyInit(){
        transform.Find("tx").GetChild(0).Find("moneyNum").GetComponent<Text>().text=PlayerPrefs.GetFloat("cash").ToString("0.00")+"元";
    }

    /// <summary>
    /// Converts the coin balance to money, shows it, then picks between a "can withdraw" frame and
    /// a "still short by" prompt from the withdrawal tiers.
    /// </summary>
    public void cashInit(){
        int diamond = PlayerPrefs.GetInt("virtual_coin");
        int rate = System.Convert.ToInt32(Utility.getValueWithKey("front_exchange_rate"));
        // Float division, e.g. 1500 coins at rate 100 gives 15.00.
        float myCash = diamond*1f/rate;

        float lessMoney = 0;

        transform.Find("tx").GetChild(1).Find("moneyNum").GetComponent<Text>().text = (PlayerPrefs.GetInt("virtual_coin")*1.0f/rate).ToString("0.00")+"元";

        float targetMoney = 0;

        bool canRec = false;
        // A tier is reachable when it still has withdrawals left (limit_num above 0) and its
        // amount is within myCash; the first such tier ends the search.
        for(int i=0; i<WxApi.jstxWithdrawListData.Count; ++i)
        {
            int total = System.Convert.ToInt32(WxApi.jstxWithdrawListData[i]["limit_num"].ToString());
            targetMoney = System.Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());
            if(total>0 && myCash>=targetMoney){
                canRec = true;
                break;
            }
        }
        //得到可提现的最少金额
        if(canRec){     //可以提现
            // The reachable state swaps the frame to zjm_dk_ts4 and hides both prompt texts, which
            // the else branch shows again.
            transform.Find("tx").GetChild(1).Find("kuang").GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dk_ts4", typeof(Sprite)) as Sprite;
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").gameObject.SetActive(false);
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").gameObject.SetActive(false);
        }else{
            // Takes the first tier in list order whose amount exceeds myCash; with tiers 0.3, 1, 5
            // and myCash 0.8, lessMoney is 1 and the prompt shows 0.20.
            for(int i=0; i<WxApi.jstxWithdrawListData.Count; ++i)
            {
                if(System.Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString())>myCash)
                {
                    lessMoney = System.Convert.ToSingle(WxApi.jstxWithdrawListData[i]["amount"].ToString());
                    break;
                }
            }

            transform.Find("tx").GetChild(1).Find("kuang").GetComponent<Image>().sprite = Resources.Load("Textures/Start/zjm_dk_ts3", typeof(Sprite)) as Sprite;
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").gameObject.SetActive(true);
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").gameObject.SetActive(true);
            // Unity rich text bolds and colours the shortfall.
            transform.Find("tx").GetChild(1).Find("kuang").Find("restNum").GetComponent<Text>().text = "还差<b><color=#fc3d59>"+(lessMoney-myCash).ToString("0.00")+"</color></b>";
            transform.Find("tx").GetChild(1).Find("kuang").Find("totalNum").GetComponent<Text>().text = "即可提现";
        }
    }

    void OnDisable () {
    }

    /// <summary>
    /// Moves the button's children down 20 units; CJPointCancel moves them up by the same amount,
    /// so the offsets balance only when the calls are paired.
    /// </summary>
    public void CJPointDown () {
        Transform button = transform.Find("turntable").Find("CJButton");
        for (int i = 0; i < button.childCount; i++) {
            button.GetChild(i).localPosition -= new Vector3(0, 20, 0);
        }
    }

    public void CJPointUp () {
        // A spin can start only while the button is enabled and no spin is running; "zp" is stored
        // under "sptj" before the rewarded video is shown.
        if (transform.Find("turntable").Find("CJButton").GetComponent<Button>().interactable && !isStart) {
            SoundMgr._instance.PlaySound("Button");
            PlayerPrefs.SetString("sptj","zp");
            TopOn.instance.vidSce.showVideo();
        }
    }

    /// <summary>
    /// Copies the callback's network, placement, price, revenue and custom data into a JSON object
    /// for WxApi.getReward; all wheel changes happen in the response callback.
    /// </summary>
    public void zpjl(ATCallbackInfo callbackInfo)
    {
        int network_firm_id = callbackInfo.network_firm_id;
        string network_placement_id = callbackInfo.network_placement_id;    
        double adsource_price = callbackInfo.adsource_price;
        double publisher_revenue = callbackInfo.publisher_revenue;
        string reward_custom_data = callbackInfo.reward_custom_data;

        JsonData jsonData = new JsonData();
        jsonData["network_firm_id"] = network_firm_id;
        jsonData["network_placement_id"] = network_placement_id;     
        jsonData["adsource_price"] = adsource_price;
        jsonData["publisher_revenue"] = publisher_revenue;
        jsonData["liudehua"] = reward_custom_data; 

        Debug.Log("cccccccccccinfo:" + callbackInfo.reward_custom_data);
        Debug.Log("callbackInfo" + callbackInfo.network_firm_id.ToString() + ";" + callbackInfo.network_placement_id + ";" + callbackInfo.adsource_price.ToString() + ";" + callbackInfo.publisher_revenue.ToString());

        WxApi.getReward(jsonData, (JsonData callbackData) =>{
            print("获奖:"+callbackData);
            //抽奖抽到的下标，如果没有中奖就是最后一个
            if(callbackData["code"].ToString() == "0")
            {
                // The slot defaults to 0. It becomes 6 when zero coins are won; otherwise it is
                // the index of the list entry whose name matches the returned prize, and stays 0
                // if no name matches.
                int tempIndex = 0;
                if(callbackData["data"]["activity_virtual_coin"].ToString()=="0")
                {
                    tempIndex = 6;
                }
                else
                {
                    for(int i = 0; i<WxApi.rewardListData.Count; i++)
                    {
                        if(callbackData["data"]["prize"]["name"].ToString() == WxApi.rewardListData[i]["name"].ToString())
                        {
                            print("name:"+callbackData["data"]["prize"]["name"].ToString());
                            tempIndex = i;
                            print("tempIndex:"+tempIndex);
                            break;
                        }
                    }
                }
                //记录转盘抽奖的次数
                int _i = PlayerPrefs.GetInt("turnTimes",0);
                PlayerPrefs.SetInt("turnTimes",_i+1);

                transform.Find("turntable").Find("pan").GetChild(0).GetComponent<Animator>().speed=0.0f;
                // Resetting to 0 degrees first makes the end angle depend only on tempIndex, not
                // on where the last spin stopped.
                transform.Find("turntable").Find("table").eulerAngles = new Vector3(0,0,0);

                isStart = true;
                // Eight full turns plus 45 degrees per slot over 3 seconds; for tempIndex 2 the
                // target is 90 + 2880 = 2970, and FastBeyond360 keeps the full turns.
                transform.Find("turntable").Find("table").DORotate(new Vector3(0, 0, 45*tempIndex+8*360), 3.0f, RotateMode.FastBeyond360);
                // The Invoke delay matches the tween length, so Rec or Rec2 fires as the wheel
                // stops; only a coin win stores toReward and opens rewardObj.
                if(callbackData["data"]["activity_virtual_coin"].ToString()=="0")
                {
                    Invoke("Rec2", 3.0f);
                }
                else
                {
                    PlayerPrefs.SetInt("toReward", System.Convert.ToInt32(callbackData["data"]["activity_virtual_coin"].ToString()));
                    Invoke("Rec", 3.0f);

                    // Remaining spins come from the server's total_num minus use_num, e.g. 5 - 2 =
                    // 3; the zero-coin branch leaves the stored count unchanged.
                    int total = System.Convert.ToInt32(callbackData["data"]["limit_info"]["total_num"].ToString());
                    int use = System.Convert.ToInt32(callbackData["data"]["limit_info"]["use_num"].ToString());
                    int cha = total - use;
                    Debug.Log("total:"+total.ToString() + "use:"+use.ToString() + "rest:"+cha.ToString());
                    PlayerPrefs.SetInt("tabletimes",cha);
                    transform.Find("turntable").Find("rest").GetChild(1).GetComponent<Text>().text = PlayerPrefs.GetInt("tabletimes").ToString();
                }
                // Re-reads the saved count, falling back to 20 if the key is absent, and locks the
                // button at zero as OnEnable does.
                times = PlayerPrefs.GetInt("tabletimes", 20);
                if (times <= 0)
                {
                    transform.Find("turntable").Find("CJButton").GetComponent<Button>().interactable = false;
                    transform.Find("turntable").Find("CJButton").GetComponent<Image>().sprite = Resources.Load("Textures/TurnTable/zp_btn_3", typeof(Sprite)) as Sprite;
                }
            }
            else
            {
                NWLoading.instance.showTip(callbackData["msg"].ToString());
                Invoke("tipHide", 1.0f);
            }
        });
    }

    void tipHide () {
        NWLoading.instance.HideTip();
    }

    public void CJPointCancel () {
        Transform button = transform.Find("turntable").Find("CJButton");
        for (int i = 0; i < button.childCount; i++) {
            button.GetChild(i).localPosition += new Vector3(0, 20, 0);
        }
    }

    /// <summary>
    /// Ends the spin, restarts the pan animation and opens the sibling rewardObj panel; Rec2 does
    /// the same without the panel.
    /// </summary>
    void Rec () {
        isStart = false;
        transform.Find("turntable").Find("pan").GetChild(0).GetComponent<Animator>().speed = 1;
        transform.parent.Find("rewardObj").gameObject.SetActive(true);
    }

    void Rec2()
    {
        isStart = false;
        transform.Find("turntable").Find("pan").GetChild(0).GetComponent<Animator>().speed = 1;
    }

    public void xetxBtnCB () {
        SoundMgr._instance.PlaySound("Button");
        // Opens the sibling mywalletObj panel; txBtnCB opens DEHBTXObj the same way.
        transform.parent.Find("mywalletObj").gameObject.SetActive(true);
    }

    public void txBtnCB () {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("DEHBTXObj").gameObject.SetActive(true);
    }

    public void CloseBtnCB () {
        SoundMgr._instance.PlaySound("Button");
        // The next activation runs OnEnable again, which refreshes the balances, the slot sprites
        // and the spin count.
        gameObject.SetActive(false);
    }
}
