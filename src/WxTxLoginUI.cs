/*
 * Drives a login panel whose tick box controls an Android sign-in call. isTick holds the tick
 * state. OnEnable, checkBoxBtnCB and the two disagree handlers keep the checkBox sprite in step
 * with it, using the _2_1 sprite when ticked and _2_2 when not. The login button calls into the
 * current Android activity only while isTick is true; otherwise it shows a tip and hides it one
 * second later through hide. The yhxy and yszc child panels open and close through their own
 * buttons, and disagreeing in either one clears the tick.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class WxTxLoginUI : MonoBehaviour
{
    /// <summary>
    /// Tick state read by OnEnable and wxLoginBtnCB. It starts ticked unless the Inspector sets it
    /// otherwise.
    /// </summary>
    public bool isTick = true;
    public bool yszc = true;
    public bool yhxy = true;

    /// <summary>
    /// Re-syncs the sprite each time the panel is shown, because isTick may have changed while the
    /// panel was hidden.
    /// </summary>
    private void OnEnable()
    {
        if (isTick)
        {
            transform.Find("kuang").Find("checkBox").GetComponent<Image>().sprite = Resources.Load("Textures/WxLogin/wxdl_btn_2_1", typeof(Sprite)) as Sprite;
        }
        else
        {
            transform.Find("kuang").Find("checkBox").GetComponent<Image>().sprite = Resources.Load("Textures/wxlogin/wxdl_btn_2_2", typeof(Sprite)) as Sprite;
        }
    }

    public void checkBoxBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        // The state is flipped first so that the sprite chosen below matches the new value.
        isTick = !isTick;
        if (isTick)
        {
            transform.Find("kuang").Find("checkBox").GetComponent<Image>().sprite = Resources.Load("Textures/WxLogin/wxdl_btn_2_1", typeof(Sprite)) as Sprite;
        }
        else
        {
            transform.Find("kuang").Find("checkBox").GetComponent<Image>().sprite = Resources.Load("Textures/wxlogin/wxdl_btn_2_2", typeof(Sprite)) as Sprite;
        }
    }

    public void wxLoginBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        if (isTick)
        {
            // Reaches the running Unity activity through the UnityPlayer class and calls its
            // AuthronizeWx method. This works only in an Android player.
            var androidJava = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = androidJava.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("AuthronizeWx");
            // The panel hides right after the call is made; no result is awaited here.
            gameObject.SetActive(false);
        }
        else
        {
            NWLoading.instance.showTip("请勾选隐私协议与用户协议");
            // Invoke by name schedules hide one second later, so the tip stays visible for that
            // long.
            Invoke("hide", 1f);
        }
    }

    public void yhxyShow()
    {
        SoundMgr._instance.PlaySound("Button", false);
        transform.Find("yhxy").gameObject.SetActive(true);
    }

    public void yszcShow()
    {
        SoundMgr._instance.PlaySound("Button", false);
        transform.Find("yszc").gameObject.SetActive(true);
    }

    public void yhxyAgreeBtn()
    {
        SoundMgr._instance.PlaySound("Button", false);
        yhxy = true;
        transform.Find("yhxy").gameObject.SetActive(false);
    }

    public void yhxyDisagreeBtn()
    {
        SoundMgr._instance.PlaySound("Button", false);
        yhxy = false;
        // Disagreeing also unticks the box and shows the unticked sprite, so login stays blocked
        // until the box is ticked again.
        isTick = false;
        transform.Find("kuang").Find("checkBox").GetComponent<Image>().sprite = Resources.Load("Textures/wxlogin/wxdl_btn_2_2", typeof(Sprite)) as Sprite;
        transform.Find("yhxy").gameObject.SetActive(false);
    }

    public void yhxyCloseBtn()
    {
        SoundMgr._instance.PlaySound("Button", false);
        transform.Find("yhxy").gameObject.SetActive(false);
    }

    public void yszcCloseBtn()
    {
        SoundMgr._instance.PlaySound("Button", false);
        transform.Find("yszc").gameObject.SetActive(false);
    }

    public void yszcAgreeBtn()
    {
        SoundMgr._instance.PlaySound("Button", false);
        yszc = true;
        transform.Find("yszc").gameObject.SetActive(false);
    }

    public void yszcDisagreeBtn()
    {
        SoundMgr._instance.PlaySound("Button", false);
        yszc = false;
        isTick = false;
        transform.Find("kuang").Find("checkBox").GetComponent<Image>().sprite = Resources.Load("Textures/wxlogin/wxdl_btn_2_2", typeof(Sprite)) as Sprite;
        transform.Find("yszc").gameObject.SetActive(false);
    }

    private void hide()
    {
        NWLoading.instance.HideTip();
    }

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        gameObject.SetActive(false);
    }
}
