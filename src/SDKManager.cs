/*
 * Connects Unity to ad and quit methods on the Android activity, with the channel string choosing
 * which ads are set up. Awake keeps one persistent instance. Start, on Android only, fetches the
 * current activity, stores it for ShowToast, and registers the ad units for the OPPO or VIVO
 * channel. AdShowRequest_Unity and Quit_Unity fetch the activity afresh on each call and dispatch
 * by a numeric type. The public on-prefixed methods taking one object only log, except that three
 * of them also call Fuhuo2 when the fuhuo preference is 1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SDKManager : MonoBehaviour
{

    // 广告单例
    private static SDKManager instance;

    AndroidJavaClass ac;
    /// <summary>
    /// Set only in Start on Android, and ShowToast depends on it: calling ShowToast before then or
    /// on another platform would throw a NullReferenceException.
    /// </summary>
    AndroidJavaObject ao;

    /// <summary>
    /// Holds the four OPPO native interstitial ad ids that are passed together to InitializeAds2.
    /// </summary>
    string[] adnum = new string[4];

    /// <summary>
    /// Compared by exact string in Start, Update and AdShowRequest_Unity; values other than OPPO
    /// and VIVO register no ads.
    /// </summary>
    public string channel = "OPPO";

    public SDKManager()
    {
    }

    public static SDKManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SDKManager();
        }
        return instance;
    }

    private void Awake()
    {
        gameObject.name = "SDKManager";
        // A second copy destroys itself, so the first instance survives scene loads and stays the
        // one referenced by instance.
        if (instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    // 初始化Android JAVA类
    void Start()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            //获取Activity
            using (ac = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // 获取java对象用来调用java方法
                ao = ac.GetStatic<AndroidJavaObject>("currentActivity");
                if (channel == "OPPO")
                {
                    //OPPO

                    adnum[0] = "OPPO_NATIVE_INTERSTITIAL_AD_ID_1";
                    adnum[1] = "OPPO_NATIVE_INTERSTITIAL_AD_ID_2";
                    adnum[2] = "OPPO_NATIVE_INTERSTITIAL_AD_ID_3";
                    adnum[3] = "OPPO_NATIVE_INTERSTITIAL_AD_ID_4";
                    // Registers all four ids through one Java call that takes a string array, then
                    // the reward ad separately.
                    InitializeAds2("UInitMultipleNativeInterstitialAd", ao, adnum, "616", 2, 2);

                    InitializeAds("UInitReward", ao, "OPPO_REWARD_AD_ID", "618", 5, 2);
                }
                else if (channel == "VIVO")
                {
                    //VIVO

                    InitializeAds("UInitReward", ao, "VIVO_REWARD_AD_ID", "2030", 5, 2);

                    InitializeAds("UInitInterstitialAd", ao, "VIVO_INTERSTITIAL_AD_ID_1", "2027", 3, 2);
                    InitializeAds("UInitInterstitialAd", ao, "VIVO_INTERSTITIAL_AD_ID_2", "2028", 2, 2);
                    InitializeAds("UInitBanner", ao, "VIVO_BANNER_AD_ID", "2029", 0, 2);
                    // Shows the banner 1.5 seconds after registration by way of C, which asks for
                    // show type 1 with id 0.
                    Invoke("C", 1.5f);
                }
            }
        }
    }

    public void C()
    {
        AdShowRequest_Unity(1, 0);
    }

    private void Update()
    {
        // The back key only logs the channel; nothing is closed or shown here.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (channel == "MI")
            {
                //小米横幅暂时不支持Unity传参
                Debug.Log("MI");
            }
            else if (channel == "OPPO")
            {
                //OPPO
                Debug.Log("OPPO");
            }
            else
            {
                Debug.Log("OTHER");
            }
        }

    }


    //调用Android方法初始化广告
    void InitializeAds(string Method, AndroidJavaObject ao, string adId, string openId, int gravity, int limit)
    {
        // The activity is both the receiver and the first argument, ahead of the id, the second
        // string, gravity and limit.
        ao.Call(Method, ao, adId, openId, gravity, limit);
    }

    void InitializeAds2(string Method, AndroidJavaObject ao, string[] adId, string openId, int gravity, int limit)
    {
        ao.Call(Method, ao, adId, openId, gravity, limit);
    }

    //提示
    public void ShowToast(string msg = "")
    {
        ao.Call("showToast", msg);
    }

    //请求看广告Unity
    public void AdShowRequest_Unity(UInt16 Type, int ID)
    {
        Debug.Log("ShowType======>>>>>>" +Type);
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass ac = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject ao = ac.GetStatic<AndroidJavaObject>("currentActivity");
                if (ao != null)
                {
                    // Types: 1 shows and 2 closes the banner, 3 is the OPPO interstitial, 4 the
                    // VIVO interstitial, and 5 the reward video for OPPO or VIVO only; any other
                    // value makes no call.
                    if (Type == 1)
                    {
                        //显示Banner，不用传ID
                        ao.Call("UShowBanner");
                    }
                    else if (Type == 2)
                    {
                        //关闭Banner，不用传ID
                        ao.Call("UCloseBanner");
                    }
                    else if (Type == 3)
                    {
                        //OPPO插屏
                        if (ID == 3) { ID = 2; }
                        Debug.Log("成功这里请求看广告OPPO");
                        // An ID of 3 was remapped to 2 just above, so this call never receives 3.
                        ao.Call("UShowMultipleNativeInterstitialAd", ID);
                    }
                    else if (Type == 4)
                    {
                        //VIVO插屏
                        ao.Call("UShowInterstitialAd2", ID);
                    }
                    else if (Type == 5)
                    {
                        //Video
                        if (channel == "OPPO" || channel == "VIVO")
                        {
                            Debug.Log("执行激励视频：" + ID);
                            ao.Call("UShowReward", ID);
                        }
                    }
                    // Releases the activity reference fetched for this call; the class wrapper is
                    // released by the using block.
                    ao.Dispose();
                }
            }
        }
    }


    //Quit Game
    public void Quit_Unity()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass ac = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                AndroidJavaObject ao = ac.GetStatic<AndroidJavaObject>("currentActivity");
                if (ao != null)
                {
                    // The activity is passed to its own UQuitGame method as the argument.
                    ao.Call("UQuitGame", ao);
                    ao.Dispose();
                }
            }
        }
    }

    //OPPO
    public void onAdReady(System.Object obj)
    {
        Debug.Log("这里是测试代码onAdReady" + obj);
    }

    public void onAdClose(System.Object obj)
    {
        Debug.Log("这里是测试代码onAdClose，想在这里关闭所有的bool值：" + obj);
    }

    public void onAdShow(System.Object obj)
    {
        Debug.Log("这里是测试代码onAdShow " + obj);
    }

    public void onAdFailed(System.Object obj)
    {
        Debug.Log("这里是测试代码onAdFailed " + obj);

        Debug.LogError("11111111111");
        // Runs Fuhuo2 once per set flag, because the preference is reset to 0 afterward; if Fuhuo2
        // throws, the reset is skipped and the flag stays 1.
        if (PlayerPrefs.GetInt("fuhuo") == 1)
        {
            Debug.LogError("22222222222");
            Singleton<ShipBattle>.Get.Fuhuo2();
            Debug.LogError("333333333333");
            PlayerPrefs.SetInt("fuhuo", 0);
            Debug.LogError("444444444444");
        }
    }

    public void onAdClick(System.Object obj)
    {
        Debug.Log("这里是代码onAdClick" + obj);

        Debug.LogError("11111111111");
        // Same flag check as onAdFailed, so whichever of these three callbacks arrives first
        // consumes the flag.
        if (PlayerPrefs.GetInt("fuhuo") == 1)
        {
            Debug.LogError("22222222222");
            Singleton<ShipBattle>.Get.Fuhuo2();
            Debug.LogError("333333333333");
            PlayerPrefs.SetInt("fuhuo", 0);
            Debug.LogError("444444444444");
        }
    }

    public void onShowMsg(System.Object obj)
    {
        Debug.Log("这里是代码onShowMsg" + obj);

        Debug.LogError("11111111111");
        // Same flag check again; once the flag is reset, this callback only logs.
        if (PlayerPrefs.GetInt("fuhuo") == 1)
        {
            Debug.LogError("22222222222");
            Singleton<ShipBattle>.Get.Fuhuo2();
            Debug.LogError("333333333333");
            PlayerPrefs.SetInt("fuhuo", 0);
            Debug.LogError("444444444444");
        }
    }

}
