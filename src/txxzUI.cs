/*
 * Withdrawal-rules panel: when first created it builds one text row per rule string into content,
 * and it closes on its close button.
 */
using UnityEngine;
using UnityEngine.UI;

public class txxzUI : MonoBehaviour
{
    private Button closeBtn;
    private Button disagreeBtn;
    private Button agreeBtn;

    public Transform content;

    /// <summary>
    /// Nine fixed rule texts, shown in array order.
    /// </summary>
    string[] txxz = new string[] { "1.同一个设备只能绑定一个微信号,绑定后不可重复绑定到其他账号;","2.用户红包提现需依次按照金额由小到大顺序完成提现,前一档位提现完成后才可进行下一档位提现;","3.申请提现后将于1-7个工作日完成审核,审核通过后即刻到账,请耐心等待;","4.提现微信账号必须进行实名制认证,否则将出现无法到账的情况;","5.如果您的微信账号存在风险,可能会出现提现被微信拦截的情况;","6.用户申请提现时,需根据提现页面具体要求填写真实准确有效信息,如因用户拒绝提供有效信息/提供信息有误,导致无法提现、提现失败、提现金额进入他人账号等后果均由用户自行负责,本产品无需进行任何赔偿或补偿;","7.对于平台判定存在作弊等违规行为的用户平台有权采取适当行为规范用户操作;","8.本产品保留在法律法规允许的范围内,对上述活动进行更新以及规则解释的权利;","9.大额提现需满足连续60天登录使用。"};

    private void Awake()
    {
        closeBtn = transform.Find("kuang").Find("closeBtn").GetComponent<Button>();
        closeBtn.onClick.AddListener(CloseBtnCB);

        // Init runs from Awake, which Unity calls once per component, so showing the panel again
        // does not add duplicate rows.
        Init();
    }

    void Init() {
        for (int i = 0; i < txxz.Length; i++)
        {
            // Loads the txxzContent prefab from Resources for each row. The prefab must have a
            // mainText child with a Text component.
            GameObject g = Instantiate((GameObject)Resources.Load("Prefabs/txxzContent"));

            // SetParent keeps the world position and scale by default, so the local scale is reset
            // to 1 to keep rows at prefab size under a scaled parent.
            g.transform.SetParent(content);
            g.transform.localScale = new Vector3(1, 1, 1);

            g.transform.Find("mainText").GetComponent<Text>().text = txxz[i];
        }
    }

    private void OnEnable()
    {
        int chance = System.Convert.ToInt32(Utility.getValueWithKey("front_popup_chaping_chance"));
        int randomNum = Random.Range(1, 101);
        float front_popup_chaping_time = System.Convert.ToSingle(Utility.getValueWithKey("front_popup_chaping_time")) / 1000;
    }

    private void OnDisable()
    {

    }

    private void CloseBtnCB()
    {
        SoundMgr._instance.PlaySound("Button");
        gameObject.SetActive(false);
    }
}
