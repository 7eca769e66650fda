/*
 * Lists the withdrawal tiers: each enable sorts the tiers of WxApi.jstxWithdrawListData by
 * required stage count, sets each tier's state from saved withdrawals and the passed stage count,
 * fills one row per tier and has Sort reorder the rows. Tapping an open tier stores its index and
 * starts a video; jstxAward later withdraws that stored tier, saves it as withdrawn and sorts
 * again.
 */
using System;
using System.Collections.Generic;
using AnyThinkAds.Api;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 我的钱包：各提现档位（1可提现 0未达成 -1已提现）
/// </summary>
public class mywalletUI : MonoBehaviour
{
    public Transform content;
    /// <summary>
    /// One state per tier in stage order; each row's index text is its position in this list.
    /// </summary>
    public List<int> txStateList = new List<int>();

    /// <summary>
    /// Stage counts in ascending order; amountList and txIdList stay parallel to it because each
    /// insert uses the same position in all three.
    /// </summary>
    private List<int> lList = new List<int>();
    private List<float> amountList = new List<float>();
    private List<int> txIdList = new List<int>();
    private int itemIndex;

    private void OnEnable()
    {
        //档位按通关数从小到大
        lList.Clear();
        amountList.Clear();
        txIdList.Clear();
        foreach (JsonData d in WxApi.jstxWithdrawListData)
        {
            int stage = Convert.ToInt32(d["stage_num"].ToString());
            // Inserting after the last smaller or equal stage keeps equal stages in server order:
            // stages 10, 3, 10 give [10], then [3,10], then [3,10,10].
            int k = lList.FindLastIndex(x => x <= stage) + 1;
            lList.Insert(k, stage);
            amountList.Insert(k, Convert.ToSingle(d["amount"].ToString()));
            txIdList.Insert(k, Convert.ToInt32(d["id"].ToString()));
        }

        int[] saved = PlayerPrefsX.GetIntArray("txStateArr", 0, lList.Count);
        int passed = PlayerPrefs.GetInt("level", 1) - 1;
        txStateList.Clear();
        for (int i = 0; i < lList.Count; i++)
        {
            // Only a saved -1 is kept; every other state is recomputed, so a tier reached since
            // the last visit shows as 1.
            bool done = i < saved.Length && saved[i] == -1;
            txStateList.Add(done ? -1 : (passed >= lList[i] ? 1 : 0));
        }

        for (int i = content.childCount; i < lList.Count; i++)
        {
            GameObject go = Instantiate((GameObject)Resources.Load("Prefabs/hbtxContent"));
            go.transform.SetParent(content);
            go.transform.localScale = new Vector3(1, 1, 1);
        }
        for (int i = 0; i < lList.Count; i++)
        {
            Transform row = content.GetChild(i);
            // Copies i so each listener keeps its own tier instead of sharing the loop variable.
            int index = i;
            row.Find("index").GetComponent<Text>().text = index.ToString();
            row.Find("txId").GetComponent<Text>().text = txIdList[i].ToString();
            row.Find("amount").GetComponent<Text>().text = amountList[i].ToString("0.00") + "元";
            // Example: stage 10 with 4 passed reads 6 more, 4/10 and a fill of 0.4; once passed it
            // reads 0 more and 10/10, and a stage of 0 shows a full bar without dividing by zero.
            row.Find("taskName").GetComponent<Text>().text = "再通关<color=#FC250D>" + Math.Max(0, lList[i] - passed) + "</color>关即可提现";
            row.Find("loadingPre").Find("progressNum").GetComponent<Text>().text = Math.Min(passed, lList[i]) + "/" + lList[i];
            row.Find("loadingPre").Find("loadingBack").GetComponent<Image>().fillAmount = lList[i] == 0 ? 1 : Math.Min(1f, passed * 1f / lList[i]);
            // Clearing first stops repeated enables from stacking handlers on the same button.
            row.Find("getBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            row.Find("getBtn").GetComponent<Button>().onClick.AddListener(() => ItemCB(index));
        }
        Sort();
    }

    /// <summary>
    /// 排序：可提现在前，已提现在后（提现按钮关闭）
    /// </summary>
    public void Sort()
    {
        List<Transform> rows = new List<Transform>();
        for (int i = 0; i < content.childCount; i++)
        {
            rows.Add(content.GetChild(i));
        }
        // Rows go into tier order first; withdrawn ones are then moved to the end in that order,
        // and the backward loop below moves open ones to the front, so each group keeps tier order
        // with unreached tiers between them.
        rows.Sort((a, b) => Convert.ToInt32(a.Find("index").GetComponent<Text>().text).CompareTo(Convert.ToInt32(b.Find("index").GetComponent<Text>().text)));
        foreach (Transform row in rows)
        {
            int state = txStateList[Convert.ToInt32(row.Find("index").GetComponent<Text>().text)];
            row.Find("state").GetComponent<Text>().text = state.ToString();
            // Unreached tiers stay tappable so ItemCB can show the missing-stages tip.
            row.Find("getBtn").GetComponent<Button>().interactable = state != -1;
            if (state == -1)
            {
                row.Find("getBtn").GetComponent<Image>().sprite = Resources.Load("Textures/HBTX/hbtx_tp_1", typeof(Sprite)) as Sprite;
                row.SetAsLastSibling();
            }
            else if (state == 1)
            {
                row.Find("getBtn").GetComponent<Image>().sprite = Resources.Load("Textures/HBTX/hbtx_btn_1", typeof(Sprite)) as Sprite;
            }
        }
        for (int i = rows.Count - 1; i >= 0; i--)
        {
            if (txStateList[Convert.ToInt32(rows[i].Find("index").GetComponent<Text>().text)] == 1)
            {
                rows[i].SetAsFirstSibling();
            }
        }
    }

    private void ItemCB(int index)
    {
        SoundMgr._instance.PlaySound("Button");
        if (txStateList[index] == 1)
        {
            itemIndex = index;
            PlayerPrefs.SetString("sptj", "wxtxcommon");
            TopOn.instance.vidSce.showVideo();
        }
        else if (txStateList[index] == 0)
        {
            NWLoading.instance.showTip("通关数不足");
            // The tip is hidden after one second through hideTip, which Invoke calls by name.
            Invoke("hideTip", 1f);
        }
    }

    /// <summary>
    /// 看完视频提现该档位
    /// </summary>
    public void jstxAward(ATCallbackInfo callbackInfo)
    {
        // Sends the tier id and the passed stage count; only a code of "0" marks the tier
        // withdrawn.
        WxApi.Withdraw(txIdList[itemIndex], (s) =>
        {
            if (s["code"].ToString() == "0")
            {
                PlayerPrefs.SetFloat("txje", amountList[itemIndex]);
                transform.parent.Find("successTXObj").gameObject.SetActive(true);
                txStateList[itemIndex] = -1;
                PlayerPrefsX.SetIntArray("txStateArr", txStateList.ToArray());
                Sort();
            }
            else
            {
                NWLoading.instance.showTip(s["msg"].ToString());
                Invoke("hideTip", 1f);
            }
        }, PlayerPrefs.GetInt("level", 1) - 1);
    }

    private void hideTip()
    {
        NWLoading.instance.HideTip();
    }

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        gameObject.SetActive(false);
    }
}
