/*
 * Drives the loading screen: it plays background music, fetches remote config, and then either
 * shows the update prompt or starts loading the next scene. The update prompt appears when the
 * installed version is older than the configured newest version. Without a saved token it loads
 * the start scene and releases activation at once. With a token it loads the game scene while a
 * nested chain of server calls fetches user, withdrawal, task, shop, sign-in and idiom data, each
 * call starting only from the previous one's callback. Update fills the bar by one percent per
 * frame and activates the scene only once the bar is full and tz is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using LitJson;
using DG.Tweening;



public class LoadingUI : MonoBehaviour {
    /// <summary>
    /// Stays null until LoadScence runs, which keeps Update idle while the update prompt is shown.
    /// </summary>
    public AsyncOperation aync;

    /// <summary>
    /// Displayed percentage from 0 to 100, advanced by at most one per frame so the bar animates
    /// smoothly even when the real progress jumps.
    /// </summary>
    private int culload;
    public Image loading;

    /// <summary>
    /// Activation is held back until this becomes true; it starts false, and RealNameUI can also
    /// set it on this component.
    /// </summary>
    public bool tz;//暂停异步加载场景
    /// <summary>
    /// Stays 0 when the sign list response is null.
    /// </summary>
    int is_sign_today;

    // Start is called before the first frame update
    void Start() {
        SoundMgr._instance.PlayBgm("Bgm");

        // Both version strings go through Utility.versionToInt, so the check compares numbers
        // rather than text order.
        WxApi.updateConfig((s) => {
            if (Utility.versionToInt(Application.version) < Utility.versionToInt(Utility.getValueWithKey2("front_newest_version"))) {
                //当前版本小于最新版本，弹出提示更新版本弹窗
                transform.Find("bbsjPop").gameObject.SetActive(true);
            } else {
                StartCoroutine(LoadScence());
            }
        });
    }

    /// <summary>
    /// The load starts immediately and activation is disabled below in the same frame. The server
    /// chain finishes later in callbacks, so data fetching overlaps the scene loading.
    /// </summary>
    IEnumerator LoadScence() {
        if (!PlayerPrefs.HasKey("token")) {
            aync = SceneManager.LoadSceneAsync("StartScene");
            // With no token there is no user data to fetch, so the start scene opens as soon as
            // the bar fills.
            tz = true;
        } else {
            aync = SceneManager.LoadSceneAsync("GameScene");
            Debug.Log("已经登陆过");
            WxApi.getUserInfo((s) => {
                WxApi.getWithdrawConfig((lis) => {
                    Debug.Log(lis.ToJson());
                    WxApi.getGameData((obj) => {
                        Debug.Log(obj.ToJson());
                        Utility.gethbtxArr();
                        /*0：观看视频立即获得红包（概率）（默认100时像已经产生过了直出提现）
	                    1：观看视频立即获得碎片（概率）
	                    2：视频立即翻倍红包（概率）
	                    3：看第n关开红包提现抽奖（概率）*/
                        Utility.getAllKindChance();//获得激励视频0：观看视频立即获得红包 1：观看视频立即获得碎片 2：视频立即翻倍红包 3：看第n关开红包提现抽奖
                        WxApi.taskCondition((a) => {
                            Debug.Log(a.ToJson());
                            WxApi.rewardList((b) => {
                                Debug.Log(b.ToJson());
                                WxApi.getShopActivity((shopAs) => {
                                    // The activity id comes from data stored by getShopActivity
                                    // and feeds the next two calls, which is why these calls must
                                    // stay nested in this order.
                                    int act_id = Convert.ToInt32(WxApi.shopActivityConfigData["id"].ToString());
                                    WxApi.getDefaultGood(act_id, (dGood) => {
                                        WxApi.getShopGoodActivity(act_id, (d) => {
                                            Debug.Log(d.ToJson());
                                            WxApi.activityTaskCondition((r) => {
                                                Debug.Log(r.ToJson());
                                                WxApi.voucherRecord(1, (e) => {
                                                    WxApi.getSignList((ff) => {
                                                        if (ff != null) {
                                                            is_sign_today = Convert.ToInt32(ff["is_sign_today"].ToString());
                                                        }
                                                        Debug.Log("is_sign_today:" + is_sign_today.ToString());
                                                        Debug.Log("notNewUser:" + PlayerPrefs.GetInt("notNewUser", 0).ToString());
                                                        // qdtip becomes 1 only for a returning user
                                                        // (notNewUser is 1) who has not signed in today;
                                                        // every other case, including a null sign list,
                                                        // clears it to 0.
                                                        if (is_sign_today == 0 && PlayerPrefs.GetInt("notNewUser", 0) == 1) {
                                                            PlayerPrefs.SetInt("qdtip", 1);
                                                        } else {
                                                            PlayerPrefs.SetInt("qdtip", 0);
                                                        }

                                                        WxApi.getIdioms((g) => {
                                                            Debug.Log(g.ToJson());
                                                            bool front_real_register_switch = Convert.ToBoolean(Utility.getValueWithKey("front_real_register_switch"));
                                                            // When real-name registration is switched on and the
                                                            // player is not yet verified, tz stays false and the
                                                            // smrzObj panel is shown, leaving that panel to
                                                            // release activation.
                                                            if ((PlayerPrefs.GetInt("isRealName", 0) == 0) & front_real_register_switch) {
                                                                transform.Find("smrzObj").gameObject.SetActive(true);
                                                            } else {
                                                                tz = true;
                                                            }
                                                        });
                                                    });
                                                });
                                            });
                                        });
                                    });
                                });
                            });
                        });

                    });
                });
            });
        }
        // Set before the first yield, so the scene cannot activate before Update's gate has
        // checked tz.
        aync.allowSceneActivation = false;

        yield return aync;


    }


    void Update() {
        if (aync == null) {
            return;
        }

        int toProgress = 0;
        // Unity reports progress only up to 0.9 while activation is disabled, so 0.9 or more maps
        // to 100. For example, progress 0.45 gives a target of 45, and culload climbs one step per
        // frame toward it.
        if (aync.progress < 0.9f) {
            toProgress = (int)(aync.progress * 100);
        } else {
            toProgress = 100;
        }
        if (culload < toProgress) {
            culload++;
            loading.fillAmount = culload / 100f;
        }

        if (culload == 100 && tz) {
            aync.allowSceneActivation = true;
        }

    }
}
