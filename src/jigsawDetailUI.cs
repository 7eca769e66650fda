/*
 * Builds record rows under content each time the panel is shown and destroys them when it is
 * hidden. OnEnable instantiates one jigsawContent prefab per WxApi.voucherRecordListData entry and
 * fills in the task name, creation time and voucher count. OnDisable removes the rows, so the next
 * show starts from an empty list.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class jigsawDetailUI : MonoBehaviour
{
    public Transform content;

    private void OnEnable()
    {
        for (int i = 0; i < WxApi.voucherRecordListData.Count; i++)
        {
            GameObject go = Instantiate((GameObject)Resources.Load("Prefabs/jigsawContent"));
            // SetParent keeps world scale, so local scale is reset to 1 on the next line.
            go.transform.SetParent(content);
            go.transform.localScale = new Vector3(1, 1, 1);

            go.transform.Find("titleName").GetComponent<Text>().text = WxApi.voucherRecordListData[i]["task"]["name"].ToString();
            go.transform.Find("time").GetComponent<Text>().text = WxApi.voucherRecordListData[i]["created_at"].ToString();
            go.transform.Find("addNum").GetComponent<Text>().text = WxApi.voucherRecordListData[i]["voucher"].ToString();
        }
    }

    private void OnDisable()
    {
        // The count is taken first. Destroy is deferred to the end of the frame, so children keep
        // their indices during the loop.
        int childCount = content.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
    }

    public void backBtnCB()
    {
        SoundMgr._instance.PlaySound("Button", false);
        gameObject.SetActive(false);
    }
}
