// Stand-in for the TopOn (AnyThink) ad SDK: no ads are shown; every call is logged with "[TopOn]" and each
// answer reaches its listener on a later frame, never inside the call.
using System.Collections.Generic;
using AnyThinkAds.Api;
using UnityEngine;

namespace AnyThinkAds.Common
{
    public interface IATDownloadClient
    {
        void setListener(ATDownloadAdListener listener);
    }
}

namespace AnyThinkAds.Api
{
    public interface ATDownloadAdListener { }

    public interface ATSDKInitListener { }

    public interface ATGetUserLocationListener
    {
        void didGetUserLocation(int location);
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string placementId);
        void onRewardedVideoAdPlayStart(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayEnd(string placementId, ATCallbackInfo callbackInfo);
        void onRewardedVideoAdPlayFail(string placementId, string code, string message);
        void onRewardedVideoAdPlayClosed(string placementId, bool isReward, ATCallbackInfo callbackInfo);
        void onReward(string placementId, ATCallbackInfo callbackInfo);
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string placementId);
        void onInterstitialAdShow(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdClose(string placementId, ATCallbackInfo callbackInfo);
        void onInterstitialAdFailedToShow(string placementId);
    }

    public interface ATBannerAdListener
    {
        void onAdLoad(string placementId);
    }

    public class ATCallbackInfo
    {
        /// <summary>
        /// Network id, price and revenue are fixed values in this stub, while the SDK fills them
        /// from the network that served the ad.
        /// </summary>
        public readonly int network_firm_id = 8;
        public readonly string network_placement_id;
        public readonly double adsource_price = 30.0;
        public readonly double publisher_revenue = 0.03;
        public readonly string reward_custom_data;

        internal ATCallbackInfo(string placementId, string rewardCustomData)
        {
            network_placement_id = placementId + "-network";
            reward_custom_data = rewardCustomData;
        }
    }

    public class ATSize
    {
        public int width;
        public int height;
        public bool usesPixel;

        public ATSize(int width, int height, bool usesPixel)
        {
            this.width = width;
            this.height = height;
            this.usesPixel = usesPixel;
        }
    }

    public static class ATBannerAdLoadingExtra
    {
        public const string kATBannerAdLoadingExtraBannerAdSizeStruct = "banner_ad_size_struct";
        public const string kATBannerAdLoadingExtraAdaptiveWidth = "adaptive_width";
        public const string kATBannerAdLoadingExtraAdaptiveOrientation = "adaptive_orientation";
        public const int kATBannerAdLoadingExtraAdaptiveOrientationPortrait = 1;
        public const string kATBannerAdShowingPisitionBottom = "bottom";
    }

    static class Sdk
    {
        internal static void Log(string call) { Debug.Log("[TopOn] " + call); }
    }

    public static class ATSDKAPI
    {
        public const int kATUserLocationInEU = 1;
        public const int kATUserLocationOutOfEU = 2;
        public const int UNKNOWN = 2;

        public static void setLogDebug(bool debug) { Sdk.Log("setLogDebug(" + debug + ")"); }

        public static void initSDK(string appId, string appKey) { Sdk.Log("initSDK(" + appId + ")"); }

        /// <summary>Answers that the user is out of the EU.</summary>
        public static void getUserLocation(ATGetUserLocationListener listener)
        {
            Sdk.Log("getUserLocation");
            // Always reports out of the EU in this stub, whatever the device's location.
            Host.Post(() => listener.didGetUserLocation(kATUserLocationOutOfEU));
        }

        public static int getGDPRLevel()
        {
            Sdk.Log("getGDPRLevel");
            return UNKNOWN;
        }

        public static void showGDPRAuth() { Sdk.Log("showGDPRAuth"); }

        /// <summary>
        /// The custom data is ignored in this stub.
        /// </summary>
        public static void setCustomDataForPlacementID(Dictionary<string, string> customData, string placementId)
        {
            Sdk.Log("setCustomDataForPlacementID(" + placementId + ")");
        }
    }

    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();

        ATRewardedVideoListener listener;
        readonly Dictionary<string, string> ready = new Dictionary<string, string>();

        public void setListener(ATRewardedVideoListener listener)
        {
            Sdk.Log("ATRewardedVideo.setListener");
            this.listener = listener;
        }

