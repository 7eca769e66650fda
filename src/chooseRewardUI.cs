/*
 * Lists reward goods from WxApi.shopActivityGoodListData and lets the player pick one after a
 * rewarded video. Awake fills one pre-built child of kuang/items per list entry, so the hierarchy
 * needs at least as many children as there are entries. A pick stores the goods id, tags the video
 * under sptj and shows it. chooseGoodjl takes the ad callback info and sends the choice through
 * WxApi.changeGoods. When the result code is 0, it fetches the default good and then refreshes the
 * exchange and game panels.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;

public class chooseRewardUI : MonoBehaviour
{
    /// <summary>
    /// Goods id of the last pick. chooseGoodjl sends it, so a pick must come before the ad
    /// callback.
    /// </summary>
    private int id;

    private void Awake()
    {
        for (int i = 0; i < WxApi.shopActivityGoodListData.Count; i++)
        {
            transform.Find("kuang").Find("items").GetChild(i).Find("name").GetComponent<Text>().text = WxApi.shopActivityGoodListData[i]["goods_name"].ToString();

            string picUrl = WxApi.shopActivityGoodListData[i]["goods_img"].ToString();
            Network._instance.loadNWPic(picUrl, transform.Find("kuang").Find("items").GetChild(i).Find("pic").gameObject, false);

            transform.Find("kuang").Find("items").GetChild(i).Find("name2").GetComponent<Text>().text = WxApi.shopActivityGoodListData[i]["desc"].ToString();

            transform.Find("kuang").Find("items").GetChild(i).Find("spNum").GetComponent<Text>().text = "x" + WxApi.shopActivityGoodListData[i]["voucher"].ToString();

            transform.Find("kuang").Find("items").GetChild(i).Find("peopleNum").GetComponent<Text>().text = WxApi.shopActivityGoodListData[i]["check_user_num"].ToString() + "人选择";
            transform.Find("kuang").Find("items").GetChild(i).Find("spId").GetComponent<Text>().text = WxApi.shopActivityGoodListData[i]["goods_id"].ToString();

            // Copied into a variable inside the loop body so each listener captures its own
            // entry's id instead of the shared loop index.
            int spId = System.Convert.ToInt32(WxApi.shopActivityGoodListData[i]["goods_id"].ToString());
            transform.Find("kuang").Find("items").GetChild(i).Find("wantBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                chooseGood(spId);
            });
        }
    }

    //选择奖品，播放激励视频
    private void chooseGood(int spId)
    {
        id = spId;
        SoundMgr._instance.PlaySound("Button", false);
        // Stores the chooseGood tag in PlayerPrefs under sptj before the video starts.
        PlayerPrefs.SetString("sptj", "chooseGood");
        TopOn.instance.vidSce.showVideo();
    }

    public void chooseGoodjl(
    AnyThinkAds.Api.ATCallbackInfo callbackInfo)
    {
        int network_firm_id = callbackInfo.network_firm_id;
        string network_placement_id = callbackInfo.network_placement_id;
        double adsource_price = callbackInfo.adsource_price;
        double publisher_revenue = callbackInfo.publisher_revenue;
        string reward_custom_data = callbackInfo.reward_custom_data;
        // Packs the ad network id, placement, price, revenue and reward custom data into the
        // request body.
        JsonData jd = new JsonData();
        jd["network_firm_id"] = network_firm_id;
        jd["network_placement_id"] = network_placement_id;
        jd["adsource_price"] = adsource_price;
        jd["publisher_revenue"] = publisher_revenue;
        jd["liudehua"] = reward_custom_data;
        WxApi.changeGoods(id, 3, jd, delegate (JsonData s)
        {
            if (s["code"].ToString() == "0")
            {
                // On code 0 only, the default good is reloaded using the activity config id. When
                // that returns, the exchange rewards are re-initialised, this panel hides, and the
                // game panel's display is refreshed.
                WxApi.getDefaultGood(System.Convert.ToInt32(WxApi.shopActivityConfigData["id"].ToString()), delegate (JsonData a)
                {
                    transform.parent.Find("exchangeObj").GetComponent<ExchangeUI>().InitReward();
                    gameObject.SetActive(false);
                    transform.parent.Find("gameObj").GetComponent<GameUI>().InitDH();
                });
            }
            // The server message is shown whatever the code, and hideTip clears it one second
            // later.
            NWLoading.instance.showTip(s["msg"].ToString());
            Invoke("hideTip", 1f);
        });

    }

    private void OnEnable()
    {
        // The banner shows while the panel is active and is hidden again in OnDisable.
        TopOn.instance.banSce.showBannerAd();
        TopOn.instance.banSce.reshowBannerAd();
    }

    private void OnDisable()
    {
        TopOn.instance.banSce.hideBannerAd();
    }

    private void hideTip()
    {
        NWLoading.instance.HideTip();
    }
}
