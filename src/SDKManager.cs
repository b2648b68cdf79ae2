/*
 * Connects the game to an Android ad SDK through a Java class. ShowAdUnity stores one callback and
 * asks the SDK to show an ad of a given type and AdID; the SDK answers through ToUnity, which
 * passes true only for "VideoClose" and then drops the callback. When ads are off in AppSetting,
 * video requests succeed at once without the SDK.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class SDKManager : MonoSingleton<SDKManager>
{
    [DllImport("__Internal")]
    private static extern void InitAdSdk();

    [DllImport("__Internal")]
    private static extern void ShowAd(int AdType, int AdIndex);//广告展示（广告类型，广告ID)

    [DllImport("__Internal")]
    private static extern void ChoseAd(int AdType);

    // 广告类型
    public const string SPLASH = "Splash";
    public const string BANNER = "Banner";
    public const string INTERSTITIAL = "Interstitial";
    public const string VIDEO = "Video";

    private Action<bool> adCallback;
    private AndroidJavaClass SDKControl;

    public override void Awake()
    {
        base.Awake();
        // If the Java class cannot be created, the error is logged and rethrown, leaving
        // SDKControl null.
        try
        {
            SDKControl = new AndroidJavaClass("com.cloud.sdk.controls.SDKControl");
        }
        catch (Exception e)
        {
            SDKControl = null;
            Debug.Log(e.Message);
            throw e;
        }
    }

    private void Start()
    {
        InitSdk();
    }

    public void InitSdk()
    {
        if (SDKControl != null)
        {
            SDKControl.CallStatic<string>("isLogin");
        }
    }

    public void ShowAdUnity(string type, AdID adId, Action<bool> act = null)
    {
        // Only one callback is kept, so a new request replaces any earlier one that has not
        // answered.
        adCallback = act;
        Debug.Log("ShowAdUnity, SDKControl == null:" + (SDKControl == null));
        if (!AppSetting.Instance.isAd)
        {
            if (type == VIDEO)
            {
                // Rewarded flows still complete when ads are off; other ad types fall through to
                // the SDK call below.
                adCallback?.Invoke(true);
                return;
            }
        }
        if (SDKControl != null)
            SDKControl.CallStatic("showAd", new object[] { type, ((int)adId).ToString() });
    }

    public void CloseAd(string type)
    {
        if (SDKControl != null)
            SDKControl.CallStatic("hideAd", new object[] { type });
    }

    public void ToUnity(string str)
    {
        // Any message other than "VideoClose" counts as failure.
        adCallback?.Invoke(str == "VideoClose");//回调广告关闭结果
        adCallback = null;
    }

    public enum AdID
    {
        AdAuxiliary = 0, //公众号
        AdRelive, //退出复活
        AdHeroReward, //在线福利
        AdDoubleVisitor, //开门迎客三十秒
        AdGameBanner,   // 游戏界面底部菜单banner
        AdGamePause, //游戏暂停界面中插屏
        AdGameResult, //游戏结算界面中插屏
    }
}
