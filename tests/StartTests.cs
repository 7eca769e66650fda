/*
 * Runs the game's start-up paths end to end through a Game harness, with one xunit Fact per path:
 * first boot and login, the real-name panel, the update popup and APK download, the WeChat login
 * checkbox and error tip, ID checking, and the device-info query. Each test creates a Game in a
 * using block, so it is disposed before the test returns. It then calls handler methods by object
 * path with Call, moves time forward with Wait, and asserts on active objects, UI text,
 * PlayerPrefs, static WxApi fields and the harness log.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Start-up, update, WeChat login, real-name, device report.</summary>
    public class StartTests
    {
        [Fact]
        public void StartUpWithoutTokenGoesToStartSceneAndWithTokenLoadsGameScene()
        {
            // A new GUID-named temp folder keeps this run's saved state apart from other runs, and
            // Restart below reads back what the first session wrote here.
            string data = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
            using (Game game = new Game(dataFolder: data))
            {
                game.Boot();
                Assert.True(GameObject.Find("SoundMgr").GetComponent<SoundMgr>().bgmSource.isPlaying);
                // The update test below boots with version 0.9.0 against this same 1.0.0 value and
                // gets bbsjPop instead of the login object.
                Assert.Equal("1.0.0", Utility.getValueWithKey2("front_newest_version"));
                Assert.True(game.Active("Canvas/bg/wxtxloginObj"));

                game.Call("Canvas/bg/wxtxloginObj", "wxLoginBtnCB");
                // Waiting 3 lets the login and scene load finish, and the token must be in
                // PlayerPrefs by then because the restart depends on it.
                game.Wait(3);
                Assert.True(game.Active("Canvas/gameObj"));
                Assert.False(string.IsNullOrEmpty(PlayerPrefs.GetString("token")));

                // a second start with the saved token: the loading chain goes straight to GameScene
                game.Restart();
                // The bar is fetched before waiting so its fill can be read once the loading chain
                // ends, where 1f means full.
                Image bar = GameObject.Find("Canvas").GetComponent<LoadingUI>().loading;
                game.Wait(3);
                Assert.Equal(1f, bar.fillAmount);
                Assert.True(game.Active("Canvas/gameObj"));
                // These are the idiom and level counts the loaded data must hold once GameScene is
                // up.
                Assert.Equal(12, WxApi.idiomsListData.Count);
                Assert.Equal(6, Utility.levelList.Count);
            }
            // The folder is removed only after the using block has disposed the Game.
            Directory.Delete(data, true);
        }

        [Fact]
        public void StartUpShowsRealNamePanelWhenSwitchIsOnAndUserUnverified()
        {
            // The data callback sets the switch to True, and LogIn followed by Restart starts a
            // session for a user who is not yet verified.
            using (Game game = new Game(data: d => Data.Config(d, "front_real_register_switch", "True")))
            {
                game.LogIn();
                game.Restart();
                game.Wait(3);
                Assert.True(game.Active("Canvas/smrzObj"));
                Assert.Equal(game.User.Nickname, game.Text("Canvas/smrzObj/kuang/headText/Text"));
            }
        }

        [Fact]
        public void UpdatePopupShowsNewVersionAndInstallsDownloadedApk()
        {
            using (Game game = new Game(version: "0.9.0"))
            {
                game.Boot();
                Assert.True(game.Active("Canvas/bbsjPop"));
                Assert.Equal("是否升级到1.0.0版本？", game.Text("Canvas/bbsjPop/kuang/bb"));
                Assert.Equal("新版本大小：12.5M", game.Text("Canvas/bbsjPop/kuang/dx"));
                // The notes panel must hold exactly three lines, counted by splitting on newline.
                Assert.Equal(3, game.Text("Canvas/bbsjPop/kuang/Panel/Text").Split('\n').Length);

                // a link that fails writes and installs nothing
                LitJson.JsonData link = Enumerable.Range(0, WxApi.updateDataConfig.Count).Select(i => WxApi.updateDataConfig[i]).First(c => c["config_key"].ToString() == "front_newest_apk_link");
                string good = link["config_val"].ToString();
                link["config_val"] = good.Replace("app.apk", "missing.apk");
                game.Call("Canvas/bbsjPop", "updateBtnCB");
                game.Wait(2);
                string apk = Path.Combine(Application.persistentDataPath, "test.apk");
                Assert.False(File.Exists(apk));
                // Logged counts log lines with this text, and zero means no install was tried.
                Assert.Equal(0, game.Logged("[Android] install"));

                // With the link restored, the second tap downloads a file of 64 * 1024 = 65536
                // bytes, and that size also appears in the install log line.
                link["config_val"] = good;
                game.Call("Canvas/bbsjPop", "updateBtnCB");
                game.Wait(2);
                Assert.Equal(64 * 1024, new FileInfo(apk).Length);
                Assert.Equal(1, game.Logged("[Android] install " + apk + " (65536 bytes)"));
                Assert.True(game.Active("Canvas/bbsjPop"));
            }
        }

        [Fact]
        public void WeChatLoginNeedsTheTickAndLandsInGameScene()
        {
            using (Game game = new Game())
            {
                game.Boot();
                string login = "Canvas/bg/wxtxloginObj";
                game.Call(login, "yhxyShow");
                Assert.True(game.Active(login + "/yhxy"));
                game.Call(login, "yhxyDisagreeBtn");
                Assert.False(game.Active(login + "/yhxy"));
                // After disagreeing, the checkbox shows sprite wxdl_btn_2_2, so the next login tap
                // is refused with a tip.
                Assert.Equal("wxdl_btn_2_2", game.Find(login + "/kuang/checkBox").GetComponent<Image>().sprite.name);

                game.Call(login, "wxLoginBtnCB");
                Assert.Equal("请勾选隐私协议与用户协议", game.Text("NWLoading/Canvas/tip/Text"));
                // The tip hides itself, and 1.1 seconds is enough for it to be gone.
                game.Wait(1.1f);
                Assert.False(game.Active("NWLoading/Canvas/tip"));

                // This fakes the Android side reporting an authorization error, which shows a
                // different tip.
                game.Call("Android", "ReceiveAuthorizeErrorMsg", "denied");
                Assert.Equal("请绑定微信后进入游戏", game.Text("NWLoading/Canvas/tip/Text"));

                // Ticking the checkbox first lets the same tap go through, after which WxApi is
                // bound and holds the harness user's token.
                game.Call(login, "checkBoxBtnCB");
                game.Call(login, "wxLoginBtnCB");
                game.Wait(3);
                Assert.True(game.Active("Canvas/gameObj"));
                Assert.True(WxApi.isBind);
                Assert.Equal(game.User.Token, WxApi.token);
            }
        }

        [Fact]
        public void RealNameChecksTheIdOnTheServerThenGoesOn()
        {
            using (Game game = new Game(data: d => Data.Config(d, "front_real_register_switch", "True")))
            {
                game.LogIn();
                string panel = "Canvas/bg/smrzObj";
                Assert.True(game.Active(panel));
                game.Find(panel + "/kuang/name/InputField").GetComponent<InputField>().text = "张三";
                // This ID has 17 characters and is refused with a format tip, leaving isRealName
                // at 0, while the 18-character one below is accepted after the wait.
                game.Find(panel + "/kuang/idcard/InputField").GetComponent<InputField>().text = "11010119900307123";
                game.Tap(panel + "/kuang/submitBtn");
                Assert.Equal("身份证号码格式不正确", game.Text("NWLoading/Canvas/tip/Text"));
                Assert.Equal(0, PlayerPrefs.GetInt("isRealName"));

                game.Find(panel + "/kuang/idcard/InputField").GetComponent<InputField>().text = "11010119900307123X";
                game.Tap(panel + "/kuang/submitBtn");
                game.Wait(3);
                Assert.Equal(1, PlayerPrefs.GetInt("isRealName"));
                Assert.True(game.User.IsRealName);
                Assert.True(game.Active("Canvas/gameObj"));
            }
        }

        [Fact]
        public void DeviceInfoIsAskedOnceAndReportedAfterLogin()
        {
            // The test gets its own temp folder so that Restart sees the first session's saved
            // state.
            string data = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
            using (Game game = new Game(dataFolder: data))
            {
                game.LogIn();
                Assert.Equal(AndroidActivity.OAID, WxApi.OAID);
                Assert.Contains(AndroidActivity.OAID, PlayerPrefs.GetString("hardware"));
                Assert.Contains(AndroidActivity.OAID, game.User.Hardware);
                // LogIn asks for device info exactly once, and the OAID ends up in WxApi,
                // PlayerPrefs and the harness user.
                Assert.Equal(1, game.Logged("[Android] getDeviceInfo"));

                game.Restart();
                // The count stays 1, so a restart with the same data folder does not ask again.
                Assert.Equal(1, game.Logged("[Android] getDeviceInfo"));
            }
            Directory.Delete(data, true);
        }
    }
}
