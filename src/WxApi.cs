/*
 * Client for the game server. Every request goes through Post, which adds the login token and a
 * timestamp, attaches any ad data as sorted JSON, URL-escapes each value and sends the form
 * through Network. Replies carry code, msg and data, with code "0" meaning success. Successful
 * replies holding virtual_coin or voucher update those PlayerPrefs totals before the caller's
 * callback runs, and Load-based calls also keep their data in a static field for other scripts.
 * login chains the startup loads one after another, and the shop calls inside that chain need the
 * activity id from the call before.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 游戏服务器接口：每个请求带上token和时间戳，经Network以协程发送，返回{code, msg, data}
/// </summary>
public static class WxApi
{
    //服务器地址
    public static string url = "http://127.0.0.1:5080/";

    /// <summary>
    /// Sent with each login request.
    /// </summary>
    public static string OAID = "";
    public static string code = "";

    //登录凭证，存在PlayerPrefs的token里
    public static string token
    {
        // Kept in PlayerPrefs so it lasts across runs; an empty string means no login, which
        // reportHardWare tests.
        get { return PlayerPrefs.GetString("token", ""); }
        set { PlayerPrefs.SetString("token", value); }
    }

    //是否绑定过微信
    public static bool isBind
    {
        // Only a stored 1 counts as bound; a missing key reads as 0.
        get { return PlayerPrefs.GetInt("isBindWechat", 0) == 1; }
    }

    public static JsonData userData;
    public static JsonData updateDataConfig;
    public static JsonData dataConfig;
    public static JsonData jstxWithdrawListData;
    public static JsonData rewardListData;
    public static JsonData zplimitData;
    public static JsonData shopActivityConfigData;
    public static JsonData shopActivityGoodListData;
    public static JsonData default_good;
    public static JsonData first_good;
    public static bool is_select_good;
    public static JsonData voucherRecordListData;
    public static JsonData idiomsListData;

    #region 请求
    private static void Post(string api, Dictionary<string, string> param, JsonData ad, Action<JsonData> cb)
    {
        // A caller's dictionary is filled in place with token, timestamp and ad; Param always
        // hands over a new one.
        if (param == null)
        {
            param = new Dictionary<string, string>();
        }
        param["token"] = token;
        param["timestamp"] = Utility.GetTimeStamp();
        if (ad != null)
        {
            // Ad data travels as one field holding its JSON text, passed through Utility.SortJson.
            param["ad"] = Utility.SortJson(ad.ToJson());
        }
        Dictionary<string, string> escaped = new Dictionary<string, string>();
        foreach (var item in Utility.DictionSort(param))
        {
            // Values are escaped after sorting, and a null value becomes an empty string.
            escaped.Add(item.Key, Uri.EscapeDataString(item.Value ?? ""));
        }
        Network._instance.Post(url + "api/" + api, Utility.parseObjUrlPara(escaped), (s) =>
        {
            if (isOk(s))
            {
                // Totals are saved before cb, so a callback reading virtual_coin or voucher from
                // PlayerPrefs sees the new values; network failures carry code -1 and save
                // nothing.
                saveTotals(s["data"]);
            }
            if (cb != null)
            {
                cb(s);
            }
        });
    }

    private static bool isOk(JsonData s)
    {
        // Codes are compared as text, so a numeric 0 and the string "0" both pass.
        return s != null && s["code"].ToString() == "0";
    }

    //回复带有用户总额时写入本地
    private static void saveTotals(JsonData data)
    {
        // data can be null or a list, as with the withdraw tiers; only objects are checked for
        // totals.
        if (data == null || !data.IsObject)
        {
            return;
        }
        if (data.ContainsKey("virtual_coin"))
        {
            PlayerPrefs.SetInt("virtual_coin", Convert.ToInt32(data["virtual_coin"].ToString()));
        }
        if (data.ContainsKey("voucher"))
        {
            PlayerPrefs.SetInt("voucher", Convert.ToInt32(data["voucher"].ToString()));
        }
    }

    //加载接口：成功时保存data，再回调整个回复
    private static void Load(string api, Dictionary<string, string> param, Action<JsonData> keep, Action<JsonData> cb)
    {
        Post(api, param, null, (s) =>
        {
            // keep runs before cb, so cb already sees the stored field; on failure the field keeps
            // its earlier value.
            if (isOk(s))
            {
                keep(s["data"]);
            }
            if (cb != null)
            {
                cb(s);
            }
        });
    }

    private static Dictionary<string, string> Param(params string[] pairs)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Pairs are key then value; an odd last key is dropped, and a repeated key keeps its last
        // value.
        for (int i = 0; i + 1 < pairs.Length; i += 2)
        {
            dic[pairs[i]] = pairs[i + 1];
        }
        return dic;
    }
    #endregion

    #region 登录
    /// <summary>
    /// 微信code登录，成功后加载游戏场景所需数据再回调，失败回调null
    /// </summary>
    public static void login(string code, Action<JsonData> cb)
    {
        Post("login", Param("code", code, "oaid", OAID), null, (s) =>
        {
            // Failure gives cb null rather than the reply, so the server's msg is not passed on.
            if (!isOk(s))
            {
                cb(null);
                return;
            }
            token = s["data"]["token"].ToString();
            userData = s["data"]["user"];
            // The totals here arrive inside data.user rather than data, so they are saved from the
            // user object.
            saveTotals(userData);
            getWithdrawConfig((lis) =>
            {
                getGameData((obj) =>
                {
                    // The hbtx and kind lists are emptied and rebuilt after the game data arrives.
                    Utility.hbtxList.Clear();
                    Utility.gethbtxArr();
                    Utility.allKindList.Clear();
                    Utility.getAllKindChance();
                    // Each later step starts from the previous callback, whatever that reply's
                    // code was.
                    taskCondition((a) =>
                    {
                        rewardList((b) =>
                        {
                            getShopActivity((shopAs) =>
                            {
                                // The activity id comes from shopActivityConfigData, stored by
                                // getShopActivity just before, and is passed to the next two
                                // calls.
                                int act_id = Convert.ToInt32(shopActivityConfigData["id"].ToString());
                                getDefaultGood(act_id, (dGood) =>
                                {
                                    getShopGoodActivity(act_id, (d) =>
                                    {
                                        activityTaskCondition((r) =>
                                        {
                                            voucherRecord(1, (e) =>
                                            {
                                                getIdioms((g) =>
                                                {
                                                    // cb gets the login reply, not the reply of the last
                                                    // load.
                                                    cb(s);
                                                });
                                            });
                                        });
                                    });
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// 保存设备信息，已登录时上报
    /// </summary>
    public static void reportHardWare(string json)
    {
        PlayerPrefs.SetString("hardware", json);
        // The device info is saved even without a token, and reportHardWareAfterLogin sends the
        // saved copy once a login exists.
        if (token != "")
        {
            Post("reportHardWare", Param("hardware", json), null, null);
        }
    }

    public static void reportHardWareAfterLogin()
    {
        if (PlayerPrefs.HasKey("hardware"))
        {
            reportHardWare(PlayerPrefs.GetString("hardware"));
        }
    }
    #endregion

    #region 加载
    public static void updateConfig(Action<JsonData> cb)
    {
        Load("updateConfig", null, (d) => updateDataConfig = d, cb);
    }

    public static void getUserInfo(Action<JsonData> cb)
    {
        Load("getUserInfo", null, (d) => userData = d, cb);
    }

    public static void getWithdrawConfig(Action<JsonData> cb)
    {
        Load("getWithdrawConfig", null, (d) => jstxWithdrawListData = d, cb);
    }

    public static void getGameData(Action<JsonData> cb)
    {
        Load("getGameData", null, (d) => dataConfig = d, cb);
    }

    public static void taskCondition(Action<JsonData> cb)
    {
        // Nothing is stored here; callers read the task list from the reply itself.
        Post("taskCondition", null, null, cb);
    }

    public static void rewardList(Action<JsonData> cb)
    {
        Load("rewardList", null, (d) =>
        {
            // One reply fills two fields: the list and its limit_info.
            rewardListData = d["list"];
            zplimitData = d["limit_info"];
        }, cb);
    }

    public static void getShopActivity(Action<JsonData> cb)
    {
        Load("getShopActivity", null, (d) => shopActivityConfigData = d, cb);
    }

    public static void getDefaultGood(int actId, Action<JsonData> cb)
    {
        Load("getDefaultGood", Param("act_id", actId.ToString()), (d) =>
        {
            // Only the text "1" marks a selected good.
            is_select_good = d["is_select_good"].ToString() == "1";
            default_good = d["default_good"];
            first_good = d["first_good"];
        }, cb);
    }

    public static void getShopGoodActivity(int actId, Action<JsonData> cb)
    {
        Load("getShopGoodActivity", Param("act_id", actId.ToString()), (d) => shopActivityGoodListData = d, cb);
    }

    public static void activityTaskCondition(Action<JsonData> cb)
    {
        Post("activityTaskCondition", null, null, cb);
    }

    public static void voucherRecord(int page, Action<JsonData> cb)
    {
        Load("voucherRecord", Param("page", page.ToString()), (d) => voucherRecordListData = d, cb);
    }

    public static void getIdioms(Action<JsonData> cb)
    {
        Load("getIdioms", null, (d) => idiomsListData = d, cb);
    }

    /// <summary>
    /// 签到信息，失败回调null
    /// </summary>
    public static void getSignList(Action<JsonData> cb)
    {
        // cb gets just data on success and null on failure, and cb itself must not be null.
        Post("getSignList", null, null, (s) => cb(isOk(s) ? s["data"] : null));
    }
    #endregion

    #region 奖励
    public static void vedioReward(JsonData ad, Action<JsonData> cb)
    {
        Post("vedioReward", null, ad, cb);
    }

    /// <summary>
    /// 碎片任务奖励，成功后刷新碎片记录
    /// </summary>
    public static void activityTaskReward(string taskId, JsonData ad, Action<JsonData> cb)
    {
        Post("activityTaskReward", Param("task_id", taskId), ad, (s) =>
        {
            if (isOk(s))
            {
                // A successful reward refreshes voucherRecord page 1 before cb, so the stored
                // record is current; cb still gets the reward reply.
                voucherRecord(1, (e) => cb(s));
            }
            else
            {
                cb(s);
            }
        });
    }

    public static void taskComplete(string taskId, JsonData ad, Action<JsonData> cb)
    {
        Post("taskComplete", Param("task_id", taskId), ad, cb);
    }

    public static void getReward(JsonData ad, Action<JsonData> cb)
    {
        Post("getReward", null, ad, cb);
    }

    public static void changeGoods(int goodsId, int type, JsonData ad, Action<JsonData> cb)
    {
        Post("changeGoods", Param("goods_id", goodsId.ToString(), "type", type.ToString()), ad, cb);
    }

    public static void Withdraw(int id, Action<JsonData> cb, int level)
    {
        // The callback comes before level in the argument list.
        Post("Withdraw", Param("id", id.ToString(), "level", level.ToString()), null, cb);
    }

    public static void RealName(string name, string idNumber, Action<JsonData> cb)
    {
        Post("RealName", Param("name", name, "id_number", idNumber), null, cb);
    }

    public static void resultReward(int type, JsonData ad, Action<JsonData> cb)
    {
        Post("resultReward", Param("type", type.ToString()), ad, cb);
    }

    public static void levelCount(int level, Action<JsonData> cb, int type)
    {
        Post("levelCount", Param("level", level.ToString(), "type", type.ToString()), null, cb);
    }
    #endregion
}
