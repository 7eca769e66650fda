// The host's part (what the Unity editor's scenes and prefabs hold): builds LoadingScene, StartScene,
// GameScene and the prefabs with the objects, scripts and serialized fields that the game's scripts look up.
// Objects that no script needs by name are left out: Transform.Find makes them blank when asked.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Every builder makes new root objects: a scene builder's roots form its scene, and a prefab
    /// builder returns the single root it made.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Scenes are registered under the names LoadScene uses and prefabs under Resources-style
        /// paths; each prefab entry is a function, so a new object is built each time that function
        /// runs.
        /// </summary>
        public static void Register()
        {
            Host.RegisterScene("LoadingScene", LoadingScene);
            Host.RegisterScene("StartScene", StartScene);
            Host.RegisterScene("GameScene", GameScene);

            // The three choose prefabs share one shape and differ only in their name and in
            // whether they get an icon Image; normalChoose gets none.
            Host.RegisterPrefab("Prefabs/normalChoose", () => Choose("normalChoose", false));
            Host.RegisterPrefab("Prefabs/cashChoose", () => Choose("cashChoose", true));
            Host.RegisterPrefab("Prefabs/spChoose", () => Choose("spChoose", true));
            Host.RegisterPrefab("Prefabs/hbtxContent", () =>
            {
                GameObject row = new GameObject("hbtxContent");
                // "loadingPre/progressNum" also makes the blank loadingPre parent, which the next
                // line reuses for loadingBack.
                foreach (string name in new[] { "amount", "state", "txId", "index", "taskName", "loadingPre/progressNum" })
                    Node(row.transform, name).AddComponent<Text>();
                Node(row.transform, "loadingPre/loadingBack").AddComponent<Image>();
                Node(row.transform, "getBtn").AddComponent<Button>();
                // The finger hint starts hidden under an active button.
                Node(row.transform, "getBtn/finger", false);
                return row;
            });
            Host.RegisterPrefab("Prefabs/txxzContent", () => Texts("txxzContent", "mainText"));
            Host.RegisterPrefab("Prefabs/jigsawContent", () => Texts("jigsawContent", "titleName", "time", "addNum"));
            Host.RegisterPrefab("Prefabs/rpPop", () => Coins<rpPopFuc>("rpPop"));
            Host.RegisterPrefab("Prefabs/cashPop", () => Coins<cashPopFuc>("cashPop"));
            Host.RegisterPrefab("Prefabs/money", () =>
            {
                GameObject money = new GameObject("money");
                money.AddComponent<Image>();
                return money;
            });
        }

        /// <summary>Makes the child at path (blank objects along the way) and sets it active or not.</summary>
        static GameObject Node(Transform parent, string path, bool active = true)
        {
            // Because a missing path is made rather than returned as null, the same path can be
            // passed again to reach an object already made, as with "Canvas/tip" and then
            // "Canvas/tip/bg"; each call sets that object's active state again.
            GameObject go = parent.Find(path).gameObject;
            go.SetActive(active);
            return go;
        }

        static T Script<T>(Transform parent, string path, bool active = true) where T : Component
        {
            // Node keeps its default active value here, and the requested state is set only after
            // AddComponent, so the script is always added while its object is active.
            GameObject go = Node(parent, path);
            T script = go.AddComponent<T>();
            go.SetActive(active);
            return script;
        }

        static GameObject Choose(string name, bool icon)
        {
            GameObject choose = new GameObject(name);
            choose.AddComponent<Button>();
            Node(choose.transform, "Text").AddComponent<Text>();
            Node(choose.transform, "fingerTip", false);
            if (icon) Node(choose.transform, "icon").AddComponent<Image>();
            return choose;
        }

        /// <summary>
        /// Each named child gets a Text; names with slashes nest and create blank parents.
        /// </summary>
        static GameObject Texts(string name, params string[] children)
        {
            GameObject go = new GameObject(name);
            foreach (string child in children) Node(go.transform, child).AddComponent<Text>();
            return go;
        }

        static GameObject Coins<T>(string name) where T : Component
        {
            GameObject pop = new GameObject(name);
            pop.AddComponent<T>();
            // Exactly five coin Images, coin0 to coin4, sit next to the pop script on the root.
            for (int i = 0; i < 5; i++) Node(pop.transform, "coin" + i).AddComponent<Image>();
            return pop;
        }

        static void LoadingScene()
        {
            GameObject camera = new GameObject("Main Camera");
            // The four ad scripts share the camera object.
            camera.AddComponent<TopOn>();
            camera.AddComponent<VideoTopOn>();
            camera.AddComponent<InterstitialTopOn>();
            camera.AddComponent<BannerTopOn>();

            GameObject sound = new GameObject("SoundMgr");
            SoundMgr soundMgr = sound.AddComponent<SoundMgr>();
            // All four AudioSources are assigned before LoadSound is called, and only bgmSource
            // loops.
            soundMgr.efxSource = sound.AddComponent<AudioSource>();
            soundMgr.musicSource = sound.AddComponent<AudioSource>();
            soundMgr.bgmSource = sound.AddComponent<AudioSource>();
            soundMgr.bgmSource.loop = true;
            soundMgr.loopSound = sound.AddComponent<AudioSource>();
            soundMgr.LoadSound();

            GameObject loading = new GameObject("NWLoading");
            loading.AddComponent<NWLoading>();
            // wait and tip start hidden, while bg and Text below tip are made active, so they show
            // as soon as tip is shown.
            Node(loading.transform, "Canvas/wait", false);
            Node(loading.transform, "Canvas/tip", false);
            Node(loading.transform, "Canvas/tip/bg");
            Node(loading.transform, "Canvas/tip/Text").AddComponent<Text>();

            GameObject android = new GameObject("Android");
            android.AddComponent<ReceiveAndroidToUnityMsg>();
            android.AddComponent<ReceiveOAIDFromAndroid>();
            new GameObject("TimeMgr").AddComponent<TimeMgr>();
            new GameObject("Network").AddComponent<Network>();

            GameObject canvas = new GameObject("Canvas");
            LoadingUI loadingUI = canvas.AddComponent<LoadingUI>();
            // The bar's Image is handed to LoadingUI directly and starts empty at fill 0.
            loadingUI.loading = Node(canvas.transform, "loadingBar/loading").AddComponent<Image>();
            loadingUI.loading.fillAmount = 0;
            // bbsjPop and the real-name panel exist from the start but are hidden.
            Script<BbsjPopUI>(canvas.transform, "bbsjPop", false);
            RealName(canvas.transform);
        }

        static void RealName(Transform parent)
        {
            // Shared by LoadingScene and StartScene: a hidden smrzObj with a header Text and
            // InputFields for name and ID card, which the type command can fill by path.
            RealNameUI realName = Script<RealNameUI>(parent, "smrzObj", false);
            Node(realName.transform, "kuang/headText/Text").AddComponent<Text>();
            Node(realName.transform, "kuang/name/InputField").AddComponent<InputField>();
            Node(realName.transform, "kuang/idcard/InputField").AddComponent<InputField>();
        }

        static void Agreements(Transform panel)
        {
            // Both agreement children start hidden under whichever panel is passed in.
            Node(panel, "yhxy", false);
            Node(panel, "yszc", false);
        }

        static void StartScene()
        {
            GameObject canvas = new GameObject("Canvas");
            Transform bg = Node(canvas.transform, "bg").transform;
            // Here wxtxloginObj stays active under bg; in GameScene the same name is a panel
            // directly under Canvas and starts hidden.
            Agreements(Script<WxTxLoginUI>(bg, "wxtxloginObj").transform);
            RealName(bg);
        }

        /// <summary>
        /// panels and panelNames are parallel: index i pairs a script type with its object's name,
        /// as typeof(TghbUI) with "tgjlPopObj" at index 16; both hold 24 entries and must change
        /// together.
        /// </summary>
        static readonly Type[] panels =
        {
            typeof(rewardUI), typeof(hbRewardUI), typeof(TaskUI), typeof(SignPanelUI), typeof(TurntableUI),
            typeof(ResultUI), typeof(mywalletUI), typeof(dehbtxUI), typeof(newHBTXUI), typeof(ExchangeUI),
            typeof(chooseRewardUI), typeof(jigsawRewardUI), typeof(jigsawDetailUI), typeof(fragmentPopUI),
            typeof(bubblePopObj), typeof(levelBoxUI), typeof(TghbUI), typeof(xenewerUI), typeof(newerUI),
            typeof(successTxUI), typeof(settingUI), typeof(WxTxLoginUI), typeof(txxzUI), typeof(powerAddUI),
        };

        static readonly string[] panelNames =
        {
            "rewardObj", "hbRewardObj", "taskObj", "signObj", "turntableObj",
            "resultObj", "mywalletObj", "DEHBTXObj", "newHBTXObj", "exchangeObj",
            "chooseRewardObj", "jigsawRewardObj", "jigsawDetailObj", "fragmentPopObj",
            "bubblePopObj", "levelBoxObj", "tgjlPopObj", "xenewerObj", "newerObj",
            "successTXObj", "settingObj", "wxtxloginObj", "txxzObj", "powerAddObj",
        };

        static void GameScene()
        {
            GameObject canvas = new GameObject("Canvas");
            Transform c = canvas.transform;

            GameUI game = Script<GameUI>(c, "gameObj");
            Transform g = game.transform;
            Node(g, "mid/answer").AddComponent<Animator>();
            for (int i = 0; i < 4; i++)
            {
                // Four answer slots, slot0 to slot3, each get an Animator, a Button that starts
                // non-interactable, a hidden select mark, a Text and an index Text preset to "-1".
                Transform slot = Node(g, "mid/answer/slot" + i).transform;
                slot.gameObject.AddComponent<Animator>();
                slot.gameObject.AddComponent<Button>().interactable = false;
                Node(slot, "select", false);
                Node(slot, "Text").AddComponent<Text>();
                Node(slot, "index").AddComponent<Text>().text = "-1";
            }
            // The three bubble buttons start hidden.
            for (int i = 0; i < 3; i++) Node(g, "mid/bubbles/bubble" + i, false).AddComponent<Button>();
            game.content1 = Node(g, "mid/choose/content1").transform;
            game.content2 = Node(g, "mid/choose/content2").transform;
            Node(g, "mid/btnNode/signBtn/redDot", false);
            Node(g, "bottom/Btn/redpacketBtn/progressPre/fill").AddComponent<Image>().fillAmount = 0;
            Script<TimeCouting>(g, "top/power");

            // Panels get their scripts while active and are hidden only by the last loop, after
            // their children and fields are set.
            for (int i = 0; i < panels.Length; i++) Node(c, panelNames[i]).AddComponent(panels[i]);

            Transform table = Node(c, "turntableObj/turntable/table").transform;
            // Eight prize Images, prize0 to prize7, go under the turntable's table.
            for (int i = 0; i < 8; i++) Node(table, "prize" + i).AddComponent<Image>();
            Node(c, "turntableObj/turntable/pan/light").AddComponent<Animator>();
            // c.Find returns the panel made by the loop above, and Node creates the nested content
            // path under it for the script's content field.
            c.Find("mywalletObj").GetComponent<mywalletUI>().content = Node(c, "mywalletObj/kuang/ScrollView/Viewport/Content").transform;
            c.Find("exchangeObj").GetComponent<ExchangeUI>().content = Node(c, "exchangeObj/bg/ScrollView/Content").transform;
            Node(c, "exchangeObj/bg/rule", false);
            c.Find("jigsawDetailObj").GetComponent<jigsawDetailUI>().content = Node(c, "jigsawDetailObj/ScrollView/Content").transform;
            c.Find("txxzObj").GetComponent<txxzUI>().content = Node(c, "txxzObj/ScrollView/Content").transform;
            Node(c, "newerObj/kuang2", false);
            // Buttons whose onClick the scene wires to open a panel that no script opens.
            Node(c, "newHBTXObj/kuang/txxzBtn").AddComponent<Button>().onClick.AddListener(() => c.Find("txxzObj").gameObject.SetActive(true));
            // The listener looks up powerAddObj when it is clicked, not when it is wired.
            Node(g, "top/power/addBtn").AddComponent<Button>().onClick.AddListener(() => c.Find("powerAddObj").gameObject.SetActive(true));
            Agreements(c.Find("settingObj"));
            Agreements(c.Find("wxtxloginObj"));

            // Every panel in panelNames ends hidden, so among Canvas's direct children only
            // gameObj starts active.
            foreach (string name in panelNames) c.Find(name).gameObject.SetActive(false);
        }
    }
}
