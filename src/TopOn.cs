/*
 * Singleton that initializes the AnyThink SDK and holds references to the video, interstitial and
 * banner components on its own object, which their callbacks reach through TopOn.instance. Awake
 * makes it persist across scenes and initializes the SDK before collecting the components.
 */
using AnyThinkAds.Api;
using UnityEngine;

/// <summary>
/// TopOn创建这个脚本放到Main Camera组件上，其他脚本挂在处这个上
/// </summary>
public class TopOn : MonoBehaviour
{
    string APPKEY = "YOUR_APP_KEY";
    string APPKID = "YOUR_APP_ID";

    [System.NonSerialized]
    public VideoTopOn vidSce;
    [System.NonSerialized]
    public InterstitialTopOn intSce;
    [System.NonSerialized]
    public BannerTopOn banSce;

    public static TopOn instance;

    private void Awake()
    {
        // Only the first instance is kept; a duplicate is destroyed and goes no further.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(transform.gameObject);
            return;
        }

        initSDK();
        DontDestroyOnLoad(this);//跨场景不销毁对象

        // GetComponent only searches this object, so each ad component must sit on the same
        // GameObject or its field stays null.
        vidSce = GetComponent<VideoTopOn>();
        intSce = GetComponent<InterstitialTopOn>();
        banSce = GetComponent<BannerTopOn>();
    }

    private void Update()
    {

    }

    //初始化 SDK
    public void initSDK()
    {
        //指定包的debug开启状态：1.打印相应的log信息；2.开启联调工具
        ATSDKAPI.setLogDebug(true);

        //处理GDPR
        //-------【第一步】判断用户是否位于欧洲区（是否符合GDPR要求）
        ATSDKAPI.getUserLocation(new GetLocationListener());




        //初始化SDK
        ATSDKAPI.initSDK(APPKID, APPKEY);
    }

    //初始化回调
    class InitListener : ATSDKInitListener
    {
        public void initSuccess()
        {
            Debug.Log("Developer Develop callback SDK initSuccess");
        }

        public void initFail(string msg)
        {
            Debug.Log("Developer callback SDK initFail:" + msg);
        }
    }

    //区分区域回调
    class GetLocationListener : ATGetUserLocationListener
    {
        public void didGetUserLocation(int location)
        {
            // The consent dialog appears only for EU users whose GDPR level is still unknown;
            // users outside the EU, or with a recorded choice, skip it.
            if (location == ATSDKAPI.kATUserLocationInEU)
            {
                //位于欧洲区（必须同意或者拒绝获取个性化广告）
                if (ATSDKAPI.getGDPRLevel() == ATSDKAPI.UNKNOWN)
                {
                    ATSDKAPI.showGDPRAuth();
                    //当前GDPR COnsent状态是未知，需要弹出同意UI面板
                }
            }
        }
    }
}
