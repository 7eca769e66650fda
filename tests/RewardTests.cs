/*
 * Checks the reward and cash-out screens. These are the coin reward panel and the wallet figures
 * it refreshes, the wheel whose stop follows the server's prize, choosing and collecting jigsaw
 * prizes, red-packet and wallet withdrawal tiers, the newcomer rewards at levels 1 and 2, daily
 * sign-in and the task panel. Each test logs in, often sets PlayerPrefs or server data first, then
 * drives panels by path and callback name and finishes rewards with WatchVideo. Coin amounts show
 * in yuan at 100 coins to 1.00元. Withdrawals depend on the level stored in PlayerPrefs and on
 * per-tier use counts kept on the server.
 */
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Coin reward, wheel, jigsaw exchange, withdrawals, wallet, newcomer rewards,
    /// sign-in, tasks.</summary>
    public class RewardTests
    {
        [Fact]
        public void CoinRewardShowsAmountRefreshesEveryWalletAndAnimatesCoins()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // as every coin reward opens it: the amount in toReward, the balance saved from the server
                PlayerPrefs.SetInt("virtual_coin", 100);
                PlayerPrefs.SetInt("toReward", 100);
                // The panel is switched on by hand and its texts are checked straight after, so
                // they are filled as it becomes active.
                game.Find("Canvas/rewardObj").SetActive(true);
                Assert.Equal("+100", game.Text("Canvas/rewardObj/kuang/addmoneyNum"));
                // 100 coins show as 1.00元 in the reward panel and in every listed panel's tx
                // wallet strip, read from child 1 of tx.
                Assert.Equal("当前余额：1.00元", game.Text("Canvas/rewardObj/kuang/restmoneyNum"));
                foreach (string panel in new[] { "rewardObj", "taskObj", "signObj", "turntableObj", "resultObj" })
                    Assert.Equal("1.00元", game.Find("Canvas/" + panel + "/tx").transform.GetChild(1).Find("moneyNum").GetComponent<Text>().text);
                Assert.Equal("1.00元", game.Text("Canvas/gameObj/top/cash/moneyText"));
                // Opening the panel shows a banner and spawns a cashPop(Clone) coin effect. By 2.5
                // s later the effect is gone and hideBannerAd has been logged once more.
                Assert.True(game.Logged("banner shown") > 0);
                Assert.NotNull(GameObject.Find("Canvas/rewardObj/cashPop(Clone)"));

                int hides = game.Logged("hideBannerAd");
                game.Wait(2.5f);
                Assert.Null(GameObject.Find("Canvas/rewardObj/cashPop(Clone)"));
                Assert.Equal(hides + 1, game.Logged("hideBannerAd"));
                game.Call("Canvas/rewardObj", "receiveBtnCB");
                Assert.False(game.Active("Canvas/rewardObj"));
            }
        }

        [Fact]
        public void WheelTurnsToTheServersPrizeAndCountsTurns()
        {
            using (Game game = new Game(data: d =>
            {
                // Every prize weight is zeroed except index 1, so the server can draw only that
                // prize.
                foreach (JsonNode prize in d["prizes"].AsArray()) prize["weight"] = 0;
                d["prizes"][1]["weight"] = 1;
            }))
            {
                game.LogIn();
                game.Call("Canvas/gameObj", "turntableBtnCB");
                // Each table slot's sprite is set from the prize list before any spin; slots 0, 1
                // and 6 are sampled.
                Assert.Equal("zp_hb_1", game.Find("Canvas/turntableObj/turntable/table/prize0").GetComponent<Image>().sprite.name);
                Assert.Equal("zp_hb_2", game.Find("Canvas/turntableObj/turntable/table/prize1").GetComponent<Image>().sprite.name);
                Assert.Equal("zp_hb_4", game.Find("Canvas/turntableObj/turntable/table/prize6").GetComponent<Image>().sprite.name);
                // 10 turns remain before the first spin.
                Assert.Equal("10", game.Find("Canvas/turntableObj/turntable/rest").transform.GetChild(1).GetComponent<Text>().text);

                // CJPointUp starts the spin only after a video. 3.2 s covers the turn, which is
                // expected to stop at 45 degrees for prize index 1.
                game.Call("Canvas/turntableObj", "CJPointUp");
                game.WatchVideo();
                game.Wait(3.2f);
                Assert.Equal(45f, game.Find("Canvas/turntableObj/turntable/table").transform.eulerAngles.z, 1);
                Assert.True(game.Active("Canvas/rewardObj"));
                Assert.Equal("+" + game.User.VirtualCoin, game.Text("Canvas/rewardObj/kuang/addmoneyNum"));
                // The turn is counted on both sides: tabletimes drops from 10 to 9 and the
                // server's WheelUsed reaches 1.
                Assert.Equal(9, PlayerPrefs.GetInt("tabletimes"));
                Assert.Equal(1, game.User.WheelUsed);
            }
        }

        [Fact]
        public void WheelWithNoTurnsLeftTurnsTheButtonOff()
        {
            // A wheel_total_num of 0 leaves no turns, so the spin button is disabled and its
            // sprite path is zp_btn_3.
            using (Game game = new Game(data: d => d["wheel_total_num"] = 0))
            {
                game.LogIn();
                game.Call("Canvas/gameObj", "turntableBtnCB");
                Button button = game.Find("Canvas/turntableObj/turntable/CJButton").GetComponent<Button>();
                Assert.False(button.interactable);
                Assert.Equal("Textures/TurnTable/zp_btn_3", button.GetComponent<Image>().sprite.path);
            }
        }

        [Fact]
        public void ExchangeChoosesAPrizeThenCollectsAndChangesIt()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                game.Call("Canvas/gameObj", "exchangeBtnCB");
                Assert.True(game.Active("Canvas/chooseRewardObj"));
                Assert.True(game.Logged("banner shown") > 0);
                Transform items = game.Find("Canvas/chooseRewardObj/kuang/items").transform;
                // The items follow shopActivityGoodListData. Choosing the second item, index 1,
                // with a video makes it ChosenGoodId 2 and closes the chooser.
                Assert.Equal(WxApi.shopActivityGoodListData[1]["goods_name"].ToString(), items.GetChild(1).Find("name").GetComponent<Text>().text);
                game.Tap(items.GetChild(1).Find("wantBtn"));
                game.WatchVideo();
                Assert.False(game.Active("Canvas/chooseRewardObj"));
                Assert.Equal(2, game.User.ChosenGoodId);
                Transform content = game.Find("Canvas/exchangeObj").GetComponent<ExchangeUI>().content;
                Assert.Equal(WxApi.shopActivityGoodListData[1]["goods_name"].ToString(), content.GetChild(0).Find("rewardName").GetComponent<Text>().text);
                // /200 is the fragment need shown for the chosen prize. The bottom exchange
                // button's picture becomes dh_wpx_2 once a prize is chosen.
                Assert.Equal("/200", content.GetChild(0).Find("sp/needNum").GetComponent<Text>().text);
                Assert.Equal("dh_wpx_2", game.Find("Canvas/gameObj/bottom/Btn/exchangeBtn/Pic").GetComponent<Image>().sprite.name);

                // One collect adds one fragment and leaves 4 of the daily 5, the count that
                // RuleTests sees reset to 5 on a new day.
                game.Call("Canvas/exchangeObj", "getJigsawBtnCB");
                game.WatchVideo();
                Assert.Equal("1", content.GetChild(0).Find("sp/haveNum").GetComponent<Text>().text);
                Assert.Equal("4", content.GetChild(1).Find("rest/restNum").GetComponent<Text>().text);
                Assert.True(game.Active("Canvas/jigsawRewardObj"));

                // The detail list's first row names the source of the fragment just collected.
                game.Call("Canvas/exchangeObj", "jigsawDetailBtnCB");
                Transform records = game.Find("Canvas/jigsawDetailObj").GetComponent<jigsawDetailUI>().content;
                Assert.Equal("看视频领碎片", records.GetChild(0).Find("titleName").GetComponent<Text>().text);

                // changeBtn sits in content row 3. After a video it moves the choice from good 2
                // to 3, which is data index 2.
                game.Tap(content.GetChild(3).Find("changeBtn"));
                game.WatchVideo();
                Assert.Equal(3, game.User.ChosenGoodId);
                Assert.Equal(WxApi.shopActivityGoodListData[2]["goods_name"].ToString(), content.GetChild(0).Find("rewardName").GetComponent<Text>().text);

                // The panel is left and reopened before ruleBtnCB. The rules text must contain the
                // first reward name exactly once, matched as a regular expression pattern.
                game.Call("Canvas/exchangeObj", "backBtnCB");
                game.Call("Canvas/gameObj", "exchangeBtnCB");
                game.Call("Canvas/exchangeObj", "ruleBtnCB");
                string rules = game.Text("Canvas/exchangeObj/bg/rule/Panel/Text");
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(rules, Utility.rewardList[0]));
            }
        }

        [Fact]
        public void RedPacketWithdrawalOfAReadyTierSucceeds()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // The level is set to 2 after login; the tier list reads it when hbtxBtnCB opens
                // the panel.
                PlayerPrefs.SetInt("level", 2);
                game.Call("Canvas/gameObj", "hbtxBtnCB");
                Transform content = game.Find("Canvas/newHBTXObj/kuang/ScrollView/Viewport/Content").transform;
                // Tier finds a row by tier id. Tier 29 is ready, with its finger shown, and pays
                // 0.3 on a tap with no video.
                Transform row = game.Tier("29");
                Assert.True(row.Find("getBtn/finger").gameObject.activeSelf);
                game.Tap(row.Find("getBtn"));
                Assert.True(game.Active("Canvas/successTXObj"));
                Assert.Equal("+0.3", game.Text("Canvas/successTXObj/kuang/moneyNum"));
                // A paid tier is counted on the server, its slot in txStateArr becomes -1 and its
                // button goes inactive.
                Assert.Equal(1, game.User.TierUses[29]);
                Assert.Equal(-1, PlayerPrefsX.GetIntArray("txStateArr")[0]);
                Assert.False(row.Find("getBtn").GetComponent<Button>().interactable);

                // Row 2 is a tier whose level count is not reached yet, so a tap only shows a tip.
                Transform notYet = content.GetChild(2);
                game.Tap(notYet.Find("getBtn"));
                Assert.Equal("通关数不足，请先完成任务", game.Text("NWLoading/Canvas/tip/Text"));

                // With isBindWechat at 0, a tier tap opens wxtxloginObj instead of paying.
                PlayerPrefs.SetInt("isBindWechat", 0);
                game.Tap(game.Tier("26").Find("getBtn"));
                Assert.True(game.Active("Canvas/wxtxloginObj"));

                // The full withdrawal button is refused with a tip naming 150.
                game.Tap("Canvas/newHBTXObj/kuang/bottom/fullgetBtn");
                Assert.Equal("红包余额不足150", game.Text("NWLoading/Canvas/tip/Text"));

                game.Tap("Canvas/newHBTXObj/kuang/txxzBtn");
                // txxzBtn opens txxzObj, whose list is expected to hold 9 rows.
                Assert.Equal(9, game.Find("Canvas/txxzObj").GetComponent<txxzUI>().content.childCount);
            }
        }

        [Fact]
        public void WalletWithdrawsAReadyTierAfterAVideoAndBigRedPacketNeedsThreeHundred()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // At level 4 the wallet lists 7 tiers, and the first four states read 1, 1, 1, 0.
                PlayerPrefs.SetInt("level", 4);
                game.Call("Canvas/gameObj", "xetxBtnCB");
                Transform content = game.Find("Canvas/mywalletObj").GetComponent<mywalletUI>().content;
                Assert.Equal(7, content.childCount);
                Assert.Equal(new[] { "1", "1", "1", "0" }, Enumerable.Range(0, 4).Select(i => content.GetChild(i).Find("state").GetComponent<Text>().text));
                // Tier 21 is row 2. After a video it pays, sets txje to 0.5, moves to the end at
                // index 6 and turns its button off.
                Transform tier21 = content.GetChild(2);
                Assert.Equal("21", tier21.Find("txId").GetComponent<Text>().text);
                game.Tap(tier21.Find("getBtn"));
                game.WatchVideo();
                Assert.True(game.Active("Canvas/successTXObj"));
                Assert.Equal(1, game.User.TierUses[21]);
                Assert.Equal(0.5f, PlayerPrefs.GetFloat("txje"));
                Assert.Same(tier21, content.GetChild(6));
                Assert.False(tier21.Find("getBtn").GetComponent<Button>().interactable);
                // Closing the success panel closes the wallet as well.
                game.Call("Canvas/successTXObj", "closeBtnCB");
                Assert.False(game.Active("Canvas/mywalletObj"));

                // The big red-packet panel shows the full 300.00 gap, and its withdraw button is
                // refused with a tip.
                game.Call("Canvas/gameObj", "txBtnCB");
                Assert.Equal("仅差300.00元可提现", game.Text("Canvas/DEHBTXObj/kuang/progress/restNum/restText"));
                game.Call("Canvas/DEHBTXObj", "ljtxBtnCB");
                Assert.Equal("当前红包账户不足", game.Text("NWLoading/Canvas/tip/Text"));
            }
        }

        [Fact]
        public void NewcomerGetsTask96CoinsAtLevelOneAndThe88RedPacketAtLevelTwo()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // At level 1, xenewerObj opens. Its openBtnCB completes once-task 96 on the
                // server, leaves 100 coins in virtual_coin and sets notNewUser to 1.
                Assert.True(game.Active("Canvas/xenewerObj"));
                game.Call("Canvas/xenewerObj", "openBtnCB");
                Assert.False(game.Active("Canvas/xenewerObj"));
                Assert.Contains(96, game.User.OnceTasksDone);
                Assert.Equal(100, PlayerPrefs.GetInt("virtual_coin"));
                Assert.Equal(1, PlayerPrefs.GetInt("notNewUser"));

                // Reloading GameScene at level 2 skips xenewerObj and opens newerObj. Its
                // openBtnCB then receiveBtnCB credit 88 to cash, shown as 88.00元.
                PlayerPrefs.SetInt("level", 2);
                UnityEngine.SceneManagement.SceneManager.LoadScene("GameScene");
                game.Wait(0.5f);
                Assert.False(game.Active("Canvas/xenewerObj"));
                Assert.True(game.Active("Canvas/newerObj"));
                game.Call("Canvas/newerObj", "openBtnCB");
                Assert.Equal("88.00元", game.Text("Canvas/newerObj/kuang2/amountText"));
                game.Call("Canvas/newerObj", "receiveBtnCB");
                Assert.Equal(88f, PlayerPrefs.GetFloat("cash"));
                Assert.Equal("88.00元", game.Text("Canvas/gameObj/top/hb/moneyText"));
                // The panel closes by itself within 3 s of receiving.
                game.Wait(3);
                Assert.False(game.Active("Canvas/newerObj"));
            }
        }

        [Fact]
        public void SignInRemindsWhenUnsignedGivesCoinsOnceADay()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // With notNewUser set before the restart, signObj pops up within 3 s and the sign
                // button shows its red dot while today is unsigned.
                PlayerPrefs.SetInt("notNewUser", 1);
                game.Restart();
                game.Wait(3);
                Assert.True(game.Active("Canvas/signObj"));
                Assert.True(game.Active("Canvas/gameObj/mid/btnNode/signBtn/redDot"));

                // Signing with a video adds a sign day and coins and clears the dot. A second sign
                // on the same day only shows a tip, and the count stays at 1.
                game.Call("Canvas/signObj", "signBtnCB");
                game.WatchVideo();
                Assert.True(game.Active("Canvas/rewardObj"));
                Assert.Equal(1, game.User.SignDays);
                Assert.Equal("+" + game.User.VirtualCoin, game.Text("Canvas/rewardObj/kuang/addmoneyNum"));
                Assert.False(game.Active("Canvas/gameObj/mid/btnNode/signBtn/redDot"));

                game.Call("Canvas/signObj", "signBtnCB");
                game.WatchVideo();
                Assert.Equal("今日已签到", game.Text("NWLoading/Canvas/tip/Text"));
                Assert.Equal(1, game.User.SignDays);
            }
        }

        [Fact]
        public void TaskPanelShowsWalletFiguresAndRedPacketTaskGivesCoins()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // Cash of 12.5 shows as 12.50元 in tx child 0. Child 1 holds the coin figures, and
                // its restNum reads a 0.30 gap.
                PlayerPrefs.SetFloat("cash", 12.5f);
                game.Call("Canvas/gameObj", "taskBtnCB");
                Transform tx = game.Find("Canvas/taskObj/tx").transform;
                Assert.Equal("12.50元", tx.GetChild(0).Find("moneyNum").GetComponent<Text>().text);
                Assert.Equal("还差<b><color=#fc3d59>0.30</color></b>", tx.GetChild(1).Find("kuang/restNum").GetComponent<Text>().text);

                // hbrwBtnCB pays coins for a video. Child 1 then shows the coin balance divided by
                // 100 with two decimals, e.g. 250 coins as 2.50元.
                game.Call("Canvas/taskObj", "hbrwBtnCB");
                game.WatchVideo();
                Assert.True(game.Active("Canvas/rewardObj"));
                Assert.Equal((game.User.VirtualCoin / 100f).ToString("0.00") + "元", tx.GetChild(1).Find("moneyNum").GetComponent<Text>().text);
                Assert.Equal("null", PlayerPrefs.GetString("sptj"));
            }
        }
    }
}
