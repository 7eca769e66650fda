/*
 * New-user reward popup: claims task "96" through WxApi.taskComplete and, on success, marks the
 * player as no longer new and shows the reward.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class xenewerUI : MonoBehaviour
{
    public void openBtnCB() {
        // On code "0", lhbTimes goes up by one, and both the is_new_user preference and the cached
        // userData entry are updated. The task coin amount is then stored in "toReward" and
        // rewardObj opens. Any other code shows the failure text with the server msg for one
        // second. The popup closes in both cases.
        WxApi.taskComplete("96", null, num =>
        {
            if (num["code"].ToString() == "0")
            {
                int lhbTimes = PlayerPrefs.GetInt("lhbTimes", 0);
                PlayerPrefs.SetInt("lhbTimes", lhbTimes + 1);
                PlayerPrefs.SetInt("is_new_user", 1);
                WxApi.userData["is_new_user"] = "false";

                PlayerPrefs.SetInt("toReward", System.Convert.ToInt32(num["data"]["task_virtual_coin"].ToString()));
                transform.parent.Find("rewardObj").gameObject.SetActive(true);

                PlayerPrefs.SetInt("notNewUser", 1);
            }
            else
            {
                NWLoading.instance.showTip("领取失败"+num["msg"].ToString());
                Invoke("HideTip", 1f);
            }

            gameObject.SetActive(false);
        });
    }

    void HideTip()
    {
        NWLoading.instance.HideTip();
    }
}