        /// <summary>Loads an ad; once loaded it is ready and carries the UserExtraData of this load.</summary>
        public void loadVideoAd(string placementId, Dictionary<string, string> pairs)
        {
            Sdk.Log("loadVideoAd(" + placementId + ")");
            pairs.TryGetValue("UserExtraData", out string extra);
            // Every load succeeds one frame later here; the SDK can also fail a load, which this
            // stub never does.
            Host.Post(() =>
            {
                ready[placementId] = extra;
                listener?.onRewardedVideoAdLoaded(placementId);
            });
        }

        public bool hasAdReady(string placementId)
        {
            Sdk.Log("hasAdReady(" + placementId + ")");
            return ready.ContainsKey(placementId);
        }

        public string checkAdStatus(string placementId)
        {
            Sdk.Log("checkAdStatus(" + placementId + ")");
            return "{\"isLoading\":false,\"isReady\":" + (ready.ContainsKey(placementId) ? "true" : "false") + "}";
        }

        /// <summary>A ready ad plays to its end and rewards; without one the play fails.</summary>
        public void showAd(string placementId, Dictionary<string, string> pairs)
        {
            Sdk.Log("showAd(" + placementId + ")");
            if (!ready.TryGetValue(placementId, out string extra))
            {
                Host.Post(() => listener?.onRewardedVideoAdPlayFail(placementId, "-1", "no ad ready"));
                return;
            }
            ready.Remove(placementId);
            ATCallbackInfo info = new ATCallbackInfo(placementId, extra);
            Host.Post(() =>
            {
                listener?.onRewardedVideoAdPlayStart(placementId, info);
                Host.Post(() =>
                {
                    listener?.onRewardedVideoAdPlayEnd(placementId, info);
                    listener?.onReward(placementId, info);
                    listener?.onRewardedVideoAdPlayClosed(placementId, true, info);
                });
            });
        }
    }

    public class ATInterstitialAd
    {
        public static readonly ATInterstitialAd Instance = new ATInterstitialAd();

        ATInterstitialAdListener listener;
        readonly HashSet<string> ready = new HashSet<string>();

        public void setListener(ATInterstitialAdListener listener)
        {
            Sdk.Log("ATInterstitialAd.setListener");
            this.listener = listener;
        }

        public void loadInterstitialAd(string placementId, Dictionary<string, object> pairs)
        {
            Sdk.Log("loadInterstitialAd(" + placementId + ")");
            Host.Post(() =>
            {
                ready.Add(placementId);
                listener?.onInterstitialAdLoad(placementId);
            });
        }

        public bool hasInterstitialAdReady(string placementId)
        {
            Sdk.Log("hasInterstitialAdReady(" + placementId + ")");
            return ready.Contains(placementId);
        }

        public string checkAdStatus(string placementId)
        {
            Sdk.Log("checkAdStatus(" + placementId + ")");
            return "{\"isLoading\":false,\"isReady\":" + (ready.Contains(placementId) ? "true" : "false") + "}";
        }

        public void showInterstitialAd(string placementId, Dictionary<string, string> pairs)
        {
            Sdk.Log("showInterstitialAd(" + placementId + ")");
            if (!ready.Remove(placementId))
            {
                Host.Post(() => listener?.onInterstitialAdFailedToShow(placementId));
                return;
            }
            ATCallbackInfo info = new ATCallbackInfo(placementId, null);
            Host.Post(() =>
            {
                listener?.onInterstitialAdShow(placementId, info);
                Host.Post(() => listener?.onInterstitialAdClose(placementId, info));
            });
        }
    }

    public class ATBannerAd
    {
        public static readonly ATBannerAd Instance = new ATBannerAd();

        ATBannerAdListener listener;

        public void setListener(ATBannerAdListener listener)
        {
            Sdk.Log("ATBannerAd.setListener");
            this.listener = listener;
        }

        public void loadBannerAd(string placementId, Dictionary<string, object> pairs)
        {
            Sdk.Log("loadBannerAd(" + placementId + ")");
            // Every banner load succeeds in this stub.
            Host.Post(() => listener?.onAdLoad(placementId));
        }

        /// <summary>
        /// Only logs; unlike the SDK, no banner appears on screen.
        /// </summary>
        public void showBannerAd(string placementId, string position) { Sdk.Log("showBannerAd(" + placementId + ", " + position + "): banner shown"); }

        public void showBannerAd(string placementId) { Sdk.Log("showBannerAd(" + placementId + "): banner shown"); }

        public void hideBannerAd(string placementId) { Sdk.Log("hideBannerAd(" + placementId + "): banner hidden"); }

        public void cleanBannerAd(string placementId) { Sdk.Log("cleanBannerAd(" + placementId + "): banner removed"); }
    }
}
