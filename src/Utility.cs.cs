/*
 * Static helpers for sorting dictionaries and JSON, building key=value query strings, Unix
 * timestamps and once-per-day checks kept in PlayerPrefs. Several helpers look up entries in
 * WxApi.dataConfig or WxApi.updateDataConfig by their "config_key" and read "config_val".
 * gethbtxArr fills hbtxList and then calls levelhbInit, which splits each item into the
 * index-aligned levelList and amountList. Vibration is gated by SoundMgr.IsVibrate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class Utility
{

    public static List<string> hbtxList = new List<string>();

    public static List<string> rewardList = new List<string>();

    public static List<string> allKindList = new List<string>();

    public static List<int> levelList = new List<int>();

    public static List<float> amountList = new List<float>();

    /// <summary>
    /// Sorts by key with culture-sensitive string comparison, then clears and refills the caller's
    /// own dictionary in that order and returns it.
    /// </summary>
    public static Dictionary<string, string> DictionSort(Dictionary<string, string> dic)
    {
        //由小到大排序
        List<KeyValuePair<string, string>> myList = new List<KeyValuePair<string, string>>(dic);
        myList.Sort(delegate (KeyValuePair<string, string> s1, KeyValuePair<string, string> s2)
        {
            return s1.Key.CompareTo(s2.Key);       //从小到大  
        });
        dic.Clear();
        foreach (var pair in myList)
        {
            dic.Add(pair.Key, pair.Value);
        }
        return dic;
    }


 

    //静态方法对Json数据进行排序
    public static string SortJson(string json)
    {
        // SortedDictionary orders only the top-level keys; nested objects keep their own key
        // order.
        var jsoInfor = Newtonsoft.Json.JsonConvert.DeserializeObject<SortedDictionary<string, object>>(json);
        var sortedJson = new SortedDictionary<string, object>(jsoInfor);
        string rt = Newtonsoft.Json.JsonConvert.SerializeObject(sortedJson);
        return rt;
    }
    /// <summary>
    /// Sorts by key in descending order; the int values play no part in the ordering.
    /// </summary>
    public static Dictionary<string, int> DictionSort(Dictionary<string, int> dic)
    {
        //由大到小排序
        List<KeyValuePair<string, int>> myList = new List<KeyValuePair<string, int>>(dic);
        myList.Sort(delegate (KeyValuePair<string, int> s1, KeyValuePair<string, int> s2)
        {
            return s2.Key.CompareTo(s1.Key);       //从大到小  
        });
        dic.Clear();
        foreach (var pair in myList)
        {
            dic.Add(pair.Key, pair.Value);
        }
        return dic;
    }
    public static string GetTimeStamp(bool isMinseconds = false) 
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        // Convert.ToInt64 rounds the fractional seconds or milliseconds rather than truncating
        // them.
        return Convert.ToInt64(isMinseconds ? ts.TotalMilliseconds : ts.TotalSeconds).ToString();
    }
    /// <summary>
    /// 用key顺序把value封装成字符串形式 
    /// </summary>
    /// <param name="dic"></param>
    /// <returns></returns>
    public static string parseObjUrlPara(Dictionary<string, string> dic)
    {
        // {a:1, b:2} gives "a=1&b=2"; an empty dictionary makes the Substring call throw, since
        // its length would be -1.
        string objStr = "";
        foreach (var pair in dic)
        {
            objStr = objStr + pair.Key + "=" + pair.Value + "&";
        }
        objStr = objStr.Substring(0, objStr.Length - 1);//移除最后一个&
        return objStr;
    }
    /// <summary>
    /// 用key顺序把value封装成字符串形式 
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static string parseObjUrlPara2(string json)
    {
        string objStr = "";
        // Keys come out in sorted order; null values yield "key=" and nested values use their
        // ToString text.
        Dictionary<string, object> dic = new Dictionary<string, object>(Newtonsoft.Json.JsonConvert.DeserializeObject<SortedDictionary<string, object>>(json));
        foreach (var pair in dic)
        {
            objStr = objStr + pair.Key + "=" + pair.Value?.ToString() + "&";
        }
        objStr = objStr.Substring(0, objStr.Length - 1);//移除最后一个&
        return objStr;
    }

	/// <summary>
	/// Returns false only on the first call on a later day than the stored stamp, and stores the
	/// current time then. A missing key defaults to DateTime.MinValue, so the very first call
	/// returns false. A stamp in the future returns true with no update.
	/// </summary>
	public static bool isZPSameDay()
    {
        bool isSame = true;
        DateTime now = System.DateTime.Now;
        string lastTime = PlayerPrefs.GetString("zplastDay",DateTime.MinValue.ToString());
        DateTime refreshTime=DateTime.Parse(lastTime);
        if(refreshTime.Year == now.Year && refreshTime.Month == now.Month && refreshTime.Day == now.Day)
        {
            isSame = true;
            return isSame;
        }
        else
        {
            if (DateTime.Compare(refreshTime, now) < 0)
            {
                isSame = false;
                PlayerPrefs.SetString("zplastDay", DateTime.Now.ToString());
                return isSame;
            }
            else
            {
                return isSame;
            }
        }
       
    }

    /// <summary>
    /// Same once-per-day check as isZPSameDay, under the key "txlastDay".
    /// </summary>
    public static bool isTXSameDay()
    {
        bool isSame = true;
        DateTime now = System.DateTime.Now;
        string lastTime = PlayerPrefs.GetString("txlastDay", System.DateTime.MinValue.ToString());
        DateTime refreshTime = DateTime.Parse(lastTime);
        if (refreshTime.Year == now.Year && refreshTime.Month == now.Month && refreshTime.Day == now.Day)
        {
            isSame = true;
            return isSame;
        }
        else
        {
            if (DateTime.Compare(refreshTime, now) < 0)
            {
                isSame = false;
                PlayerPrefs.SetString("txlastDay", DateTime.Now.ToString());
                return isSame;
            }
            else
            {
                return isSame;
            }
        }

    }


    /// <summary>
    /// Same once-per-day check, under the key "getSPlastDay".
    /// </summary>
    public static bool isgetSPSameDay()
    {
        bool isSame = true;
        DateTime now = System.DateTime.Now;
        string lastTime = PlayerPrefs.GetString("getSPlastDay", System.DateTime.MinValue.ToString());
        DateTime refreshTime = DateTime.Parse(lastTime);
        if (refreshTime.Year == now.Year && refreshTime.Month == now.Month && refreshTime.Day == now.Day)
        {
            isSame = true;
            return isSame;
        }
        else
        {
            if (DateTime.Compare(refreshTime, now) < 0)
            {
                isSame = false;
                PlayerPrefs.SetString("getSPlastDay", DateTime.Now.ToString());
                return isSame;
            }
            else
            {
                return isSame;
            }
        }

    }

    /// <summary>
    /// Returns the first matching entry's value as a string, or null when no entry has the key.
    /// </summary>
    public static string getValueWithKey(string key)
    {
        for (int i = 0; i < WxApi.dataConfig.Count; i++)
        {
            if (WxApi.dataConfig[i]["config_key"].ToString() == key)
            {
                return WxApi.dataConfig[i]["config_val"].ToString();
            }
        }
        return null;
    }


    public static void getRewardList()
    {
        // Cleared first, so repeated calls do not duplicate rewards.
        rewardList.Clear();
        for (int i = 0; i < WxApi.dataConfig.Count; i++)
        {
            if (WxApi.dataConfig[i]["config_key"].ToString() == "front_activity_prize")
            {
                foreach (object j in WxApi.dataConfig[i]["config_val"])
                {
                    rewardList.Add(j.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Appends to allKindList without clearing it, so each call adds the values again.
    /// </summary>
    public static void getAllKindChance()
    {
        for (int i = 0; i < WxApi.dataConfig.Count; i++)
        {
            if (WxApi.dataConfig[i]["config_key"].ToString() == "front_all_reward_chance")
            {
                foreach (object j in WxApi.dataConfig[i]["config_val"])
                {
                    allKindList.Add(j.ToString());
                }
            }
        }
    }

    public static void gethbtxArr()
    {
        for (int i = 0; i < WxApi.dataConfig.Count; i++)
        {
            if (WxApi.dataConfig[i]["config_key"].ToString() == "front_red_reward_levels")
            {
                foreach (object j in WxApi.dataConfig[i]["config_val"])
                {
                 
                    // Drops the first and last characters, so an item whose text is [3, 0.5]
                    // becomes "3, 0.5".
                    string jsonstr = j.ToString();
                    jsonstr = jsonstr.Remove(0, 1);
                    jsonstr = jsonstr.Remove(jsonstr.Length - 1, 1);
                    hbtxList.Add(jsonstr);
                }
            }
        }
        levelhbInit();
    }

    /// <summary>
    /// Level comes from the part before the first comma; the amount part loses its first character,
    /// so " 0.5" parses as 0.5.
    /// </summary>
    private static void levelhbInit()
    {
        levelList.Clear();
        amountList.Clear();
        for (int i = 0; i < hbtxList.Count; i++)
        {
           int level = Convert.ToInt32(hbtxList[i].Split(',')[0]);
            float amout = Convert.ToSingle(hbtxList[i].Split(',')[1].Remove(0, 1));
            levelList.Add(level);
            amountList.Add(amout);
        }

    }

    /// <summary>
    /// Removes the dots before parsing, so "1.2.10" becomes 1210.
    /// </summary>
    public static int versionToInt(string version)
    {
        version = version.Replace(".", "");
        return Convert.ToInt32(version);
    }
    /// <summary>
    /// Same lookup as getValueWithKey, but over WxApi.updateDataConfig.
    /// </summary>
    public static string getValueWithKey2(string Key)
    {
        for (int i = 0; i < WxApi.updateDataConfig.Count; i++)
        {
            if (WxApi.updateDataConfig[i]["config_key"].ToString() == Key)
            {
                return WxApi.updateDataConfig[i]["config_val"].ToString();
            }
        }
        return null;
    }

    /// <summary>
    /// Shuffles in place and returns the same array; each position swaps with a random index, which
    /// can be itself.
    /// </summary>
    public static string[] shuffleArr(string[] arr)
    {
        for (int i = 0; i < arr.Length; i++)
        {
            string temp = arr[i];
            int randomIndex = UnityEngine.Random.Range(0, arr.Length);
            arr[i] = arr[randomIndex];
            arr[randomIndex] = temp;
        }
        return arr;
    }
    public static void Vibrate()
    {
        if (SoundMgr.IsVibrate)
        {
            Handheld.Vibrate();
        }
    }
}
