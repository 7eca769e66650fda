/*
 * Turns authorization results into scene changes. A WeChat code is exchanged for a login, after
 * which either a real-name panel is shown or GameScene loads; a failed authorization shows a tip
 * for one second. Update drives a smoothed progress counter for the asynchronous load held in
 * aync.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using System;

public class ReceiveAndroidToUnityMsg : MonoBehaviour
{
    public static ReceiveAndroidToUnityMsg instance;

    public AsyncOperation aync;

    int culload = 0;

    int is_sign_today = 0;//有无签到过  0是没签到过  1是签到过

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }

    #region 接收相关
    /// <summary>
    /// 接收微信授权成功消息处理
    /// </summary>
    /// <param name="msg"></param>
    public void ReceiveAuthorizeMsg(string msg)
    {
        WxApi.code = msg;
        NWLoading.instance.showWaitTip();
        // Only a non-null result is acted on; a null one leaves the wait tip showing.
        WxApi.login(WxApi.code, (s) =>
        {
            if (s != null)
            {
                PlayerPrefs.SetInt("isBindWechat", 1);
                WxApi.reportHardWareAfterLogin();

                bool is_real_sw = Convert.ToBoolean(Utility.getValueWithKey("front_real_register_switch"));
                // When the remote switch is on and isRealName is still 0, tz is set, the tip is
                // hidden and the panel under Canvas/bg is shown instead of loading the scene.
                if (PlayerPrefs.GetInt("isRealName", 0) == 0 && is_real_sw)//实名认证开关
                {
                    PlayerPrefs.SetInt("tz", 1);
                    hideTip();
                    GameObject.Find("Canvas/bg").transform.Find("smrzObj").gameObject.SetActive(true);
                    return;
                }
                NWLoading.instance.showWaitTip();
                SceneManager.LoadScene("GameScene");
            }
        });
    }

    IEnumerator LoadScence()
    {
        aync = SceneManager.LoadSceneAsync("GameScene");
        // Holding activation keeps the loaded scene from switching in until Update raises culload
        // to 100.
        aync.allowSceneActivation = false;
        yield return aync;

    }

    /// <summary>
    /// 授权失败微信
    /// </summary>
    /// <param name="msg"></param>
    public void ReceiveAuthorizeErrorMsg(string msg)
    {
        NWLoading.instance.showTip("请绑定微信后进入游戏");
        Invoke("hideTip", 1f);
    }

    /// <summary>
    /// 隐藏提示
    /// </summary>
    private void hideTip()
    {
        NWLoading.instance.HideTip();
    }

    /// <summary>
    /// 隐藏提示并进入游戏场景
    /// </summary>
    private void hidesmalltip()
    {
        NWLoading.instance.HideTip();
        SceneManager.LoadScene("GameScene");
    }

    private void Update()
    {
        if (aync == null)
            return;

        int proint = 0;
        // Unity stops async progress at 0.9 while activation is held, so 0.9 and above count as
        // 100.
        if (aync.progress < 0.9f)
        {
            proint = (int)(aync.progress * 100);
        }
        else
        {
            proint = 100;
        }


        if (culload < proint)
        {
            // Rises by one per frame toward the target, so even an instant load takes at least 100
            // frames to activate.
            culload++;
        }


        if (culload == 100)
        {
            aync.allowSceneActivation = true;
        }

    }


    //分享回调
    public void ReceiveShareCallBack(string msg)
    {
    }
    #endregion
}
