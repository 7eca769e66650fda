/*
 * Keeps a persistent overlay whose first child holds two panels: a wait indicator at index 0, and
 * a tip at index 1 whose second child carries a Text. The methods find these purely by child
 * index, so the hierarchy order must not change.
 */
using UnityEngine;
using UnityEngine.UI;

public class NWLoading : MonoBehaviour
{

    public static NWLoading instance;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }


    /// <summary>
    /// 加载等待界面
    /// </summary>
    public void showWaitTip()
    {
        transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
    }

    /// <summary>
    /// 提示
    /// </summary>
    public void showTip(string text)
    {
        transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
        transform.GetChild(0).GetChild(1).GetChild(1).GetComponent<Text>().text = text;
    }

    /// <summary>
    /// 隐藏
    /// </summary>
    public void HideTip()
    {
        transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
    }

   
}
