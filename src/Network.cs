/*
 * Runs the game's HTTP traffic as coroutines on one object that survives scene loads. Post sends a
 * form-encoded UTF-8 body and hands the parsed JSON reply to a callback. loadNWPic puts a
 * downloaded texture on an object's Image. Awake stores the instance in _instance, which WxApi
 * posts through, so this object must exist before the first request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 网络请求：WxApi的请求和网络图片都在这里以协程执行
/// </summary>
public class Network : MonoBehaviour
{
    public static Network _instance;

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Post(string url, string body, Action<JsonData> cb)
    {
        StartCoroutine(PostRoutine(url, body, cb));
    }

    IEnumerator PostRoutine(string url, string body, Action<JsonData> cb)
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/x-www-form-urlencoded";
        WWW www = new WWW(url, Encoding.UTF8.GetBytes(body), headers);
        yield return www;

        JsonData s;
        if (string.IsNullOrEmpty(www.error))
        {
            s = JsonMapper.ToObject(www.text);
        }
        else
        {
            Debug.Log("请求失败:" + url + " " + www.error);
            // Failures still reach cb, shaped like a server reply with code -1, so a caller's code
            // check treats them as failed.
            s = new JsonData();
            s["code"] = -1;
            s["msg"] = "网络异常，请稍后重试";
            s["data"] = null;
        }
        cb(s);
    }

    /// <summary>
    /// 加载网络图片到物体的Image上
    /// </summary>
    public void loadNWPic(string url, GameObject obj, bool nativeSize)
    {
        StartCoroutine(LoadPic(url, obj, nativeSize));
    }

    IEnumerator LoadPic(string url, GameObject obj, bool nativeSize)
    {
        WWW www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("图片加载失败:" + url + " " + www.error);
            yield break;
        }
        // The target may be destroyed while the download runs; in that case the picture is
        // dropped.
        if (obj == null)
        {
            yield break;
        }
        Texture2D tex = www.texture;
        Image image = obj.GetComponent<Image>();
        image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        if (nativeSize)
        {
            image.SetNativeSize();
        }
    }
}
