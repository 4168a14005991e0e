/*
 * A persistent root object that owns the game's managers and coordinates ads. Static Instance is
 * set in Awake, and each manager is created lazily on first access: plain classes for events,
 * prefs, UI and data, and components on new GameObjects for GameMgr, MusicMgr and GSdk. Awake
 * initializes the SDK and tables, shows the login view and subscribes to AdRequestCallBack.
 * IAPManager calls InitAds once the subscription state is known. Launch and banner requests store
 * a timestamp, and a callback is acted on only when it echoes the latest timestamp for its site.
 */
using UnityEngine;

public class Singleton : MonoBehaviour
{
    /// <summary>
    /// Other classes reach the managers through this property; it is null until Awake runs.
    /// </summary>
    public static Singleton Instance { get => instance; set => instance = value; }

    private static Singleton instance = null;
    private EventMgr eventMgr;
    private PlayerPrefsMgr playerPrefsMgr;
    private UIManager uiMgr;
    private GameMgr gameMgr;
    private GameDataMgr gameDateMgr;
    private MusicMgr musicMgr;
    private GSdk sdk;
    private bool IsBegin = true;
    /// <summary>
    /// The timestamps of the latest launch and banner requests; -1 means nothing has been requested
    /// yet.
    /// </summary>
    private long launchTimeCount = -1;
    private long banerTimeCount = -1;
    public EventMgr m_EventMgr
    {
        get
        {
            if (eventMgr == null)
            {
                eventMgr = new EventMgr();
            }
            return eventMgr;
        }
    }
    
    public PlayerPrefsMgr m_PlayerPrefsMgr
    {
        get
        {
            if (playerPrefsMgr == null)
            {
                playerPrefsMgr = new PlayerPrefsMgr();
            }
            return playerPrefsMgr;
        }
    }
    /// <summary>
    /// UIManager.Init runs once, when the manager is first created.
    /// </summary>
    public UIManager m_UIMgr
    {
        get
        {
            if (uiMgr == null)
            {
                uiMgr = new UIManager();
                uiMgr.Init();
            }
            return uiMgr;
        }
    }
    public GameMgr m_GameMgr
    {
        get
        {
            if (gameMgr == null)
            {
                // The setter lets another object replace the GameMgr that this getter creates.
                GameObject go = new GameObject("GameMgr");
                gameMgr = go.AddComponent<GameMgr>();
                gameMgr.Init();
            }
            return gameMgr;
        }

        set
        {
            gameMgr = value;
        }
    }
    public GameDataMgr m_GameDataMgr
    {
        get
        {
            if (gameDateMgr == null)
            {
                gameDateMgr = new GameDataMgr();
            }
            return gameDateMgr;
        }
    }
    public MusicMgr m_MusicMgr
    {
        get
        {
            if (musicMgr == null)
            {
                GameObject go = new GameObject("MusicMgr");
                // MusicMgr is parented under this object, so it survives scene loads along with
                // it.
                go.transform.parent = this.transform;
                musicMgr = go.AddComponent<MusicMgr>();
            }
            return musicMgr;
        }
    }

    public GSdk m_GSdk
    {
        get
        {
            if (sdk == null)
            {
                GameObject go = new GameObject("GSdk");
                sdk = go.AddComponent<GSdk>();
            }
            return sdk;
        }
    }

    private void Awake()
    {
        // Instance is assigned first, because the managers created below, and their Awake methods,
        // read Singleton.Instance.
        Instance = this;
        DontDestroyOnLoad(this.gameObject);
        m_GSdk.Init();
        TableMgr.Instance.Init();
        
		if (IsBegin) {
            m_UIMgr.Show(ViewName.login, new LoginView());
			if (gameMgr == null) {
				GameObject go = new GameObject ("GameMgr");
				gameMgr = go.AddComponent<GameMgr> ();
				gameMgr.Init ();
			}
		}
        // Routes GSdk availability callbacks to AdRequestCallBack.
        m_EventMgr.AddEvent(EventName.AdRequestCallBack, AdRequestCallBack);
		IsBegin = false;
    }

    public void InitAds()
    {
        Debug.Log("InitNoAds State- " + m_GameDataMgr.m_IsNoAds);
        // The launch ad is requested only with the GDPR flag set and without the no-ads
        // subscription.
        if (  instance.m_GameDataMgr.m_IsGdpr && !m_GameDataMgr.m_IsNoAds)
        {
			launchTimeCount = TimeUtil.GetNowTimeFrom1970();
			instance.m_GSdk.AdAvailable ("Launch", launchTimeCount);

        }
        if (!m_GameDataMgr.m_IsNoAds) {
			// Banner requests start after 1 s and repeat every GameDefine.BlannerRepeatTime;
			// InitBaner checks the flags again on each tick.
			InvokeRepeating ("InitBaner", 1.0f, GameDefine.BlannerRepeatTime);
		}
        if (!m_GameDataMgr.m_IsNoAds && !m_GameDataMgr.m_IsNoAdsGuide)
        {
            m_GameDataMgr.m_IsNoAdsGuide = true;
            m_UIMgr.Show(ViewName.NoAdsPage1, new NoAdsGuide1View());
        }
        // Coins are granted once: GetNoAdsReward records it, so IsGetNoAdsReward stops a second
        // grant.
        if (m_GameDataMgr.m_IsNoAds && !m_GameDataMgr.IsGetNoAdsReward())
        {
            m_GameDataMgr.m_Coin = m_GameDataMgr.m_Coin + GameDefine.NoAdsCoinAdd;
            m_GameDataMgr.GetNoAdsReward();
        }
    }
    public void InitLaunch()
    {
        launchTimeCount = TimeUtil.GetNowTimeFrom1970();
        instance.m_GSdk.AdAvailable("Launch", launchTimeCount);
    }
    /// <summary>
    /// Stale callbacks are ignored. For example, if banners are requested at t1 and then t2, a
    /// callback carrying t1 no longer equals banerTimeCount and is skipped. A matching callback is
    /// also confirmed with a fresh AdAvailable call before anything is displayed.
    /// </summary>
    void AdRequestCallBack(int id, object param) {
        string json = (string)param;
        AdsitData ad = JsonUtility.FromJson<AdsitData>(json);
        if (ad.adSite == Adsit.Launch && ad.adReqTime == launchTimeCount
            && instance.m_GSdk.AdAvailable(Adsit.Launch, launchTimeCount))
        {
            instance.m_GSdk.DisplayAd(Adsit.Launch, launchTimeCount);
        }
        if (ad.adSite == Adsit.Baner && ad.adReqTime == banerTimeCount
            && instance.m_GSdk.AdAvailable(Adsit.Baner, banerTimeCount))
        {
            instance.m_GSdk.DisplayAd(Adsit.Baner, banerTimeCount);
        }
    }
    private void InitBaner() {

        if ( !instance.m_GameDataMgr.m_IsGdpr)
        {
            return;
        }
        if (instance.m_GameDataMgr.m_IsNoAds)
        {
            return;
        }
        Debug.Log("IninBanner");
        // The new timestamp supersedes the previous one, so only this request's callback can
        // trigger a display.
        banerTimeCount = TimeUtil.GetNowTimeFrom1970();
        instance.m_GSdk.AdAvailable(Adsit.Baner, banerTimeCount);
    }

    void Update() {
        // Escape, which the Android back button also produces, opens the exit dialog only on the
        // login view.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (m_UIMgr.GetCurViewName() == ViewName.login)
            {
                instance.m_UIMgr.Show(ViewName.Exit, new ExitView());
            }
        }
    }
}
