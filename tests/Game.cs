using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One run of the game as the example drives it: the server stand-in in-process on a free loopback port,
    /// a fresh PlayerPrefs folder, the example's scenes and prefabs, frames stepped by hand.
    /// </summary>
    public sealed class Game : IDisposable
    {
        static bool registered;
        public readonly GameServer.Server Server;
        public readonly List<string> Errors = new List<string>();
        public readonly List<string> Logs = new List<string>();
        readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

        public Game(string version = "1.0.0", Action<JsonObject> data = null, string dataFolder = null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server = new GameServer.Server("http://127.0.0.1:" + port + "/");
            data?.Invoke(Server.Data);
            Server.Start();

            Host.DataPath = dataFolder ?? dataPath;
            Host.Version = version;
            WxApi.url = "http://127.0.0.1:" + port + "/";
            Fresh();
            Application.logMessageReceived += OnLog;
            if (!registered)
            {
                Example.Scenes.Register();
                registered = true;
            }
            // as a built player: no project folder around the working folder
            Environment.CurrentDirectory = AppContext.BaseDirectory;
        }

        /// <summary>What a new process has: no objects, and the scripts' static state at its start.</summary>
        static void Fresh()
        {
            Host.Reset();
            Utility.hbtxList.Clear();
            Utility.allKindList.Clear();
            Utility.rewardList.Clear();
            typeof(PowerMgr).GetField("main", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            foreach (FieldInfo f in typeof(WxApi).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (f.FieldType == typeof(LitJson.JsonData)) f.SetValue(null, null);
            }
            WxApi.is_select_good = false;
            SoundMgr.IsMute = false;
            SoundMgr.IsVibrate = true;
        }

        void OnLog(string message, string stack, LogType type)
        {
            Logs.Add(message);
            if (type == LogType.Exception || type == LogType.Error) Errors.Add(message + "\n" + stack);
        }

        /// <summary>Starts at LoadingScene as the example does and lets the start-up chain run.</summary>
        public Game Boot()
        {
            Start();
            Wait(3);
            return this;
        }

        static void Start()
        {
            SceneManager.LoadScene("LoadingScene");
            Host.Step();
            AndroidActivity.SendOAID();
        }

        /// <summary>Boots and logs in through the start screen, landing in GameScene.</summary>
        public Game LogIn()
        {
            Boot();
            Call("Canvas/bg/wxtxloginObj", "wxLoginBtnCB");
            Wait(3);
            return this;
        }

        /// <summary>Quits and starts the game again on the same data folder, as a second start would.</summary>
        public Game Restart()
        {
            PlayerPrefs.Save();
            Fresh();
            Start();
            Host.Step(5);
            return this;
        }

        public GameServer.User User { get { return Server.Users.Values.Single(); } }

        public void Wait(float seconds) { Host.Wait(seconds); }

        public GameObject Find(string path)
        {
            GameObject go = Example.Program.Resolve(path);
            Assert.True(go != null, "not found: " + path);
            return go;
        }

        public bool Active(string path) { return Find(path).activeInHierarchy; }

        public string Text(string path) { return Find(path).GetComponent<Text>().text; }

        public void Call(string path, string method, object arg = null)
        {
            Find(path).SendMessage(method, arg);
            Host.Step(5);
        }

        public void Tap(Transform button)
        {
            Assert.True(button.gameObject.activeInHierarchy && button.GetComponent<Button>().interactable, "cannot tap " + button.name);
            button.GetComponent<Button>().onClick.Invoke();
            Host.Step(5);
        }

        public void Tap(string path) { Tap(Find(path).transform); }

        /// <summary>The option button under content1/content2 whose Text reads text, or null.</summary>
        public Transform Option(string text)
        {
            foreach (string content in new[] { "content1", "content2" })
            {
                Transform c = Find("Canvas/gameObj/mid/choose/" + content).transform;
                for (int i = 0; i < c.childCount; i++)
                {
                    if (c.GetChild(i).gameObject.activeSelf && c.GetChild(i).Find("Text").GetComponent<Text>().text == text) return c.GetChild(i);
                }
            }
            return null;
        }

        /// <summary>The withdrawal panel's row of the tier with that id.</summary>
        public Transform Tier(string id)
        {
            Transform content = Find("Canvas/newHBTXObj/kuang/ScrollView/Viewport/Content").transform;
            return Enumerable.Range(0, content.childCount).Select(content.GetChild).First(r => r.Find("txId").GetComponent<Text>().text == id);
        }

        /// <summary>How many options are still shown.</summary>
        public int Options()
        {
            int n = 0;
            foreach (string content in new[] { "content1", "content2" })
            {
                Transform c = Find("Canvas/gameObj/mid/choose/" + content).transform;
                for (int i = 0; i < c.childCount; i++) n += c.GetChild(i).gameObject.activeSelf ? 1 : 0;
            }
            return n;
        }

        /// <summary>The answer character that the level leaves out.</summary>
        public string Missing()
        {
            string answer = WxApi.idiomsListData[PlayerPrefs.GetInt("level", 1) - 1]["answer"].ToString();
            for (int i = 0; i < 4; i++)
            {
                if (Text("Canvas/gameObj/mid/answer/slot" + i + "/Text") == "") return answer.Substring(i, 1);
            }
            return null;
        }

        /// <summary>Watches the rewarded video that a button asked for, to its reward.</summary>
        public void WatchVideo() { Host.Step(5); }

        /// <summary>Every logged line that contains the text.</summary>
        public int Logged(string text) { return Logs.Count(l => l.Contains(text)); }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            Host.Reset();
            Server.Stop();
            if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
            Assert.True(Errors.Count == 0, string.Join("\n", Errors));
        }
    }
}
