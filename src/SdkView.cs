/*
 * A test panel for the ad SDK. Init instantiates the SdkTest prefab under the UI canvas, binds its
 * buttons and subscribes to AdMoiveEnd, so the label shows each ad-completion payload. Show asks
 * GSdk to display an ad. Close asks UIManager to close the view and unsubscribes the listener, and
 * Exit destroys the instantiated panel.
 */
using UnityEngine.UI;
using UnityEngine;

public class SdkView : ViewBase
{
    private GameObject m_SdkView;
    private Button btn_GetAd;
    private Button btn_ShowAd;
    private Button btn_GetAdsbyJo;
    private Button btn_Close;
    private Button btn_IsHaveAds;
    private Text lbl_Param;

    public override void Init()
    {
        // Every button and the label below are looked up by child name inside this instance.
        m_SdkView = Gutil.InstanceGameObject("UI/SdkTest", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_GetAd = Gutil.FindChirdInParent("btn_GetAds", m_SdkView.transform).GetComponent<Button>();
        btn_GetAd.onClick.AddListener(OnClickGetAd);
        btn_GetAdsbyJo = Gutil.FindChirdInParent("btn_GetAdsbyJo", m_SdkView.transform).GetComponent<Button>();
        btn_GetAdsbyJo.onClick.AddListener(OnClickGetAdByJo);
        btn_ShowAd = Gutil.FindChirdInParent("btn_ShowAd", m_SdkView.transform).GetComponent<Button>();
        btn_ShowAd.onClick.AddListener(OnClickShowAd);
        btn_IsHaveAds = Gutil.FindChirdInParent("btn_IsHaveAds", m_SdkView.transform).GetComponent<Button>();
        btn_IsHaveAds.onClick.AddListener(OnClickIsHaveAds);
        btn_Close = Gutil.FindChirdInParent("btn_Close", m_SdkView.transform).GetComponent<Button>();
        btn_Close.onClick.AddListener(OnClickClose);
        lbl_Param = Gutil.FindChirdInParent("lbl_Ads", m_SdkView.transform).GetComponent<Text>();
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd,SdkCallBack);
    }
    private void OnClickGetAd()
    {
    }
    private void OnClickGetAdByJo()
    {
    }
    private void OnClickShowAd()
    {
        // Passes an empty site name with the default timeCount of 0.
        Singleton.Instance.m_GSdk.DisplayAd(string.Empty);
    }
    private void OnClickClose()
    {
        Singleton.Instance.m_UIMgr.CloseView(ViewName.SdkTest);
        // The listener is removed here so that a later Init does not register SdkCallBack twice.
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdMoiveEnd, SdkCallBack);
    }
    private void OnClickIsHaveAds()
    {
    }
    public override void Exit()
    {
        GameObject.Destroy(m_SdkView);
    }
    public void SdkCallBack(int id, object param)
    {
        // The payload is cast to string, so a non-string payload would throw here.
        lbl_Param.text = (string)param;
    }
}
