/*
 * Covers the rules and failure paths the game rests on. These are real-name input checks, server
 * refusals for the wheel and for video rewards, the daily video cap and the rewarded-video
 * callbacks, the last red-packet level on the result panel, tier readiness with a short saved
 * state, and same-day checks. They also include PlayerPrefsX defaults, reward-level parsing and
 * version numbers, the daily fragment limit and the video schedule between levels. Most tests log
 * in and drive panels; others call static helpers on Utility and PlayerPrefsX directly inside a
 * Game that is disposed at the end. Host.Step and Wait move time on wherever a reply or timer must
 * land before the asserts.
 */
using System;
using System.Reflection;
using System.Text.Json.Nodes;
using AnyThinkAds.Api;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The rules and error paths that the game rests on.</summary>
    public class RuleTests
    {
        [Fact]
        public void RealNameRefusesAnEmptyName()
        {
            // The string True for front_real_register_switch puts the real-name form on the login
            // screen. An ID number with an empty name is refused with a tip, and IsRealName stays
            // false.
            using (Game game = new Game(data: d => Data.Config(d, "front_real_register_switch", "True")))
            {
                game.LogIn();
                game.Find("Canvas/bg/smrzObj/kuang/idcard/InputField").GetComponent<InputField>().text = "110101199003071234";
                game.Tap("Canvas/bg/smrzObj/kuang/submitBtn");
                Assert.Equal("请输入真实姓名", game.Text("NWLoading/Canvas/tip/Text"));
                Assert.False(game.User.IsRealName);

                // not forced: closing goes on into GameScene
                game.Tap("Canvas/bg/smrzObj/closeBtn");
                // One second after closing the form, GameScene's gameObj is active.
                game.Wait(1);
                Assert.True(game.Active("Canvas/gameObj"));
            }
        }

        [Fact]
        public void WheelRefusalFromTheServerShowsItsMessage()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                game.Call("Canvas/gameObj", "turntableBtnCB");
                // The server record is changed after the panel opens, so the refusal comes from
                // the server's reply to the spin rather than from the panel's own count.
                game.User.WheelUsed = 10;
                game.Call("Canvas/turntableObj", "CJPointUp");
                game.WatchVideo();
                Assert.Equal("今日抽奖次数已用完", game.Text("NWLoading/Canvas/tip/Text"));
                Assert.False(game.Active("Canvas/rewardObj"));
            }
        }

        [Fact]
        public void RewardedVideoDailyCapShowsATipAndShowsNoAd()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // Two shows with five steps each. vTimes is then forced to 49, so the next shown
                // video makes 50.
                VideoTopOn video = TopOn.instance.vidSce;
                video.showVideo();
                Host.Step(5);
                PlayerPrefs.SetInt("vTimes", 49);
                video.showVideo();
                Host.Step(5);
                Assert.Equal(50, PlayerPrefs.GetInt("vTimes"));
                int shows = game.Logged("[TopOn] showAd");
                // At 50 the call shows only a tip and logs no further showAd; the tip hides after
                // 1.1 s.
                video.showVideo();
                Assert.Equal("广告准备中，请稍候", game.Text("NWLoading/Canvas/tip/Text"));
                Assert.Equal(shows, game.Logged("[TopOn] showAd"));
                game.Wait(1.1f);
                Assert.False(game.Active("NWLoading/Canvas/tip"));

                // a new day starts the count again
                PlayerPrefs.SetFloat("lastDay", 0);
                video.showVideo();
                Assert.Equal(1, PlayerPrefs.GetInt("vTimes"));
            }
        }

        [Fact]
        public void VideoClosedUnwatchedOrNotReadyTipsAndReloads()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // The listener is a private static field, read by reflection so the test can fire
                // the ad callbacks directly.
                var listener = (ATRewardedVideoListener)typeof(VideoTopOn).GetField("callbackListener", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                PlayerPrefs.SetString("sptj", "zp");
                int loads = game.Logged("[TopOn] loadVideoAd");
                // Closing with the reward flag false shows a tip, keeps sptj as zp and requests
                // one more load.
                listener.onRewardedVideoAdPlayClosed("p", false, null);
                Assert.Equal("需要观看完视频才可提现成功", game.Text("NWLoading/Canvas/tip/Text"));
                Assert.Equal("zp", PlayerPrefs.GetString("sptj"));
                game.Wait(1.1f);
                Assert.False(game.Active("NWLoading/Canvas/tip"));
                Assert.Equal(loads + 1, game.Logged("[TopOn] loadVideoAd"));

                // shown twice in one frame: the second finds no ad ready and is not counted
                PlayerPrefs.SetString("sptj", "null");
                int views = PlayerPrefs.GetInt("vTimes");
                TopOn.instance.vidSce.showVideo();
                TopOn.instance.vidSce.showVideo();
                Host.Step(2);
                Assert.Equal("视频准备中，请重试", game.Text("NWLoading/Canvas/tip/Text"));
                // Only one view is counted for the two calls.
                Assert.Equal(views + 1, PlayerPrefs.GetInt("vTimes"));
            }
        }

        [Fact]
        public void ResultAtTheLastRedPacketLevelHidesTheNextRedPacketLine()
        {
            // Red-reward levels come as strings such as [3, 0.3]. Level 5 is the last, so at level
            // 5 the second progress mark shows 5 and the next red-packet line is hidden.
            using (Game game = new Game(data: d => Data.Config(d, "front_red_reward_levels", new JsonArray("[3, 0.3]", "[5, 0.5]"))))
            {
                game.LogIn();
                PlayerPrefs.SetInt("level", 5);
                game.Find("Canvas/resultObj").SetActive(true);
                // One step after activation lets the panel fill its texts.
                Host.Step();
                Assert.Equal("5", game.Text("Canvas/resultObj/progress/second/levelNum"));
                Assert.False(game.Active("Canvas/resultObj/nextLevelBtn/down"));
            }
        }

        [Fact]
        public void RedPacketTierPastTheFirstRowsNeedsItsLevelsClearedAndASavedStateMayBeShorter()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                PlayerPrefs.SetInt("level", 5);
                // The saved state holds one entry though there are more tiers, and the panel still
                // opens with it.
                PlayerPrefsX.SetIntArray("txStateArr", new[] { -1 });
                game.Call("Canvas/gameObj", "hbtxBtnCB");
                // the tier of 5 levels with 4 cleared is not ready; the one of 10 shows 4 of them
                Assert.Null(game.Tier("22").Find("getBtn").GetComponent<Image>().sprite);
                // At level 5, 4 levels are cleared: 4 of 10 is 0.4, shown as 40.00%.
                Assert.Equal("40.00%", game.Tier("23").Find("loadingPre/progressNum").GetComponent<Text>().text);
            }
        }

        [Fact]
        public void SameDayChecksResetOnANewDayOnly()
        {
            using (new Game())
            {
                // The first call stores today and reports false; the second finds today and
                // reports true.
                Assert.False(Utility.isZPSameDay());
                Assert.True(Utility.isZPSameDay());
                // A stamp from yesterday reports false and is overwritten with today's date.
                PlayerPrefs.SetString("txlastDay", DateTime.Now.AddDays(-1).ToString());
                Assert.False(Utility.isTXSameDay());
                Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString("txlastDay")).Date);
                // A stamp two days ahead still counts as the same day.
                PlayerPrefs.SetString("getSPlastDay", DateTime.Now.AddDays(2).ToString());
                Assert.True(Utility.isgetSPSameDay());
            }
        }

        [Fact]
        public void PlayerPrefsXDefaultsAndEmptyArrays()
        {
            using (new Game())
            {
                // A missing key gives the default repeated to the given length, or an empty array
                // when no length is given.
                Assert.Equal(new[] { 7, 7, 7 }, PlayerPrefsX.GetIntArray("none", 7, 3));
                Assert.Empty(PlayerPrefsX.GetIntArray("none"));
                // Setting an empty array returns false and writes no key.
                Assert.False(PlayerPrefsX.SetIntArray("none"));
                Assert.False(PlayerPrefs.HasKey("none"));
                Assert.Equal(new[] { true, true }, PlayerPrefsX.GetBoolArray("none", true, 2));
                Assert.Equal(new[] { 0.5f }, PlayerPrefsX.GetFloatArray("none", 0.5f, 1));
                Assert.Equal(new[] { "x", "x" }, PlayerPrefsX.GetStringArray("none", "x", 2));
                Assert.Equal(Vector3.zero.x, PlayerPrefsX.GetVector3("none").x);
                // A one-float array is too short for a Vector3, so x reads 0.
                PlayerPrefsX.SetFloatArray("short", 1f);
                Assert.Equal(0f, PlayerPrefsX.GetVector3("short").x);
            }
        }

        [Fact]
        public void RewardLevelsParseAndVersionsCompare()
        {
            using (new Game())
            {
                // config_val holds each level as a string pair [level, amount]. gethbtxArr splits
                // the pairs, in order, into levelList and amountList.
                WxApi.dataConfig = JsonMapper.ToObject("[{\"config_key\":\"front_red_reward_levels\",\"config_val\":[\"[7, 1.5]\",\"[12, 0.25]\"]}]");
                Utility.gethbtxArr();
                Assert.Equal(new[] { 7, 12 }, Utility.levelList);
                Assert.Equal(new[] { 1.5f, 0.25f }, Utility.amountList);
                // versionToInt turns 1.0.0 into 100 and keeps 0.9.9 below it.
                Assert.Equal(100, Utility.versionToInt("1.0.0"));
                Assert.True(Utility.versionToInt("0.9.9") < Utility.versionToInt("1.0.0"));
            }
        }

        [Fact]
        public void FragmentsFromVideosStopAtFiveADay()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // The chosen good is set on the server and getDefaultGood is called, with three
                // steps for its reply, so the exchange panel has a prize.
                game.User.ChosenGoodId = 1;
                WxApi.getDefaultGood(1, null);
                Host.Step(3);
                // Today's stamp with getSPTimes at 0 means none are left. rest shows 0, collecting
                // only shows a tip, and no voucher is added.
                PlayerPrefs.SetString("getSPlastDay", DateTime.Now.ToString());
                PlayerPrefs.SetInt("getSPTimes", 0);
                game.Call("Canvas/gameObj", "exchangeBtnCB");
                Assert.Equal("0", game.Find("Canvas/exchangeObj").GetComponent<ExchangeUI>().content.GetChild(1).Find("rest/restNum").GetComponent<Text>().text);
                game.Call("Canvas/exchangeObj", "getJigsawBtnCB");
                Assert.Equal("今日碎片已领取完，请明天再来", game.Text("NWLoading/Canvas/tip/Text"));
                Assert.Equal(0, game.User.Voucher);

                game.Call("Canvas/exchangeObj", "backBtnCB");
                // A stamp from yesterday resets getSPTimes to the daily 5 when the panel opens.
                PlayerPrefs.SetString("getSPlastDay", DateTime.Now.AddDays(-1).ToString());
                game.Call("Canvas/gameObj", "exchangeBtnCB");
                Assert.Equal(5, PlayerPrefs.GetInt("getSPTimes"));
            }
        }

        [Fact]
        public void RefusedVideoRewardsShowTheServersMessageForASecond()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // Clearing the server's users makes the next reward request fail. Each panel shows
                // the server's message and closes, and the tip hides after 1.1 s.
                game.Server.Users.Clear();
                foreach (string panel in new[] { "tgjlPopObj", "bubblePopObj" })
                {
                    game.Find("Canvas/" + panel).SetActive(true);
                    game.Call("Canvas/" + panel, "openBtnCB");
                    game.WatchVideo();
                    Assert.Equal("登录已失效，请重新登录", game.Text("NWLoading/Canvas/tip/Text"));
                    Assert.False(game.Active("Canvas/" + panel));
                    game.Wait(1.1f);
                    Assert.False(game.Active("NWLoading/Canvas/tip"));
                }
            }
        }

        [Fact]
        public void NextLevelShowsAVideoFromTheStartLevelThenEveryIntervalLevels()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // Each pass sets the level and calls NextLevelBtnCB directly. A video is counted
                // only when leaving levels 3 and 5, and the server level rises by one each time.
                foreach (int level in new[] { 2, 3, 4, 5 })
                {
                    PlayerPrefs.SetInt("level", level);
                    int views = game.User.AdViews;
                    game.Find("Canvas/resultObj").GetComponent<ResultUI>().NextLevelBtnCB();
                    game.WatchVideo();
                    Assert.Equal(level == 3 || level == 5 ? views + 1 : views, game.User.AdViews);
                    Assert.Equal(level + 1, game.User.Level);
                }
            }
        }
    }
}
