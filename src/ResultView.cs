/*
 * Wraps the result screen as a view. Init counts the finished game, instantiates the ResultUI
 * prefab on the UI canvas, shows the banner and writes the score and distance. While the view is
 * registered it listens for the three ad events and passes each string payload to ResultUI. Exit
 * destroys the prefab instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResultView : ViewBase
{
    private ResultUI m_ResultUI;
    private Text lbl_Score;
    private GameObject m_NewScore;


    private Text lbl_Distance;
    private GameObject m_NewDistance;
    public override void Init()
    {
        base.Init();
        // The count is raised before AddComponent, so ResultUI.Awake already sees this game in its
        // NoAds check.
        Singleton.Instance.m_GameDataMgr.m_GameTimes++;
        m_ResultUI = Gutil.InstanceGameObject("UI/ResultUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<ResultUI>();
        m_ResultUI.Init(this);
        // These labels are looked up in the ResultUI instance's hierarchy, so they can be found
        // only after it is created.
        lbl_Score = Gutil.FindChirdInParent("lbl_Score", m_ResultUI.transform).GetComponent<Text>();
        m_NewScore = Gutil.FindChirdInParent("NewScore", m_ResultUI.transform);

        lbl_Distance = Gutil.FindChirdInParent("lbl_Distance", m_ResultUI.transform).GetComponent<Text>();
        m_NewDistance = Gutil.FindChirdInParent("NewDistance", m_ResultUI.transform);
        //显示banner
        Singleton.Instance.m_GSdk.ChangeSiteVisibility("Banner", 1);

        InitData();
    }

    public override void OnRegister()
    {
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdClose, AdCloseCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdRequestCallBack, AdRequestCallBack);
    }

    public override void OnUnRegister()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdClose, AdCloseCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdRequestCallBack, AdRequestCallBack);
    }

    private void InitData()
    {
        lbl_Score.text = Gutil.Addk((int)Singleton.Instance.m_GameMgr.m_Score);
        // "f0" rounds to a whole number, so 123.6 shows as 124.
        lbl_Distance.text = Singleton.Instance.m_GameMgr.m_Distance.ToString("f0");
    }

    private void AdMoiveEndCallBack(int id, object param)
    {
        // Each payload is cast to string, so these events must carry a string or the cast throws.
        string ad = (string)param;
        m_ResultUI.OnAdMoiveEnd(ad);
    }


    private void AdCloseCallBack(int id, object param)
    {
        string ad = (string)param;
        m_ResultUI.OnAdCloseEnd(ad);
    }
    private void AdRequestCallBack(int id, object param)
    {
        string ad = (string)param;
        m_ResultUI.OnAdRequestCallback(ad);
    }
    

    public override void Exit()
    {
        UnityEngine.Object.Destroy(m_ResultUI.gameObject);
    }
}
