/*
 * Stores the OAID sent from Android and, when no hardware key is saved, asks the current activity
 * for device info. ReceiveDeviceInfo then reports that JSON only if both the stored OAID and the
 * one in the JSON are non-empty.
 */
using UnityEngine;
using LitJson;

public class ReceiveOAIDFromAndroid : MonoBehaviour
{
    public void ReceiveOAID(string msg)
    {
        Debug.Log("OAID:" + msg);
        WxApi.OAID = msg;

        if (!PlayerPrefs.HasKey("hardware"))
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            jo.Call("getDeviceInfo");
        }
    }


    public void ReceiveDeviceInfo(string deviceinfo)
    {
        JsonData jd = JsonMapper.ToObject(deviceinfo);
        print("jd:" + jd.ToJson());
        if (WxApi.OAID != "" && jd["OAID"].ToString() != "")
        {
            WxApi.reportHardWare(jd.ToJson());
        }
    }

}
