using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Settings, ads, sound, tips, PlayerPrefsX, Utility, text and motion helpers, the
    /// download client.</summary>
    public class OtherTests
    {
        [Fact]
        public void SettingsMuteAndVibrateSwitchIconsAndAgreementsReachTheLoginPanel()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                // The stub's GameObject.Find matches only root names, so this lookup needs
                // SoundMgr to be a root object.
                SoundMgr sound = GameObject.Find("SoundMgr").GetComponent<SoundMgr>();
                game.Call("Canvas/gameObj", "settingBtnCB");
                game.Call("Canvas/settingObj", "soundBtnCB");
                // soundBtnCB toggles: the first call mutes and swaps the icon to the 2 sprite, and
                // the second call restarts the bgm and restores the 1 sprite.
                Assert.True(SoundMgr.IsMute);
                // Exercises the example's smaller systems through the Game harness: each test
                // builds a Game, which starts the in-process server and resets the scripts' static
                // state, then drives it by booting or logging in, calling scripts' methods by
                // name, stepping frames and reading back components, PlayerPrefs, statics and the
                // log. Behaviour that leaves no trace in the UI, such as ads, vibration or the
                // download client, is checked by counting log lines. Disposing the Game at the end
                // of each using block fails the test if anything logged an error or exception, so
                // the asserts inside the block are not the only checks.
                Assert.False(sound.bgmSource.isPlaying);
                Assert.Equal("sz_btn_sy2", game.Find("Canvas/settingObj/kuang/soundBtn").GetComponent<Image>().sprite.name);
                game.Call("Canvas/settingObj", "soundBtnCB");
                Assert.True(sound.bgmSource.isPlaying);
                Assert.Equal("sz_btn_sy1", game.Find("Canvas/settingObj/kuang/soundBtn").GetComponent<Image>().sprite.name);

                game.Call("Canvas/settingObj", "vibrateBtnCB");
                Assert.False(SoundMgr.IsVibrate);
                Assert.Equal("sz_btn_zd2", game.Find("Canvas/settingObj/kuang/vibrateBtn").GetComponent<Image>().sprite.name);
                // With vibration switched off, Vibrate must leave no log line; the Utility test
                // shows the same call logging once under the default that Fresh restores.
                Utility.Vibrate();
                Assert.Equal(0, game.Logged("[Handheld] Vibrate"));

                game.Call("Canvas/settingObj", "yszcShow");
                Assert.True(game.Active("Canvas/settingObj/yszc"));
                game.Call("Canvas/settingObj", "yszcDisagreeBtn");
                Assert.False(game.Active("Canvas/settingObj/yszc"));
                WxTxLoginUI login = game.Find("Canvas/wxtxloginObj").GetComponent<WxTxLoginUI>();
                // Disagreeing in the settings' privacy panel must also clear both agreement flags
                // on the login panel, which are read here directly.
                Assert.False(login.isTick);
                Assert.False(login.yszc);
            }
        }

        [Fact]
        public void AdsInitOutOfEuAndInterstitialAfterItsDelay()
        {
            using (Game game = new Game(data: d =>
            {
                // The data callback edits the server's config before Server.Start, so these values
                // are what the game reads at login.
                Data.Config(d, "front_show_chaping_change", 100);
                Data.Config(d, "front_show_chaping_time", 5000);
            }))
            {
                game.LogIn();
                Assert.Equal(1, game.Logged("[TopOn] initSDK"));
                Assert.Equal(0, game.Logged("showGDPRAuth"));
                // Only the change in the count is checked, because login may already have shown an
                // interstitial: the count must be unchanged 1 s later and up by exactly one after
                // 2 s more, so the delayed show falls inside that window.
                int shown = game.Logged("[TopOn] showInterstitialAd");
                game.Wait(1f);
                Assert.Equal(shown, game.Logged("[TopOn] showInterstitialAd"));
                game.Wait(2f);
                Assert.Equal(shown + 1, game.Logged("[TopOn] showInterstitialAd"));
                Assert.True(game.Logged("[TopOn] loadInterstitialAd") >= 2);
            }
        }

        [Fact]
        public void SoundLoadsItsClipsPlaysEffectsAndChangesBgm()
        {
            using (Game game = new Game())
            {
                // Boot alone is enough here, since the sound children and their clips must already
                // exist before login.
                game.Boot();
                SoundMgr sound = GameObject.Find("SoundMgr").GetComponent<SoundMgr>();
                foreach (string name in new[] { "Bgm", "Button", "GetMoney", "Congratulate", "True", "False", "Success" })
                    Assert.Equal(name, sound.transform.Find(name).GetComponent<AudioSource>().clip.name);
                Assert.Equal("Bgm", sound.bgmSource.clip.name);

                sound.PlaySound("Success", true);
                AudioSource success = sound.transform.Find("Success").GetComponent<AudioSource>();
                Assert.True(success.isPlaying && success.loop);
                sound.StopSound("Success");
                Assert.False(success.isPlaying);

                sound.ChangeBgm("True");
                Assert.Equal("True", sound.bgmSource.clip.name);
                sound.StopBgm();
                Assert.False(sound.bgmSource.isPlaying);
                // After MuteAll, PlaySound must not start the source; the stub's Play would
                // otherwise set isPlaying at once.
                sound.MuteAll();
                sound.PlaySound("Button");
                Assert.False(sound.transform.Find("Button").GetComponent<AudioSource>().isPlaying);
            }
        }

        [Fact]
        public void TipsAndWaitOverlayShowAndHide()
        {
            using (Game game = new Game())
            {
                game.Boot();
                NWLoading.instance.showWaitTip();
                Assert.True(game.Active("NWLoading/Canvas/wait"));
                NWLoading.instance.showTip("提示");
                Assert.True(game.Active("NWLoading/Canvas/tip"));
                Assert.Equal("提示", game.Text("NWLoading/Canvas/tip/Text"));
                // A single HideTip call must close both the wait overlay and the tip.
                NWLoading.instance.HideTip();
                Assert.False(game.Active("NWLoading/Canvas/wait"));
                Assert.False(game.Active("NWLoading/Canvas/tip"));
            }
        }

        [Fact]
        public void PlayerPrefsXKeepsArraysAndVectors()
        {
            // The Game is built only for its fresh PlayerPrefs folder and reset state; nothing is
            // booted.
            using (new Game())
            {
                Assert.True(PlayerPrefsX.SetVector3("v", new Vector3(1, 2.5f, -3)));
                Assert.Equal(2.5f, PlayerPrefsX.GetVector3("v").y);
                PlayerPrefsX.SetBoolArray("b", true, false);
                Assert.Equal(new[] { true, false }, PlayerPrefsX.GetBoolArray("b"));
                PlayerPrefsX.SetIntArray("i", 1, -1, 0);
                Assert.Equal(new[] { 1, -1, 0 }, PlayerPrefsX.GetIntArray("i"));
                PlayerPrefsX.SetFloatArray("f", 0.5f, 2f);
                Assert.Equal(new[] { 0.5f, 2f }, PlayerPrefsX.GetFloatArray("f"));
                // "a b" checks that a space inside an element survives the round trip; s2 is
                // stored with ',' as the separator and must be read back with the same character.
                PlayerPrefsX.SetStringArray("s", "a b", "c");
                Assert.Equal(new[] { "a b", "c" }, PlayerPrefsX.GetStringArray("s"));
                PlayerPrefsX.SetStringArray("s2", ',', "x", "y");
                Assert.Equal(new[] { "x", "y" }, PlayerPrefsX.GetStringArray("s2", ','));
            }
        }

        [Fact]
        public void UtilitySortsBuildsParametersAndReadsConfig()
        {
            using (Game game = new Game())
            {
                game.LogIn();
                var dic = new System.Collections.Generic.Dictionary<string, string> { ["b"] = "2", ["a"] = "1", ["c"] = "3" };
                // With string values, DictionSort orders the keys a, b, c before parseObjUrlPara
                // joins them as key=value pairs with &; with int values the same call must give c,
                // b, a.
                Assert.Equal("a=1&b=2&c=3", Utility.parseObjUrlPara(Utility.DictionSort(dic)));
                var counts = new System.Collections.Generic.Dictionary<string, int> { ["a"] = 1, ["c"] = 3, ["b"] = 2 };
                Assert.Equal(new[] { "c", "b", "a" }, Utility.DictionSort(counts).Keys);
                // SortJson must reorder the object's keys alphabetically, and parseObjUrlPara2
                // must reorder them and also flatten them into a query string.
                Assert.Equal("{\"a\":1,\"b\":\"x\"}", Utility.SortJson("{\"b\":\"x\",\"a\":1}"));
                Assert.Equal("a=1&b=x", Utility.parseObjUrlPara2("{\"b\":\"x\",\"a\":1}"));
                // The default timestamp is in seconds, within five seconds of now; passing true
                // must give 13 digits, the length of a current Unix time in milliseconds.
                Assert.InRange(long.Parse(Utility.GetTimeStamp()), DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5);
                Assert.Equal(13, Utility.GetTimeStamp(true).Length);

                Assert.Equal("100", Utility.getValueWithKey("front_exchange_rate"));
                Assert.Null(Utility.getValueWithKey("no_such_key"));
                Assert.Equal(new[] { 3, 5, 10, 20, 50, 100 }, Utility.levelList);
                Assert.Equal(new[] { "30", "30", "50", "20" }, Utility.allKindList);
                string[] arr = { "a", "b", "c", "d" };
                // Sorting the shuffled result checks that shuffleArr keeps exactly the same
                // elements, whatever order it picks.
                Assert.Equal(new[] { "a", "b", "c", "d" }, Utility.shuffleArr(arr).OrderBy(x => x));
                Utility.Vibrate();
                Assert.Equal(1, game.Logged("[Handheld] Vibrate"));
            }
        }

        [Fact]
        public void NonBreakingSpaceReplacesSpacesAndRotationLoopTurns()
        {
            using (Game game = new Game())
            {
                GameObject label = new GameObject("label");
                label.AddComponent<NonBreakingSpaceTextComponent>();
                // The stub's GetComponent adds the missing Text on first request, and setting its
                // text fires the dirty-vertices callbacks, the only way the spaces can become
                // U+00A0.
                label.GetComponent<Text>().text = "a b c";
                Assert.Equal("a\u00A0b\u00A0c", label.GetComponent<Text>().text);

                GameObject loop = new GameObject("loop");
                RotationLoop rotation = loop.AddComponent<RotationLoop>();
                // Four stepped frames must turn the object to exactly 2 degrees on z, compared to
                // three decimals.
                Host.Step(4);
                Assert.Equal(2f, loop.transform.eulerAngles.z, 3);
                // RotationLoop's own check: no turn while it is not active in the hierarchy
                loop.SetActive(false);
                // Update is not public, so it is reached by reflection; a direct call goes around
                // the frame loop, so only the script itself can keep the angle at 2.
                typeof(RotationLoop).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rotation, null);
                Assert.Equal(2f, loop.transform.eulerAngles.z, 3);
            }
        }

        [Fact]
        public void DownloadClientOffAndroidOnlyLogs()
        {
            using (Game game = new Game())
            {
                // The type is looked up by name in the game's assembly and built with nonPublic
                // set, so a non-public constructor is accepted too.
                var client = (AnyThinkAds.Common.IATDownloadClient)Activator.CreateInstance(typeof(WxApi).Assembly.GetType("AnyThinkAds.UnityDownloadClient"), true);
                client.setListener(null);
                // Off Android, setListener must only log; exactly one such line is expected.
                Assert.Equal(1, game.Logged("Must run on Android platform"));
            }
        }
    }
}
