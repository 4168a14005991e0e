/*
 * Bridges the game to an Android ad SDK through Unity's AndroidJavaClass/AndroidJavaObject
 * interop. Init fetches the SDK singleton and hands it the current Unity activity; the public
 * methods then forward ad requests, availability checks and display calls to it by method name.
 * The private on* handlers turn SDK notifications into EventMgr events, passing the string payload
 * on unchanged, so listeners such as Singleton and SdkView react without touching Java. Init must
 * run before any other call, because every forwarding method uses jo.
 */
using System;
using UnityEngine;


/// <summary>
/// Singleton creates this component lazily on its own GameObject named "GSdk".
/// </summary>
public class GSdk : MonoBehaviour
{    private AndroidJavaClass jc;
    /// <summary>
    /// The Java SDK instance that every forwarding call goes through; it is set only by Init.
    /// </summary>
    private AndroidJavaObject jo;    

    public void Init()
    {
        try
        {
            Debug.Log("Init");
            jc = new AndroidJavaClass("com.cocoa.ad.game.GGame");
            if (jc == null)
            {
                Debug.Log("jc == null");
            }
            else {
                Debug.Log(jc);
            }
            // The SDK is reached through a static getInstance accessor rather than by constructing
            // it.
            jo = jc.CallStatic<AndroidJavaObject>("getInstance");
            if (jo == null)
            {
                Debug.Log("jo == null");
            }
            else
            {
                
                Debug.Log(jo);
            }
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = player.GetStatic<AndroidJavaObject>("currentActivity");
            // The SDK receives the Android activity as its context before any ad call is made.
            jo.Call("setContext", currentActivity);
        }
        catch (System.Exception e)
        {
            // Any interop exception is logged and swallowed, so Init never throws to its caller.
            Debug.LogError("SdkError --" + e);
        }
        
    }
    /*
     * 请求广告
     * 参数: adSite    广告位置名称
     * timeCount 时间
     */
    public void AdRequest(string adSite,long timeCount=0L)
    {
        Debug.Log("<color=#4FF626>AdRequest</color>--"+ adSite);
        // timeCount is the timestamp Singleton later uses to match the SDK's callback to this
        // request; it defaults to 0.
        jo.Call("adRequest", adSite, timeCount);
        
    }
    /*
     * 判断当前广告是否有效
     * 参数: adSite    广告位置名称
     * timeCount 时间
     */
    public bool AdAvailable(string adSite, long timeCount = 0L)
    {
        Debug.Log("<color=#4FF626>AdAvailable</color>--"+ adSite);
        // This is a synchronous call across the bridge, and Singleton uses its result as a final
        // check before displaying.
        bool isAvailable = jo.Call<bool>("adAvailable", adSite, timeCount);
        return isAvailable;
    }
    /*
     * 广告显示
     * 参数: adSite    广告位置名称
     * timeCount 时间
     */
    public void DisplayAd(string adSite, long timeCount = 0L)
    {
        Debug.Log("<color=#4FF626>DisplayAd</color>--" + adSite);
        jo.Call("displayAd", adSite, timeCount);
    }

    public void EndSplashScreen()
    {
        Debug.Log("<color=#4FF626>EndSplashScreen</color>--");
        jo.Call("endSplashScreen");
    }
    public void ChangeSiteVisibility(string adSite,int visibility)
    {
        Debug.Log("<color=#4FF626>ChangeSiteVisibility</color>--");
        // visibility is passed to Java as an int, with no mapping applied here.
        jo.Call("changeSiteVisibility", adSite, visibility);
    }

    private void onAdAvailable(string param)
    {
        Debug.Log("onAdAvailable---" + param);
        // Singleton parses this payload as AdsitData JSON.
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdRequestCallBack, param);
    }
    private void onAdClicked(string param)
    {
        Debug.Log("onAdClicked---" + param);
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdClick, param);
    }
    private void onAdClosed(string param)
    {
        Debug.Log("onAdClosed---" + param);
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdClose, param);
    }
    private void onAdImpressed(string param)
    {
        Debug.Log("onAdImpressed---" + param);
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdImpressed, param);
    }
    private void onAdPlayCompleted(string param)
    {
        Debug.Log("onAdPlayCompleted---" + param);
        // Completion is raised as AdMoiveEnd, which SdkView listens for in order to show the
        // payload.
        Singleton.Instance.m_EventMgr.DisEvent(EventName.AdMoiveEnd, param);
    }
    private void onExitGame()
    {
        // Quits the application directly, without going through any game view.
        Application.Quit();
    }
}
