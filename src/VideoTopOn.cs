/*
 * Manages a rewarded-video placement. Start loads it, and showVideo enforces a daily cap read from
 * remote config before showing. The static listener reloads the placement ten seconds after a
 * failed load, at once when play starts, and one second after a play failure or an unrewarded
 * close. When a video closes with a reward, it increments a counter and routes the reward to one
 * UI panel chosen by the PlayerPrefs string sptj, then clears that string. The day boundary for
 * the cap is tracked through a lastDay timestamp in PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using AnyThinkAds.Api;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// 将代码挂在场景上，作为一个fragment，在基准回调类中调用其特定方法，以达到分清每个功能代码的目的
/// </summary>
public class VideoTopOn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        loadVideo();
    }

    // Update is called once per frame
    void Update()
    {

    }

    private ATRewardedVideo rewardedVideo; //视频广告

    /// <summary>
    /// Public and static, so other code can read the placement id without an instance.
    /// </summary>
    public static string mPlacementId_rewardvideo_all = "YOUR_REWARDED_VIDEO_PLACEMENT_ID"; //聚合激励视频广告位ID
    static string showingScenario = "YOUR_REWARDED_VIDEO_SCENARIO_ID"; //聚合激励视频广告位中Auto load场景ID

    //广告回调
    private static ATCallbackListener callbackListener;

    //加载视频
    public void loadVideo()
    {
        //设置广告回调
        if (callbackListener == null)
        {
            // Created once and shared because the field is static; later loads skip registering
            // again.
            callbackListener = new ATCallbackListener();
            ATRewardedVideo.Instance.setListener(callbackListener);
        }

        Debug.Log("**********loadVideo");

        Dictionary<string, string> JsonMapInfo = new Dictionary<string, string>();
        JsonMapInfo.Add("placement_custom_key", "placement_custom");
        // Attaches a fixed custom-data pair to the placement before each load.
        ATSDKAPI.setCustomDataForPlacementID(JsonMapInfo, mPlacementId_rewardvideo_all);

        // The token is read at each load, so a load made before login sends whatever WxApi.token
        // holds at that moment.
        string token = WxApi.token;//你的用户唯一id
        string userExtraData = getMyUUID();//你的用户自定义信息

        //set用户信息到TopOn SDK，用于ServerToServer，要在用户登录成功的时候（可以拿到userID之后）设置到SDK里面来
        Dictionary<string, string> localInfo = new Dictionary<string, string>();
        localInfo.Add("UserId", token);
        localInfo.Add("UserExtraData", userExtraData);

        //加载广告对象
        ATRewardedVideo.Instance.loadVideoAd(mPlacementId_rewardvideo_all, localInfo);
    }

    #region 生成UUID
    /// <summary>
    /// Called once per load, so each request carries a different 32-character value.
    /// </summary>
    public static string getMyUUID()
    {
        return System.Guid.NewGuid().ToString("N");//32位32个
    }
    #endregion

    //显示视频
    public void showVideo()
    {
        Debug.Log("showshowshow");
        // Readiness is read before showAd, and the count below uses it to tell whether this call
        // had an ad to show.
        bool hasReady = ATRewardedVideo.Instance.hasAdReady(mPlacementId_rewardvideo_all);

        // isSameDay also rewrites lastDay to now; on a new day vTimes returns to 0 before the cap
        // is tested.
        if (isSameDay() == false)
        {
            PlayerPrefs.SetInt("vTimes", 0);
        }


        Debug.Log(" ********************Developer show video.... ********************");
        string times = Utility.getValueWithKey("front_vi_allow_num");
        // front_vi_allow_num arrives as a string from remote config. Once vTimes reaches it, for
        // example 10 of 10, the tip shows for a second and no ad is requested.
        if (PlayerPrefs.GetInt("vTimes", 0) >= Convert.ToInt32(times))
        {
            NWLoading.instance.showTip("广告准备中，请稍候");
            // Invoke looks up hideTip on this component by name, so renaming that method stops the
            // tip from hiding without a compile error.
            Invoke("hideTip", 1);
            return;
        }

        //开始加载视频，并弹出激励视频
        Dictionary<string, string> jsonmap = new Dictionary<string, string>();
        jsonmap.Add("Scenario", showingScenario);
        ATRewardedVideo.Instance.showAd(mPlacementId_rewardvideo_all, jsonmap);
        // The count rises only when an ad was ready to show.
        int num = PlayerPrefs.GetInt("vTimes", 0) + (hasReady ? 1 : 0);
        PlayerPrefs.SetInt("vTimes", num);


    }

    /// <summary>
    /// Compares today's local date with the stored lastDay. Both branches store now, so a second
    /// call on the same day returns true. With nothing stored, lastDay reads as 0, the epoch, which
    /// never matches today.
    /// </summary>
    bool isSameDay()
    {
        DateTime date = System.DateTime.Now;

        DateTime dateTime = ConvertLongToDateTime  ((long)(PlayerPrefs.GetFloat("lastDay",0)));

        if (dateTime.Date == date.Date)
        {
            Debug.Log("今天已登录");
            ConvertDateTimeToLong(date);
            return true;
        }
        else
        {
            Debug.Log("今天未登录");
            ConvertDateTimeToLong(date);
            return false;
        }
    }

    /// <summary> 
    /// Unix时间戳转换成DateTime
    /// </summary> 
    private DateTime ConvertLongToDateTime(long timeStamp)
    {
        // Both conversions build the epoch base the same way, so a stored value read back lands on
        // the same local clock time it was taken from.
        DateTime dateTimeStart = TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1), TimeZoneInfo.Local);
        // Appending seven zeros multiplies the seconds by 10,000,000, the number of 100-nanosecond
        // ticks in a second: 60 seconds becomes 600000000 ticks.
        long lTime = long.Parse(timeStamp + "0000000");
        TimeSpan toNow = new TimeSpan(lTime);
        return dateTimeStart.Add(toNow);
    }

    /// <summary>
    /// 将时间转为Unix时间戳并记录
    /// </summary>
    /// <param name="time"></param>
    private void ConvertDateTimeToLong(DateTime time)
    {

        Debug.Log("记录本次登录时间:"+time.ToString());
        DateTime dateTimeStart = TimeZoneInfo.ConvertTime(new DateTime(1970, 1, 1), TimeZoneInfo.Local);
        // Stores seconds since the base as a float under lastDay; ConvertLongToDateTime reverses
        // this when isSameDay reads it.
        PlayerPrefs.SetFloat("lastDay", (float)(time - dateTimeStart).TotalSeconds);
    }

    private void hideTip()
    {
        NWLoading.instance.HideTip();
    }


    private void OnDestroy()
    {

    }

    //视频是否准备
    public bool isReady()
    {
        bool hasReady = ATRewardedVideo.Instance.hasAdReady(mPlacementId_rewardvideo_all);
        Debug.Log("Developer isReady video...." + hasReady);
        // The status string is only logged; callers get just the boolean.
        string status = ATRewardedVideo.Instance.checkAdStatus(mPlacementId_rewardvideo_all);
        Debug.Log("Developer checkAdStatus video...." + status);
        return hasReady;
    }

    //广告回调
    class ATCallbackListener : ATRewardedVideoListener
    {
        /// <summary>
        /// These exist only as targets for DOTween: tweening one of them to 1 over 10 or 1 seconds
        /// is how the listener schedules a delayed reload.
        /// </summary>
        private float tCount;
        private float timeCount;

        public void onRewardedVideoAdLoaded(string placementId)
        {
            //广告加载完成
            Debug.Log("Developer onRewardedVideoAdLoaded------");
        }

        public void onRewardedVideoAdLoadFail(string placementId, string code, string message)
        {
            //广告加载失败
            DOTween.To(() => tCount, (a) => tCount = a, 1, 10)
                .OnComplete(() => {

                    TopOn.instance.vidSce.loadVideo();
                });
            Debug.Log("Developer onRewardedVideoAdLoadFail------:code" + code + "--message:" + message);
        }

        public void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo)
        {
            // Starts loading the next ad while this one plays.
            TopOn.instance.vidSce.loadVideo();
            //开始播放视频
            Debug.Log("Developer onRewardedVideoAdPlayStart------");
        }

        public void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo)
        {
            //结束播放视频
            Debug.Log("Developer onRewardedVideoAdPlayEnd------");
        }

        public void onRewardedVideoAdPlayFail(string placementId, string code, string message)
        {
            //视频播放失败
            ShowTipAndReload("视频准备中，请重试");
            Debug.Log("Developer onRewardedVideoAdPlayFail------code:" + code + "---message:" + message);
        }
        
        void ShowTipAndReload(string str)
        {
            NWLoading.instance.showTip(str);
            // After one second the placement reloads and the tip hides, whatever tip is showing by
            // then.
            DOTween.To(() => timeCount, (a) => timeCount = a, 1, 1)
                .OnComplete(() => {

                    TopOn.instance.vidSce.loadVideo();
                    NWLoading.instance.HideTip();
                });
        }
        void HideTip()
        {
            NWLoading.instance.HideTip();
        }

        public void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo)
        {
            Debug.Log("Developer onRewardedVideoAdPlayClosed------isReward:" + isReward);
            //视频关闭

            if (isReward)
            {
                // The "sptj" tag, set by a panel before showing, picks which panel gets the
                // reward. Resetting it to "null" makes one video reward once. GameObject.Find sees
                // only active objects, so the target panel must be active when the video closes; the
                // result panel is looked up under Canvas, as the next level has loaded by then.
                Debug.Log("skjdkasjdklajsd:" + PlayerPrefs.GetString("sptj", "null"));
                // vedioTimes counts every rewarded close and is separate from the daily vTimes
                // cap; nothing here resets it.
                int temp = PlayerPrefs.GetInt("vedioTimes", 0);
                PlayerPrefs.SetInt("vedioTimes", temp + 1);
                if (PlayerPrefs.GetString("sptj", "null") == "zp")
                {
                    GameObject.Find("Canvas/turntableObj").GetComponent<TurntableUI>().zpjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "qd")
                {
                    GameObject.Find("Canvas/signObj").GetComponent<SignPanelUI>().qdjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "hbrw")
                {
                    GameObject.Find("Canvas/taskObj").GetComponent<TaskUI>().hbrwjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "wxtxcommon")
                {
                    GameObject.Find("Canvas/mywalletObj").GetComponent<mywalletUI>().jstxAward(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "spxx")
                {
                    // Three tags share the gameObj panel and differ only in which GameUI method
                    // receives the reward.
                    GameObject.Find("Canvas/gameObj").GetComponent<GameUI>().spxxjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "xjxx")
                {
                    GameObject.Find("Canvas/gameObj").GetComponent<GameUI>().xjxxjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "boom")
                {
                    GameObject.Find("Canvas/gameObj").GetComponent<GameUI>().boomjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "changeSp")
                {
                    // changeSp and lpt likewise share the exchangeObj panel.
                    GameObject.Find("Canvas/exchangeObj").GetComponent<ExchangeUI>().changSpjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "lpt")
                {
                    GameObject.Find("Canvas/exchangeObj").GetComponent<ExchangeUI>().getJigsawjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "getPoppt")
                {
                    GameObject.Find("Canvas/fragmentPopObj").GetComponent<fragmentPopUI>().getPT(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "bubbleHB")
                {
                    GameObject.Find("Canvas/bubblePopObj").GetComponent<bubblePopObj>().bubbleHBjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "levelBox")
                {
                    GameObject.Find("Canvas/levelBoxObj").GetComponent<levelBoxUI>().levelBoxjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if (PlayerPrefs.GetString("sptj", "null") == "chooseGood")
                {
                    GameObject.Find("Canvas/chooseRewardObj").GetComponent<chooseRewardUI>().chooseGoodjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if(PlayerPrefs.GetString("sptj", "null") == "nextLevel")
                {
                    // transform.Find also finds resultObj while it is inactive, unlike the path
                    // form of GameObject.Find used in the other branches.
                    GameObject.Find("Canvas").transform.Find("resultObj").GetComponent<ResultUI>().nextLeveljl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
                else if(PlayerPrefs.GetString("sptj", "null") == "tghb")
                {
                    GameObject.Find("Canvas/tgjlPopObj").GetComponent<TghbUI>().tghbjl(callbackInfo);
                    PlayerPrefs.SetString("sptj", "null");
                }
            }
            else
            {
                // An unrewarded close shows this tip for a second and reloads. sptj is left
                // unchanged, so the next rewarded close still goes to the same panel.
                ShowTipAndReload("需要观看完视频才可提现成功");
            }
        }

        public void onRewardedVideoAdPlayClicked(string placementId, ATCallbackInfo callbackInfo)
        {
            //点击了视频
            Debug.Log("Developer onRewardVideoAdPlayClicked------");
        }

        /// <summary>
        /// Only logs; rewards are handed out from onRewardedVideoAdPlayClosed instead.
        /// </summary>
        public void onReward(string placementId, ATCallbackInfo callbackInfo)
        {
            //获得视频奖励
            Debug.Log("Developer onReward------");
        }
    }
}
