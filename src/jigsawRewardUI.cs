/*
 * Shows the getSP count saved by fragmentPopUI when the panel opens, defaulting to 0, and closes
 * on its button.
 */
using UnityEngine;
using UnityEngine.UI;

public class jigsawRewardUI : MonoBehaviour
{
    private void OnEnable()
    {
        int spNum = PlayerPrefs.GetInt("getSP", 0);
        transform.Find("kuang").Find("Text").GetComponent<Text>().text = "拼图+"+spNum.ToString();
    }

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        gameObject.SetActive(false);
    }
}
