/*
 * Shows an update prompt and then downloads and installs the new package. On enable it hides the
 * banner ad and fills the dialog from WxApi.updateDataConfig: the version label, the size label
 * and the release-note lines. updateBtnCB starts the InstallApp coroutine, which updates a
 * progress bar each frame until the download finishes. On success it writes the bytes to
 * persistent storage and asks the current Android activity to install them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class BbsjPopUI : MonoBehaviour {
    private AndroidJavaClass customToolClass;
    private AndroidJavaObject customToolObject;
    private AndroidJavaClass androidJavaClass;
    private AndroidJavaObject androidJavaObject;
    /// <summary>
    /// Rebuilt on every enable, with one release-note line per element of the config value.
    /// </summary>
    private List<string> contentList = new List<string>();
    void OnEnable()
    {
        TopOn.instance.banSce.hideBannerAd();
        // Clearing both the list and the text stops notes from piling up when the popup is shown
        // again.
        contentList.Clear();
        transform.Find("kuang").Find("Panel").Find("Text").GetComponent<Text>().text = "";

        for (int i = 0; i < WxApi.updateDataConfig.Count; i++)
        {
            // Only the first entry with this key is read; the break ends the scan.
            if (WxApi.updateDataConfig[i]["config_key"].ToString() == "front_newest_version_content")
            {
                foreach (object j in WxApi.updateDataConfig[i]["config_val"])
                {
                    contentList.Add(j.ToString());
                }
                break;
            }
        }
        transform.Find("kuang").Find("bb").GetComponent<Text>().text = "是否升级到" + Utility.getValueWithKey2("front_newest_version")+"版本？";
        transform.Find("kuang").Find("dx").GetComponent<Text>().text = "新版本大小："+ Utility.getValueWithKey2("front_newest_version_size");
        // A newline follows every note except the last, so notes a, b, c become "a\nb\nc" with no
        // trailing break.
        for (int i = 0; i < contentList.Count; i++)
        {

            if (i < contentList.Count - 1)
            {
                transform.Find("kuang").Find("Panel").Find("Text").GetComponent<Text>().text += contentList[i] + "\n";
            }
            else
            {
                transform.Find("kuang").Find("Panel").Find("Text").GetComponent<Text>().text += contentList[i];
            }
        }
       
    }

    public void updateBtnCB()
    {
        
            StartCoroutine(InstallApp(Utility.getValueWithKey2("front_newest_apk_link")));

    }

    //新增下载进度
    public IEnumerator InstallApp(string downPath)
    {
        WWW www = new WWW(downPath);
        // Yields one frame per pass, so the bar and percentage refresh once per frame while
        // downloading.
        while (!www.isDone)
        {
            Debug.Log("progress:" + www.progress);
            // A progress of 0.4567 displays as "45.67%".
            transform.Find("progressBar").Find("progressNum").GetComponent<Text>().text = (www.progress*100).ToString("0.00")+"%";
            transform.Find("progressBar").Find("progress").GetComponent<Image>().fillAmount = www.progress;
            yield return 0;
        }
        // The file is written and installed only when no error was reported.
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            string path = Application.persistentDataPath + "/test.apk";//获取路径
            File.WriteAllBytes(path, www.bytes);
            yield return new WaitForSeconds(1f);
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//转换为安卓代码
            AndroidJavaObject jo = up.GetStatic<AndroidJavaObject>("currentActivity");//转换为可执行对象
            // Calls a Java method named installNormal on the activity, passing the activity and
            // the file path; that method has to exist on the Android side.
            jo.Call("installNormal", jo, path);//执行安装操作（传值为当前对象和文件路径）
        }
        // On failure the coroutine only logs and ends, and the bar keeps its last value.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("error:" + www.error);
            yield break;

        }
    }
}
