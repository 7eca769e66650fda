/*
 * Runs the real-name verification panel shown during loading. It fills in the user's nickname,
 * wires the submit and close buttons, and hides the close button when the forced-verification
 * switch is on. A successful submission records isRealName, then either releases the parent
 * LoadingUI's held load or, when the saved "tz" preference is set, starts a game-scene load of its
 * own. Closing either releases the parent's load after updating the sign-in tip flag, or loads the
 * game scene directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using LitJson;
using DG.Tweening;

public class RealNameUI : MonoBehaviour {
    /// <summary>
    /// Set only by this panel's own LoadScence; on the normal path it stays null and Update does
    /// nothing.
    /// </summary>
    public AsyncOperation aync;

    /// <summary>
    /// Counts up one per frame toward the load's progress; there is no bar to display it.
    /// </summary>
    private int culload;
    InputField nameTextF;
    InputField idcardTextF;
    Button submitBtn;
    Button closeBtn;

    int is_sign_today;

    void Awake() {
        // Reads WxApi.userData, so user info must already be loaded when the panel first wakes.
        transform.Find("kuang").Find("headText").GetChild(0).GetComponent<Text>().text = WxApi.userData["nickname"].ToString();
        nameTextF = transform.Find("kuang").Find("name").GetChild(0).GetComponent<InputField>();
        idcardTextF = transform.Find("kuang").Find("idcard").GetChild(0).GetComponent<InputField>();
        submitBtn = transform.Find("kuang").Find("submitBtn").GetComponent<Button>();
        submitBtn.onClick.AddListener(submitBtnCB);
        closeBtn = transform.Find("closeBtn").GetComponent<Button>();
        closeBtn.onClick.AddListener(closeBtnCB);
        bool front_real_force_switch = Convert.ToBoolean(Utility.getValueWithKey("front_real_force_switch"));
        //退出按钮，是否需要强制开关打开了就只能实名认证，强制退出按钮关闭
        if (front_real_force_switch) {
            closeBtn.gameObject.SetActive(false);
        }
    }

    void OnEnable() {
        // Clears any tip still showing when the panel appears.
        NWLoading.instance.HideTip();
    }

    void submitBtnCB() {
        SoundMgr._instance.PlaySound("Button");
        string name = nameTextF.text;
        string id_number = idcardTextF.text;
        WxApi.RealName(name, id_number, (s) => {
            Debug.Log(s);
            // Only code "0" counts as success. The server message is shown as a tip in every case,
            // and tipHide clears it one second later.
            if (s["code"].ToString() == "0") {
                PlayerPrefs.SetInt("isRealName", 1);

                // The saved "tz" preference is separate from LoadingUI.tz. At 0, the parent
                // LoadingUI is holding a load, so its activation flag and tz are both set.
                // Otherwise the preference is reset and a fresh load starts here.
                if (PlayerPrefs.GetInt("tz", 0) == 0) {
                    transform.parent.GetComponent<LoadingUI>().aync.allowSceneActivation = true;
                    transform.parent.GetComponent<LoadingUI>().tz = true;
                } else {
                    NWLoading.instance.showWaitTip();
                    PlayerPrefs.SetInt("tz", 0);
                    StartCoroutine(LoadScence());
                }
            }
            NWLoading.instance.showTip(s["msg"].ToString());
            Invoke("tipHide", 1f);
        });
    }

    IEnumerator LoadScence() {
        aync = SceneManager.LoadSceneAsync("GameScene");

        aync.allowSceneActivation = false;
        yield return aync;
    }

    void tipHide() {
        NWLoading.instance.HideTip();
    }

    void closeBtnCB() {
        SoundMgr._instance.PlaySound("Button");
        gameObject.SetActive(false);
        // The panel is deactivated first, then the sign list is fetched. On the parent-load path
        // the callback applies LoadingUI's qdtip rule: 1 only when the user has not signed in
        // today and notNewUser is 1.
        WxApi.getSignList((ff) => {
            if (PlayerPrefs.GetInt("tz", 0) == 0) {
                transform.parent.GetComponent<LoadingUI>().aync.allowSceneActivation = true;
                transform.parent.GetComponent<LoadingUI>().tz = true;
                if (ff != null) {
                    is_sign_today = Convert.ToInt32(ff["is_sign_today"].ToString());
                }
                if (is_sign_today == 0 && PlayerPrefs.GetInt("notNewUser", 0) == 1) {
                    PlayerPrefs.SetInt("qdtip", 1);
                } else {
                    PlayerPrefs.SetInt("qdtip", 0);
                }
            } else {
                Debug.Log("dwefhwenweg");
                NWLoading.instance.showWaitTip();
                PlayerPrefs.SetInt("tz", 0);
                // This path loads synchronously rather than through aync.
                SceneManager.LoadScene("GameScene");
            }
        });
    }

    void Update() {
        if (aync == null) {
            return;
        }

        int toProgress = 0;
        if (aync.progress < 0.9f) {
            toProgress = (int)(aync.progress * 100);
        } else {
            toProgress = 100;
        }
        if (culload < toProgress) {
            culload++;
        }

        // Activation here depends only on the counter; no tz flag gates it.
        if (culload == 100) {
            aync.allowSceneActivation = true;
        }

    }
}
