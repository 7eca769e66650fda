/*
 * Drives the game scene through one level and its side features. It covers the picture and the
 * three shown characters, wrong and right option taps, the option-removal stock and its video,
 * cash and fragment options, vitality spent on bubbles, the level red-packet box, and the result
 * panel leading to the next level. Each test builds a Game inside a using block so it is disposed
 * at the end, and logs in. It then taps UI paths, calls callbacks by name, finishes rewards with
 * WatchVideo and moves time on with Wait. Finally it asserts on texts, sprites, PlayerPrefs and
 * the User record that game exposes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>A level, removing an option, cash and fragment options, vitality and bubbles,
    /// the red-packet button, the result and the next level.</summary>
    public class PlayTests
    {
        /// <summary>
        /// Path prefix of the answer row. Slots are named slot0 to slot3 beneath it, each with a
        /// Text child that holds its character.
        /// </summary>
        const string Answer = "Canvas/gameObj/mid/answer/";

        [Fact]
        public void LevelShowsPictureThreeCharactersAndCompletesOnTheRightOption()
        {
            // Seeding Unity's generator before the Game is built makes any UnityEngine.Random
            // draws repeat from run to run. The test still reads the missing character with
            // Missing rather than assuming it.
            UnityEngine.Random.InitState(7);
            // The data hook edits the config before login. Tests that play plain levels put -1 in
            // the first two entries of front_all_reward_chance, while the cash and fragment test
            // puts 100 there and then expects options named 现金 and 碎片.
            using (Game game = new Game(data: d => Data.Config(d, "front_all_reward_chance", new System.Text.Json.Nodes.JsonArray(-1, -1, 0, 0))))
            {
                game.LogIn();
                Image pic = game.Find("Canvas/gameObj/mid/kuang/Pic").GetComponent<Image>();
                Assert.Equal("idiom_1.png", pic.sprite.name);
                // Counts the four slots whose text is not empty. A count of three means exactly
                // one slot is left blank for the player.
                Assert.Equal(3, Enumerable.Range(0, 4).Count(i => game.Text(Answer + "slot" + i + "/Text") != ""));

                string missing = game.Missing();
                Transform right = game.Option(missing);
                Transform row2 = game.Find("Canvas/gameObj/mid/choose/content2").transform;
                // Takes the first option in the second choice row that is not the right one. First
                // throws if that row holds only the right option.
                Transform wrong = Enumerable.Range(0, row2.childCount).Select(i => row2.GetChild(i)).First(t => t != right);
                // The blank slot's index is the missing character's position in the level-1 idiom,
                // e.g. 开 gives 3 and 春 gives 0.
                int slot = "春暖花开".IndexOf(missing);
                game.Tap(wrong);
                // A wrong tap hides that option from the choice rows and gives the blank slot the
                // zjm_dt_3 sprite.
                Assert.False(wrong.gameObject.activeSelf);
                Assert.Equal("zjm_dt_3", game.Find(Answer + "slot" + slot).GetComponent<Image>().sprite.name);
                game.Wait(1.2f);
                // By 1.2 s after the wrong tap, the slot's Animator speed is expected to be 0, so
                // its animation has stopped.
                Assert.Equal(0f, game.Find(Answer + "slot" + slot).GetComponent<Animator>().speed);
                // Tapping the slot undoes the choice: the wrong option returns and the slot text
                // empties, leaving the slot free for the right character.
                game.Tap(Answer + "slot" + slot);
                Assert.True(wrong.gameObject.activeSelf);
                Assert.Equal("", game.Text(Answer + "slot" + slot + "/Text"));

                game.Tap(right);
                Assert.Equal(missing, game.Text(Answer + "slot" + slot + "/Text"));
                // a tap on the filled slot while the result waits changes nothing
                game.Tap(Answer + "slot" + slot);
                Assert.Equal(missing, game.Text(Answer + "slot" + slot + "/Text"));
                // Two seconds of game time are enough for the result panel and the tgjlPopObj
                // popup to be open together.
                game.Wait(2);
                Assert.True(game.Active("Canvas/resultObj"));
                Assert.True(game.Active("Canvas/tgjlPopObj"));
            }
        }

        [Fact]
        public void LevelOneGuidePointsAtTheLastCharacter()
        {
            // Searches seeds from 0 for the first whose System.Random sequence, after two
            // Next(100) draws, gives 3 from Next(4). The break is the loop's only exit, and only
            // that seed reaches UnityEngine.Random.InitState.
            for (int seed = 0; ; seed++)
            {
                System.Random r = new System.Random(seed);
                r.Next(100);
                r.Next(100);
                if (r.Next(4) != 3) continue;
                UnityEngine.Random.InitState(seed);
                break;
            }
            using (Game game = new Game())
            {
                game.LogIn();
                // Index 3 of 春暖花开 is 开, which the test expects to be missing under that seed, with
                // the guide's fingerTip shown on its option.
                Assert.Equal("开", game.Missing());
                Assert.True(game.Option("开").Find("fingerTip").gameObject.activeSelf);
            }
        }

        [Fact]
        public void RemoveOptionUsesStockThenAVideo()
        {
            using (Game game = new Game(data: d => Data.Config(d, "front_all_reward_chance", new System.Text.Json.Nodes.JsonArray(-1, -1, 0, 0))))
            {
                game.LogIn();
                // With one removal in stock, boomBtnCB spends it without a video, leaves only the
                // right option and drops the stock to 0.
                PlayerPrefs.SetInt("boom", 1);
                game.Call("Canvas/gameObj", "boomBtnCB");
                Assert.Equal(1, game.Options());
                Assert.NotNull(game.Option(game.Missing()));
                Assert.Equal(0, PlayerPrefs.GetInt("boom"));
                // AdViews counts videos on the server side, so 0 here shows that the stocked
                // removal cost no video.
                Assert.Equal(0, game.User.AdViews);

                // none in stock: a video, and with nothing left to remove the removal goes into stock
                game.Call("Canvas/gameObj", "boomBtnCB");
                game.WatchVideo();
                Assert.Equal(1, game.User.AdViews);
                Assert.Equal(1, game.Options());
                // The stock count is read from the dismiss button's timeNum text.
                Assert.Equal("1", game.Text("Canvas/gameObj/mid/btnNode/dismissBtn/time/timeNum"));
            }
        }

        [Fact]
        public void CashOptionGivesCoinsAndFragmentOptionGivesFragments()
        {
            // Here front_all_reward_chance starts with 100, 100, and the test then finds options
            // named 现金 and 碎片 to tap.
            using (Game game = new Game(data: d => Data.Config(d, "front_all_reward_chance", new System.Text.Json.Nodes.JsonArray(100, 100, 0, 0))))
            {
                game.LogIn();
                // xenewerObj is open at level 1, as the newcomer test in RewardTests shows, so
                // HideTip is called on it before any option is tapped.
                game.Call("Canvas/xenewerObj", "HideTip");
                game.Tap(game.Option("现金"));
                game.WatchVideo();
                // After the video reward, the sptj key holds the literal string null; the
                // task-panel test expects the same.
                Assert.Equal("null", PlayerPrefs.GetString("sptj"));
                Assert.True(game.Active("Canvas/rewardObj"));
                // The shown increase equals the user's whole VirtualCoin balance, and that balance
                // is also saved under virtual_coin.
                Assert.Equal("+" + game.User.VirtualCoin, game.Text("Canvas/rewardObj/kuang/addmoneyNum"));
                Assert.Equal(game.User.VirtualCoin, PlayerPrefs.GetInt("virtual_coin"));

                game.Tap(game.Option("碎片"));
                game.WatchVideo();
                Assert.True(game.Active("Canvas/jigsawRewardObj"));
                Assert.Equal("拼图+1", game.Text("Canvas/jigsawRewardObj/kuang/Text"));
                // Voucher counts fragments on the server. The single record carries the task name
                // 答题领碎片.
                Assert.Equal(1, game.User.Voucher);
                Assert.Equal("答题领碎片", game.User.Records.Single().TaskName);
            }
        }

        [Fact]
        public void BubbleSpendsVitalityForCoinsAndVitalityComesBack()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // Vitality starts full at 3, as the later readings show. bubble2 is visible and
                // the max label shows in place of a countdown.
                Assert.True(game.Active("Canvas/gameObj/mid/bubbles/bubble2"));
                Assert.True(game.Active("Canvas/gameObj/top/power/powerMaxText"));
                game.Tap("Canvas/gameObj/mid/bubbles/bubble0");
                Assert.True(game.Active("Canvas/bubblePopObj"));
                game.Call("Canvas/bubblePopObj", "openBtnCB");
                game.WatchVideo();
                Assert.False(game.Active("Canvas/bubblePopObj"));
                Assert.True(game.Active("Canvas/rewardObj"));
                Assert.True(game.User.VirtualCoin > 0);
                // Opening a bubble with a video spends one vitality, 3 to 2. bubble2 then hides,
                // and an mm:ss countdown to the next point replaces the max label.
                Assert.Equal("2", game.Text("Canvas/gameObj/top/power/powerNumText"));
                Assert.False(game.Active("Canvas/gameObj/mid/bubbles/bubble2"));
                Assert.True(game.Active("Canvas/gameObj/top/power/powerTimeText"));
                Assert.Matches("^\\d\\d:\\d\\d$", game.Text("Canvas/gameObj/top/power/powerTimeText"));

                // restores once mainVitalityRestoreSecond have passed since the stamp
                PowerMgr.Main.getVitalityTime = DateTime.Now.AddSeconds(-4).ToString();
                game.Wait(0.1f);
                Assert.Equal("3", game.Text("Canvas/gameObj/top/power/powerNumText"));
                Assert.Equal("已满", game.Text("Canvas/gameObj/top/power/powerMaxText"));

                // The add button opens powerAddObj, and its addBtnCB adds 3 vitality: 3 to 6,
                // beyond the full mark.
                game.Tap("Canvas/gameObj/top/power/addBtn");
                game.Call("Canvas/powerAddObj", "addBtnCB");
                Assert.Equal("6", game.Text("Canvas/gameObj/top/power/powerNumText"));

                // more vitality than bubbles: a bubble still spends one
                game.Tap("Canvas/gameObj/mid/bubbles/bubble0");
                game.Call("Canvas/bubblePopObj", "openBtnCB");
                game.WatchVideo();
                Assert.Equal("5", game.Text("Canvas/gameObj/top/power/powerNumText"));
            }
        }

        [Fact]
        public void RedPacketButtonFillsToTheLevelBoxWhichGivesTheLevelsAmount()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // at level 1 the box of level 3 pops up once by itself
                Assert.True(game.Active("Canvas/levelBoxObj"));
                // After the automatic popup is closed, three RedPacketBtnCB calls leave the box
                // shut and the fourth opens it. gameObj then holds 4 money(Clone) children, as
                // many as the calls made.
                game.Call("Canvas/levelBoxObj", "closeBtnCB");
                for (int i = 0; i < 3; i++) game.Call("Canvas/gameObj", "RedPacketBtnCB");
                Assert.False(game.Active("Canvas/levelBoxObj"));
                game.Call("Canvas/gameObj", "RedPacketBtnCB");
                Assert.True(game.Active("Canvas/levelBoxObj"));
                Transform gameObj = game.Find("Canvas/gameObj").transform;
                Assert.Equal(4, Enumerable.Range(0, gameObj.childCount).Count(i => gameObj.GetChild(i).name == "money(Clone)"));

                game.Call("Canvas/levelBoxObj", "openBtnCB");
                game.WatchVideo();
                Assert.True(game.Active("Canvas/hbRewardObj"));
                // The level-3 box pays 0.30 into cash. The progress text shows 300 minus that,
                // 299.70, and get1 becomes 1.
                Assert.Equal(0.3f, PlayerPrefs.GetFloat("cash"), 3);
                Assert.Equal("+0.30", game.Text("Canvas/hbRewardObj/kuang/hb/moneyNum"));
                Assert.Equal("仅差299.70元可提现", game.Text("Canvas/hbRewardObj/kuang/progress/restNum/restText"));
                Assert.Equal("0.30元", game.Text("Canvas/gameObj/top/hb/moneyText"));
                Assert.Equal(1, PlayerPrefs.GetInt("get1"));
            }
        }

        [Fact]
        public void ResultShowsTheIdiomAndNextLevelReloadsAtTheNextLevel()
        {
            using (Game game = new Game(data: d => Data.Config(d, "front_all_reward_chance", new System.Text.Json.Nodes.JsonArray(-1, -1, 0, 0))))
            {
                game.LogIn();
                game.Tap(game.Option(game.Missing()));
                game.Wait(2);
                // The result panel takes the explanation and source from the first idiom entry,
                // which matches the level-1 idiom 春暖花开.
                Assert.Equal("春暖花开", game.Text("Canvas/resultObj/kuang/answer"));
                Assert.Equal(WxApi.idiomsListData[0]["explain"].ToString(), game.Text("Canvas/resultObj/kuang/explain"));
                Assert.Equal(WxApi.idiomsListData[0]["source"].ToString(), game.Text("Canvas/resultObj/kuang/source"));
                // The next box is at level 3. With level 1 just passed, 3 minus 1 gives the 2 more
                // passes in the bolded count.
                Assert.Equal("3", game.Text("Canvas/resultObj/progress/first/levelNum"));
                Assert.Contains("再通过<b><color=#fc3d59>2</color></b>关", game.Text("Canvas/resultObj/nextLevelBtn/down/Text"));
                // No fragment popup appears at level 1; the level-2 check below expects one.
                Assert.False(game.Active("Canvas/fragmentPopObj"));

                // Collecting tgjlPopObj's reward through a video closes it and opens rewardObj.
                game.Call("Canvas/tgjlPopObj", "openBtnCB");
                game.WatchVideo();
                Assert.True(game.Active("Canvas/rewardObj"));
                Assert.False(game.Active("Canvas/tgjlPopObj"));

                game.Call("Canvas/resultObj", "NextLevelBtnCB");
                // Half a second lets the reload finish. The level is then 2 both in PlayerPrefs
                // and on the server.
                game.Wait(0.5f);
                Assert.Equal(2, PlayerPrefs.GetInt("level"));
                Assert.Equal(2, game.User.Level);
                Assert.Equal("2", game.Text("Canvas/gameObj/mid/kuang/levelNum"));

                // level 2 reaches front_fragment_level_start: the fragment popup gives a fragment for a video
                game.Call("Canvas/newerObj", "hide");
                game.Tap(game.Option(game.Missing()));
                game.Wait(2);
                Assert.True(game.Active("Canvas/fragmentPopObj"));
                game.Call("Canvas/fragmentPopObj", "getBtnCB");
                game.WatchVideo();
                Assert.True(game.Active("Canvas/jigsawRewardObj"));
                Assert.Equal(1, game.User.Voucher);
            }
        }
    }
}
