// Stand-in for the game's server (not rebuilt here): a plain loopback HTTP server answering the game's WxApi calls from data.json and per-user state in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
    public class VoucherRecord
    {
        public string TaskName;
        public DateTime CreatedAt;
        public int Voucher;
    }

    public class User
    {
        public string Token;
        public string Nickname;
        public bool IsNewUser;
        public int VirtualCoin;
        public int Voucher;
        public int Level;
        public bool IsRealName;
        public int ChosenGoodId;
        public string Hardware;
        public int AdViews;
        public List<VoucherRecord> Records = new List<VoucherRecord>();
        public Dictionary<int, int> TierUses = new Dictionary<int, int>();
        public HashSet<int> OnceTasksDone = new HashSet<int>();
        public DateTime? LastSignDate;
        public int SignDays;
        public DateTime WheelDay;
        public int WheelUsed;
    }

    public class Server
    {
        class Call
        {
            public Dictionary<string, string> P;
            public User U;
            public string Base;
            public JsonObject Ad;

            public string Str(string key)
            {
                string v;
                return P.TryGetValue(key, out v) ? v : "";
            }

            public int? Int(string key)
            {
                int v;
                return int.TryParse(Str(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : (int?)null;
            }
        }

        class Reply
        {
            public int Code;
            public string Msg;
            public JsonNode Data;
        }

        static readonly JsonSerializerOptions JsonOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly HashSet<string> NoToken = new HashSet<string> { "updateConfig", "login" };
        static readonly HashSet<string> NeedAd = new HashSet<string> { "vedioReward", "activityTaskReward", "getReward" };
        static readonly Regex IdPattern = new Regex("^[0-9]{17}[0-9Xx]$");
        // One small blank picture (1x1 white) for every idiom and prize picture.
        static readonly byte[] Png =
        {
            137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 1, 0, 0, 0, 1, 8, 2, 0, 0, 0, 144, 119, 83, 222,
            0, 0, 0, 12, 73, 68, 65, 84, 120, 218, 99, 248, 255, 255, 63, 0, 5, 254, 2, 254, 51, 18, 149, 20, 0, 0, 0, 0, 73, 69, 78, 68, 174, 66, 96, 130,
        };
        static readonly byte[] Apk = MakeApk(64 * 1024);

        public JsonObject Data;
        public Dictionary<string, User> Users = new Dictionary<string, User>();

        readonly Random random = new Random();
        readonly object gate = new object();
        readonly string prefix;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Func<Call, Reply>> api;
        Thread loop;

        public Server(string prefix, string dataPath = null)
        {
            this.prefix = prefix;
            string path = dataPath ?? Path.Combine(AppContext.BaseDirectory, "data.json");
            Data = JsonNode.Parse(File.ReadAllText(path, Encoding.UTF8)).AsObject();
            api = new Dictionary<string, Func<Call, Reply>>
            {
                ["updateConfig"] = UpdateConfig,
                ["login"] = Login,
                ["getUserInfo"] = c => Ok(UserInfo(c.U)),
                ["getWithdrawConfig"] = GetWithdrawConfig,
                ["getGameData"] = c => Ok(Arr("game_config").DeepClone()),
                ["taskCondition"] = TaskCondition,
                ["rewardList"] = RewardList,
                ["getShopActivity"] = c => Ok(Data["shop_activity"]?.DeepClone()),
                ["getDefaultGood"] = GetDefaultGood,
                ["getShopGoodActivity"] = GetShopGoodActivity,
                ["activityTaskCondition"] = ActivityTaskCondition,
                ["voucherRecord"] = VoucherRecords,
                ["getSignList"] = GetSignList,
                ["getIdioms"] = GetIdioms,
                ["vedioReward"] = VedioReward,
                ["activityTaskReward"] = ActivityTaskReward,
                ["taskComplete"] = TaskComplete,
                ["getReward"] = GetReward,
                ["changeGoods"] = ChangeGoods,
                ["Withdraw"] = Withdraw,
                ["RealName"] = RealName,
                ["resultReward"] = c => { c.U.AdViews++; return Ok(new JsonObject()); },
                ["levelCount"] = LevelCount,
                ["reportHardWare"] = c => { c.U.Hardware = c.Str("hardware"); return Ok(new JsonObject()); },
            };
        }

        public void Start()
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            loop = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            loop.Start();
        }

        public void Stop()
        {
            if (listener.IsListening) listener.Stop();
            listener.Close();
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { if (listener.IsListening) continue; break; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            string type = "text/plain; charset=utf-8";
            byte[] body = new byte[0];
            try
            {
                var req = ctx.Request;
                string path = req.Url.AbsolutePath.TrimStart('/');
                string b = req.Url.GetLeftPart(UriPartial.Authority) + "/";
                if (req.HttpMethod == "POST" && path.StartsWith("api/", StringComparison.Ordinal))
                {
                    string form;
                    using (var reader = new StreamReader(req.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
                    lock (gate)
                    {
                        Reply r = Dispatch(path.Substring(4), ParseForm(form), b);
                        var obj = new JsonObject { ["code"] = r.Code, ["msg"] = r.Msg, ["data"] = r.Data };
                        body = Encoding.UTF8.GetBytes(obj.ToJsonString(JsonOpts));
                    }
                    type = "application/json; charset=utf-8";
                }
                else if (req.HttpMethod == "GET" && path.StartsWith("pic/", StringComparison.Ordinal) && path.EndsWith(".png", StringComparison.Ordinal))
                {
                    body = Png;
                    type = "image/png";
                }
                else if (req.HttpMethod == "GET" && path == "download/app.apk")
                {
                    body = Apk;
                    type = "application/vnd.android.package-archive";
                }
                else
                {
                    status = 404;
                    body = Encoding.UTF8.GetBytes("Not Found");
                }
            }
            catch (Exception)
            {
                status = 500;
                type = "text/plain; charset=utf-8";
                body = Encoding.UTF8.GetBytes("Internal Server Error");
            }

            var res = ctx.Response;
            try
            {
                res.StatusCode = status;
                res.ContentType = type;
                res.ContentLength64 = body.Length;
                res.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception) { }
            finally
            {
                try { res.Close(); } catch (Exception) { }
            }
        }

        Reply Dispatch(string name, Dictionary<string, string> form, string b)
        {
            Func<Call, Reply> handler;
            if (!api.TryGetValue(name, out handler)) return Fail(404, "接口不存在");
            var c = new Call { P = form, Base = b };
            if (!NoToken.Contains(name) && !Users.TryGetValue(c.Str("token"), out c.U))
                return Fail(401, "登录已失效，请重新登录");
            c.Ad = ParseAd(c.Str("ad"));
            if (NeedAd.Contains(name) && c.Ad == null) return Fail(1, "广告信息缺失");
            return handler(c);
        }

        static Dictionary<string, string> ParseForm(string form)
        {
            var result = new Dictionary<string, string>();
            foreach (string pair in form.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                string value = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1));
                result[key] = value;
            }
            return result;
        }

        static JsonObject ParseAd(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return null;
            try { return JsonNode.Parse(text) as JsonObject; }
            catch (JsonException) { return null; }
        }

        static Reply Ok(JsonNode data, string msg = "ok") => new Reply { Code = 0, Msg = msg, Data = data };

        static Reply Fail(int code, string msg) => new Reply { Code = code, Msg = msg, Data = null };

        // ---- data helpers ----

        JsonArray Arr(string key) => Data[key] as JsonArray ?? new JsonArray();

        static JsonNode Find(JsonArray arr, string idKey, int? id)
        {
            if (id == null) return null;
            return arr.FirstOrDefault(x => x != null && Int(x[idKey]) == id.Value);
        }

        static double Num(JsonNode n)
        {
            if (n == null) return 0;
            switch (n.GetValueKind())
            {
                case JsonValueKind.String:
                    double d;
                    return double.TryParse(n.GetValue<string>(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
                case JsonValueKind.Number:
                    return double.Parse(n.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture);
                case JsonValueKind.True:
                    return 1;
                default:
                    return 0;
            }
        }

        static int Int(JsonNode n) => (int)Math.Round(Num(n));

        static bool Bool(JsonNode n) => n != null && n.GetValueKind() == JsonValueKind.True;

        static string Text(JsonNode n) => n == null ? null : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();

        static JsonNode Clone(JsonNode n) => n?.DeepClone();

        JsonNode GameConfig(string key)
        {
            var item = Arr("game_config").FirstOrDefault(x => x != null && Text(x["config_key"]) == key);
            return item?["config_val"];
        }

        int RandomRange(int min, int max) => max <= min ? min : random.Next(min, max + 1);

        DateTime Today => DateTime.Now.Date;

        static JsonObject Totals(User u, JsonObject o)
        {
            o["virtual_coin"] = u.VirtualCoin;
            o["voucher"] = u.Voucher;
            return o;
        }

        static JsonObject UserInfo(User u) => Totals(u, new JsonObject { ["nickname"] = u.Nickname, ["is_new_user"] = u.IsNewUser });

        bool SignedToday(User u) => u.LastSignDate.HasValue && u.LastSignDate.Value.Date == Today;

        bool TaskDone(User u, JsonNode task)
        {
            if (Bool(task["once"])) return u.OnceTasksDone.Contains(Int(task["id"]));
            if (Bool(task["daily"])) return SignedToday(u);
            return false;
        }

        void ResetWheel(User u)
        {
            if (u.WheelDay.Date != Today)
            {
                u.WheelDay = Today;
                u.WheelUsed = 0;
            }
        }

        JsonObject LimitInfo(User u) => new JsonObject { ["total_num"] = Int(Data["wheel_total_num"]), ["use_num"] = u.WheelUsed };

        bool IsShopActivity(Call c) => c.Int("act_id") == Int(Data["shop_activity"]?["id"]);

        JsonObject Good(JsonNode g, string b)
        {
            int id = Int(g["goods_id"]);
            return new JsonObject
            {
                ["goods_id"] = Clone(g["goods_id"]),
                ["goods_name"] = Clone(g["goods_name"]),
                ["goods_img"] = b + "pic/good_" + id.ToString(CultureInfo.InvariantCulture) + ".png",
                ["desc"] = Clone(g["desc"]),
                ["voucher"] = Clone(g["voucher"]),
                ["check_user_num"] = Int(g["check_user_num"]) + Users.Values.Count(x => x.ChosenGoodId == id),
            };
        }

        // ---- endpoints ----

        Reply UpdateConfig(Call c)
        {
            var list = new JsonArray();
            foreach (JsonNode item in Arr("update_config"))
            {
                var o = new JsonObject { ["config_key"] = Clone(item?["config_key"]), ["config_val"] = Clone(item?["config_val"]) };
                if (Text(o["config_key"]) == "front_newest_apk_link") o["config_val"] = c.Base + "download/app.apk";
                list.Add(o);
            }
            return Ok(list);
        }

        Reply Login(Call c)
        {
            // Any non-empty code is accepted without being exchanged with WeChat, and each login
            // makes a new user with a new token.
            if (string.IsNullOrWhiteSpace(c.Str("code"))) return Fail(1, "微信授权失败");
            var u = new User
            {
                Token = Guid.NewGuid().ToString("N"),
                Nickname = "微信用户" + random.Next(10000).ToString("D4", CultureInfo.InvariantCulture),
                IsNewUser = true,
                Level = 1,
                WheelDay = Today,
            };
            Users[u.Token] = u;
            return Ok(new JsonObject { ["token"] = u.Token, ["user"] = UserInfo(u) });
        }

        Reply GetWithdrawConfig(Call c)
        {
            var list = new JsonArray();
            foreach (JsonNode t in Arr("tiers"))
            {
                int uses;
                c.U.TierUses.TryGetValue(Int(t["id"]), out uses);
                list.Add(new JsonObject
                {
                    ["id"] = Clone(t["id"]),
                    ["stage_num"] = Clone(t["stage_num"]),
                    ["amount"] = Clone(t["amount"]),
                    ["limit_num"] = Math.Max(0, Int(t["limit_num"]) - uses),
                });
            }
            return Ok(list);
        }

        Reply TaskCondition(Call c)
        {
            var list = new JsonArray();
            foreach (JsonNode t in Arr("tasks"))
            {
                list.Add(new JsonObject
                {
                    ["id"] = Clone(t["id"]),
                    ["name"] = Clone(t["name"]),
                    ["key"] = Clone(t["key"]),
                });
            }
            return Ok(list);
        }

        Reply RewardList(Call c)
        {
            ResetWheel(c.U);
            var list = new JsonArray();
            foreach (JsonNode p in Arr("prizes"))
                list.Add(new JsonObject { ["id"] = Clone(p["id"]), ["name"] = Clone(p["name"]) });
            return Ok(new JsonObject { ["list"] = list, ["limit_info"] = LimitInfo(c.U) });
        }

        Reply GetDefaultGood(Call c)
        {
            if (!IsShopActivity(c)) return Fail(1, "活动不存在");
            JsonArray goods = Arr("goods");
            JsonNode chosen = c.U.ChosenGoodId != 0 ? Find(goods, "goods_id", c.U.ChosenGoodId) : null;
            JsonNode first = chosen ?? goods.FirstOrDefault();
            return Ok(new JsonObject
            {
                ["is_select_good"] = chosen != null ? 1 : 0,
                ["default_good"] = chosen == null ? null : Good(chosen, c.Base),
                ["first_good"] = first == null ? null : Good(first, c.Base),
            });
        }

        Reply GetShopGoodActivity(Call c)
        {
            if (!IsShopActivity(c)) return Fail(1, "活动不存在");
            var list = new JsonArray();
            foreach (JsonNode g in Arr("goods")) list.Add(Good(g, c.Base));
            return Ok(list);
        }

        Reply ActivityTaskCondition(Call c)
        {
            var list = new JsonArray();
            foreach (JsonNode t in Arr("fragment_tasks"))
                list.Add(new JsonObject { ["id"] = Clone(t["id"]), ["name"] = Clone(t["name"]), ["voucher"] = Clone(t["voucher"]) });
            return Ok(list);
        }

        Reply VoucherRecords(Call c)
        {
            int page = Math.Max(1, c.Int("page") ?? 1);
            var list = new JsonArray();
            IEnumerable<VoucherRecord> newest = Enumerable.Reverse(c.U.Records).OrderByDescending(r => r.CreatedAt);
            foreach (VoucherRecord r in newest.Skip((page - 1) * 20).Take(20))
            {
                list.Add(new JsonObject
                {
                    ["task"] = new JsonObject { ["name"] = r.TaskName },
                    ["created_at"] = r.CreatedAt.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                    ["voucher"] = r.Voucher,
                });
            }
            return Ok(list);
        }

        Reply GetSignList(Call c) => Ok(new JsonObject { ["is_sign_today"] = SignedToday(c.U) ? 1 : 0 });

        Reply GetIdioms(Call c)
        {
            var list = new JsonArray();
            foreach (JsonNode i in Arr("idioms"))
            {
                list.Add(new JsonObject
                {
                    ["id"] = Clone(i["id"]),
                    ["drawing"] = c.Base + "pic/idiom_" + Int(i["id"]).ToString(CultureInfo.InvariantCulture) + ".png",
                    ["answer"] = Clone(i["answer"]),
                    ["option"] = Clone(i["option"]),
                    ["explain"] = Clone(i["explain"]),
                    ["source"] = Clone(i["source"]),
                });
            }
            return Ok(list);
        }

        Reply VedioReward(Call c)
        {
            int coins = RandomRange(Int(Data["video_coin_min"]), Int(Data["video_coin_max"]));
            c.U.VirtualCoin += coins;
            c.U.AdViews++;
            return Ok(Totals(c.U, new JsonObject { ["reward_virtual_coin"] = coins }), "领取成功");
        }

        Reply ActivityTaskReward(Call c)
        {
            JsonNode task = Find(Arr("fragment_tasks"), "id", c.Int("task_id"));
            if (task == null) return Fail(1, "任务不存在");
            User u = c.U;
            int v = Int(task["voucher"]);
            u.Voucher += v;
            u.Records.Add(new VoucherRecord { TaskName = Text(task["name"]), CreatedAt = DateTime.Now, Voucher = v });
            return Ok(Totals(u, new JsonObject { ["task_voucher"] = v }), "领取成功");
        }

        Reply TaskComplete(Call c)
        {
            JsonNode task = Find(Arr("tasks"), "id", c.Int("task_id"));
            if (task == null) return Fail(1, "任务不存在");
            User u = c.U;
            bool once = Bool(task["once"]);
            bool daily = Bool(task["daily"]);
            if (once && TaskDone(u, task)) return Fail(1, "已领取过该奖励");
            if (daily && TaskDone(u, task)) return Fail(1, "今日已签到");
            int coins = RandomRange(Int(task["min_coin"]), Int(task["max_coin"]));
            u.VirtualCoin += coins;
            if (once)
            {
                u.OnceTasksDone.Add(Int(task["id"]));
                if (Text(task["key"]) == "newer") u.IsNewUser = false;
            }
            if (daily)
            {
                u.LastSignDate = Today;
                u.SignDays++;
            }
            return Ok(Totals(u, new JsonObject { ["task_virtual_coin"] = coins }), daily ? "签到成功" : "领取成功");
        }

        Reply GetReward(Call c)
        {
            User u = c.U;
            ResetWheel(u);
            if (u.WheelUsed >= Int(Data["wheel_total_num"])) return Fail(1, "今日抽奖次数已用完");
            JsonArray prizes = Arr("prizes");
            if (prizes.Count == 0) return Fail(1, "奖品不存在");
            double total = prizes.Sum(p => Math.Max(0, Num(p?["weight"])));
            double roll = random.NextDouble() * total;
            JsonNode prize = prizes[prizes.Count - 1];
            foreach (JsonNode p in prizes)
            {
                double w = Math.Max(0, Num(p?["weight"]));
                if (w > 0 && roll < w) { prize = p; break; }
                roll -= w;
            }
            int coins = RandomRange(Int(prize["min_coin"]), Int(prize["max_coin"]));
            u.VirtualCoin += coins;
            u.WheelUsed++;
            var data = new JsonObject
            {
                ["activity_virtual_coin"] = coins,
                ["prize"] = new JsonObject { ["id"] = Clone(prize["id"]), ["name"] = Clone(prize["name"]) },
                ["limit_info"] = LimitInfo(u),
            };
            return Ok(Totals(u, data), "抽奖成功");
        }

        Reply ChangeGoods(Call c)
        {
            JsonNode good = Find(Arr("goods"), "goods_id", c.Int("goods_id"));
            if (good == null) return Fail(1, "商品不存在");
            c.U.ChosenGoodId = Int(good["goods_id"]);
            return Ok(new JsonObject { ["goods_id"] = c.U.ChosenGoodId }, "选择成功");
        }

        Reply Withdraw(Call c)
        {
            JsonNode tier = Find(Arr("tiers"), "id", c.Int("id"));
            if (tier == null) return Fail(1, "提现档位不存在");
            User u = c.U;
            int id = Int(tier["id"]);
            int uses;
            u.TierUses.TryGetValue(id, out uses);
            if (uses >= Int(tier["limit_num"])) return Fail(1, "该档位提现次数已用完");
            if ((c.Int("level") ?? 0) < Int(tier["stage_num"])) return Fail(1, "通关数不足，请先完成任务");
            bool needCoin = Bool(tier["need_coin"]);
            int cost = (int)Math.Round(Num(tier["amount"]) * Num(GameConfig("front_exchange_rate")));
            if (needCoin && u.VirtualCoin < cost) return Fail(1, "余额不足");
            u.TierUses[id] = uses + 1;
            if (needCoin) u.VirtualCoin -= cost;
            return Ok(Totals(u, new JsonObject { ["id"] = Clone(tier["id"]), ["amount"] = Clone(tier["amount"]) }), "提现成功");
        }

        Reply RealName(Call c)
        {
            string name = c.Str("name");
            string idNumber = c.Str("id_number");
            if (string.IsNullOrWhiteSpace(name)) return Fail(1, "请输入真实姓名");
            if (!IdPattern.IsMatch(idNumber)) return Fail(1, "身份证号码格式不正确");
            c.U.IsRealName = true;
            return Ok(new JsonObject(), "认证成功");
        }

        Reply LevelCount(Call c)
        {
            int? level = c.Int("level");
            if (level.HasValue) c.U.Level = level.Value;
            return Ok(new JsonObject { ["level"] = c.U.Level });
        }

        // ---- static files ----

        static byte[] MakeApk(int size)
        {
            var bytes = new byte[size];
            for (int i = 0; i < size; i++) bytes[i] = (byte)(i * 31 + 7);
            bytes[0] = (byte)'P';
            bytes[1] = (byte)'K';
            return bytes;
        }
    }
}
