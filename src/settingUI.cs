/*
 * Settings panel that shows the sound and vibration flags in SoundMgr as button sprites and hosts
 * two agreement sub-panels, yhxy and yszc. Each toggle flips the static flag and then calls init
 * to repaint the sprites, so the icons follow the flag. The agree and disagree buttons write their
 * result into the WxTxLoginUI on the sibling wxtxloginObj, which must exist under the same parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class settingUI : MonoBehaviour
{
    private void OnEnable()
    {
        init();
    }
    void init()
    {
        // Sprites are loaded from Resources by path: when muted the sy2 icon shows, otherwise sy1.
        // Vibration uses the opposite numbering, with zd1 when on and zd2 when off.
        if (SoundMgr.IsMute)
        {
            transform.Find("kuang").Find("soundBtn").GetComponent<Image>().sprite = Resources.Load("Textures/Settings/sz_btn_sy2", typeof(Sprite)) as Sprite;
        }
        else
        {
            transform.Find("kuang").Find("soundBtn").GetComponent<Image>().sprite = Resources.Load("Textures/Settings/sz_btn_sy1", typeof(Sprite)) as Sprite;
        }

        if (SoundMgr.IsVibrate)
        {
            transform.Find("kuang").Find("vibrateBtn").GetComponent<Image>().sprite = Resources.Load("Textures/Settings/sz_btn_zd1", typeof(Sprite)) as Sprite;
        }
        else
        {
            transform.Find("kuang").Find("vibrateBtn").GetComponent<Image>().sprite = Resources.Load("Textures/Settings/sz_btn_zd2", typeof(Sprite)) as Sprite;
        }
    }

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        gameObject.SetActive(false);
    }
    public void soundBtnCB()
    {
        // The click sound plays after MuteAll or UnMute has run, so it follows the new state just
        // chosen.
        SoundMgr.IsMute = !SoundMgr.IsMute;

        if (SoundMgr.IsMute)
        {
            SoundMgr._instance.MuteAll();
        }
        else
        {
            SoundMgr._instance.UnMute();
        }

        SoundMgr._instance.PlaySound("Button");
        init();
    }

    public void vibrateBtnCB()
    {
        // Here the click sound plays before the flag changes, and the vibration flag does not
        // affect it.
        SoundMgr._instance.PlaySound("Button");
        SoundMgr.IsVibrate = !SoundMgr.IsVibrate;

        init();
    }

    public void yhxyShow()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.Find("yhxy").gameObject.SetActive(true);
    }
    public void yszcShow()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.Find("yszc").gameObject.SetActive(true);
    }

    /// <summary>
    /// Agreeing sets only the matching flag on the login view.
    /// </summary>
    public void yhxyAgreeBtn()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("wxtxloginObj").GetComponent<WxTxLoginUI>().yhxy = true;
        transform.Find("yhxy").gameObject.SetActive(false);
    }

    /// <summary>
    /// Disagreeing clears both the flag and isTick, so the login view's tick is removed as well.
    /// </summary>
    public void yhxyDisagreeBtn()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("wxtxloginObj").GetComponent<WxTxLoginUI>().yhxy = false;
        transform.parent.Find("wxtxloginObj").GetComponent<WxTxLoginUI>().isTick = false;
        transform.Find("yhxy").gameObject.SetActive(false);
    }

    /// <summary>
    /// Closing without a choice leaves the login view's flags as they were.
    /// </summary>
    public void yhxyCloseBtn()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.Find("yhxy").gameObject.SetActive(false);
    }
    /// <summary>
    /// Closing without a choice leaves the login view's flags as they were.
    /// </summary>
    public void yszcCloseBtn()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.Find("yszc").gameObject.SetActive(false);
    }
    public void yszcAgreeBtn()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("wxtxloginObj").GetComponent<WxTxLoginUI>().yszc = true;
        transform.Find("yszc").gameObject.SetActive(false);
    }

    /// <summary>
    /// Disagreeing clears both the flag and isTick on the login view.
    /// </summary>
    public void yszcDisagreeBtn()
    {
        SoundMgr._instance.PlaySound("Button");
        transform.parent.Find("wxtxloginObj").GetComponent<WxTxLoginUI>().yszc = false;
        transform.parent.Find("wxtxloginObj").GetComponent<WxTxLoginUI>().isTick = false;
        transform.Find("yszc").gameObject.SetActive(false);
    }
}
