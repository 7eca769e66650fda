/*
 * Withdrawal success popup: shows the amount stored under "txje" and how many more levels remain
 * until the next withdrawal.
 */
using UnityEngine;
using UnityEngine.UI;

public class successTxUI : MonoBehaviour
{
    private Button closeBtn;
    private Text moneyNum;
    private Text levelNum;

    private void Awake()
    {
        // References are cached once in Awake because OnEnable uses them each time the popup is
        // shown.
        closeBtn = transform.Find("kuang").Find("closeBtn").GetComponent<Button>();
        closeBtn.onClick.AddListener(closeBtnCB);

        moneyNum = transform.Find("kuang").Find("moneyNum").GetComponent<Text>();
        levelNum = transform.Find("kuang").Find("levelNum").GetComponent<Text>();
    }

    private void OnEnable()
    {
        int chance = System.Convert.ToInt32(Utility.getValueWithKey("front_popup_chaping_chance"));
        int randomNum = Random.Range(1, 101);
        float front_popup_chaping_time = System.Convert.ToSingle(Utility.getValueWithKey("front_popup_chaping_time")) / 1000;

        moneyNum.text = "+" + PlayerPrefs.GetFloat("txje", 0f).ToString();

        txTip();
    }

    /// <summary>
    /// Picks the first levelList entry, in list order, that is at least the current level. For
    /// example, level 5 with entries 3, 8 and 12 picks 8, so ynum is 3 and the text says 4 more
    /// levels. If no entry qualifies, min stays 0 and ynum becomes negative.
    /// </summary>
    void txTip() {
        int level = PlayerPrefs.GetInt("level", 1);

        int min = 0;
        for (int i = 0; i < Utility.levelList.Count; i++)
        {
            if (Utility.levelList[i] >= level)
            {
                min = Utility.levelList[i];
                break;
            }
        }

        int ynum = min - level;

        levelNum.text = "再通" + (ynum+1).ToString() + "关即可提现";
    }

    private void OnDisable()
    {
      
    }

    public void closeBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        // Closing also hides the wallet panel behind this popup.
        transform.parent.Find("mywalletObj").gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
