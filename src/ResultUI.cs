/*
 * Drives the end-of-run screen: a revive countdown first, then the reward panel with an ad offer
 * that multiplies the score and a button back to the menu. Each ad request is tagged with a
 * timestamp. The SDK reports back through OnAdRequestCallback, OnAdMoiveEnd and OnAdCloseEnd,
 * which ResultView forwards from game events. Update runs the countdown until IsShowResult is set,
 * then animates the ad button and drains two bars that end the offer after waitDoubleTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultUI : MonoBehaviour
{
    private ResultView m_View;

    private Image spr_Circle;
    private GameObject m_Relife;
    private Button btn_Relife;
    private Button btn_Double;
    private Image spr_Double;
    private Button btn_Main;
    private Image spr_Di_Up;
    private Image spr_Di_Down;

    private GameObject m_Reward;
    private Text lbl_Reward;
    private Image spr_RewardCoin;

    private Vector3 sprPos;
    private GameObject m_Ad;
    private GameObject m_RewardValue;
    /// <summary>
    /// 看视频等待的时间
    /// </summary>
    private float WaitTime = 5;

    /// <summary>
    /// This field is shared by two phases: it counts the revive window down from 5, and once the
    /// reward panel shows it accumulates time for the roughly 30 fps button animation.
    /// </summary>
    private float timer = 5;

    /// <summary>
    /// 玩家再来一张视频等待时间
    /// </summary>
    private float waitDoubleTime = 5f;

    private bool IsShowResult;

    public int LoopCount = 40;

    private float diUpTimer = 0;

    private float diDownTimer = 0;

    private bool IsBack;

    /// <summary>
    /// This is the current frame of the ad button animation; it rises from 0 to 59, then swings
    /// between 40 and 59.
    /// </summary>
    private int frameCount;

    /// <summary>
    /// 是否正在复活
    /// </summary>
    bool isRelifeing;

    /// <summary>
    /// 是否正在双倍
    /// </summary>
    bool isDoubleAd;


    /// <summary>
    /// 看视频的时间戳
    /// </summary>
    long relifeTimeCount = -1;

    /// <summary>
    /// Timestamps start at -1 and are replaced on each request; a request callback leads to
    /// DisplayAd only when its adReqTime equals the value stored for that site.
    /// </summary>
    long doubleTimeCount = -1;

    long playingTimeCount = -1;

    /// <summary>
    /// Awake runs inside AddComponent in ResultView.Init, so m_View is still null here and
    /// m_GameTimes already counts this run.
    /// </summary>
    private void Awake()
    {
        spr_Circle = Gutil.FindChirdInParent("spr_Circle", transform).GetComponent<Image>();
        m_Relife = Gutil.FindChirdInParent("Relife", transform);
        btn_Relife = Gutil.FindChirdInParent("btn_Relife", transform).GetComponent<Button>();
        btn_Relife.onClick.AddListener(OnClickRelife);

        m_Reward = Gutil.FindChirdInParent("Reward", transform);
        lbl_Reward = Gutil.FindChirdInParent("lbl_Reward", transform).GetComponent<Text>();
        spr_RewardCoin = Gutil.FindChirdInParent("spr_RewardCoin", transform).GetComponent<Image>();
        // The coin's starting position is kept so that InitData offsets from it each time instead
        // of stacking shifts.
        sprPos = spr_RewardCoin.transform.localPosition;
        m_Ad = Gutil.FindChirdInParent("Ad", transform);
        m_RewardValue = Gutil.FindChirdInParent("RewardValue", transform);

        btn_Double = Gutil.FindChirdInParent("btn_Double", transform).GetComponent<Button>();
        btn_Double.onClick.AddListener(OnClickDouble);
        spr_Double = Gutil.FindChirdInParent("spr_Double", transform).GetComponent<Image>();
        btn_Main = Gutil.FindChirdInParent("btn_Main", transform).GetComponent<Button>();
        btn_Main.onClick.AddListener(OnClickMain);
        spr_Di_Up = Gutil.FindChirdInParent("spr_Di_Up", transform).GetComponent<Image>();
        spr_Di_Down = Gutil.FindChirdInParent("spr_Di_Down", transform).GetComponent<Image>();

        InitData();

        Singleton.Instance.m_GSdk.AdAvailable("DoubleEnergy",0);

        // Without a revive ad, the countdown is skipped and the reward panel shows at once.
        if (!Singleton.Instance.m_GSdk.AdAvailable("Revive",0))
        {
            IsShowResult = true;
            m_Relife.SetActive(false);
            m_Reward.SetActive(true);
        }

        // The NoAds offer appears every NoAdsShowRepeaTime games, never at a count of 0, and not
        // once m_IsNoAds is set.
        if (Singleton.Instance.m_GameDataMgr.m_GameTimes != 0 && Singleton.Instance.m_GameDataMgr.m_GameTimes % GameDefine.NoAdsShowRepeaTime == 0 && !Singleton.Instance.m_GameDataMgr.m_IsNoAds )
        {
            Singleton.Instance.m_UIMgr.Show(ViewName.NoAds, new NoAdsView());
        }
    }

    public void Init(ResultView resultView)
    {
        m_View = resultView;
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        lbl_Reward.text = Gutil.Addk((int)Singleton.Instance.m_GameMgr.m_Score);
        // The coin moves left 16 units for each character of the reward text, so a 5-character
        // label puts it 80 units left of its original spot.
        spr_RewardCoin.transform.localPosition = sprPos - new Vector3(lbl_Reward.text.Length * 16, 0, 0);
    }

    private void Update()
    {
        if (!IsShowResult)
        {
            // While a revive ad is in progress the countdown is frozen; OnAdCloseEnd clears the
            // flag.
            if (isRelifeing)
            {
                return;
            }

            timer -= Time.smoothDeltaTime;
            if (timer > 0)
            {
                // The ring shows the remaining fraction: 2.5 s left of 5 gives a fill of 0.5.
                spr_Circle.fillAmount = timer / WaitTime;
            }
            else
            {
                IsShowResult = true;
                m_Relife.SetActive(false);
                m_Reward.SetActive(true);
                timer = 0;
            }
        }


        if (IsShowResult)
        {
            timer += Time.deltaTime;
            // The sprite advances about 30 times a second. If the panel was opened from Awake or
            // OnClickMain, timer still holds its countdown value, so the first step happens on the
            // next frame.
            if (timer >= 0.033333333f)
            {
                timer = 0f;
                if (!IsBack)
                {
                    frameCount++;
                }
                else
                {
                    frameCount--;
                }

                // Reversing at 59 and at 40 makes the animation ping-pong over frames 40 to 59
                // after a first pass up from 1.
                if (frameCount <= 40 && IsBack)
                {
                    IsBack = false;
                }

                if (frameCount >= 59 && !IsBack)
                {
                    IsBack = true;
                }
                // Frame numbers are padded to three digits, so frame 7 loads "ad_bg0007".
                spr_Double.sprite = Gutil.GetUISpriteByPath("Sprite/Ad_Bg/ad_bg0" + frameCount.ToString().PadLeft(3, '0'));
            }

            if (diUpTimer < 1)
            {
                // Each bar drains over half of waitDoubleTime (2.5 s), the upper one first, so the
                // offer lasts 5 s in total.
                diUpTimer += Time.deltaTime / (waitDoubleTime / 2f);
                spr_Di_Up.fillAmount = 1 - diUpTimer;

            }
            else if (diDownTimer < 1)
            {
                spr_Di_Up.fillAmount = 0;

                diDownTimer += Time.deltaTime / (waitDoubleTime / 2f);
                spr_Di_Down.fillAmount = 1 - diDownTimer;
            }
            else if(!isDoubleAd)
            {
                // When both bars are empty, the offer closes the same way as after a finished
                // DoubleEnergy ad.
                isDoubleAd = true;
                m_Ad.SetActive(false);
                m_RewardValue.transform.localPosition = new Vector3(116, -100, 0);
            }
        }
    }


    private void OnClickRelife()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();

        // The flag is set before the ad call, so the countdown stops while the ad loads or plays.
        isRelifeing = true;

        relifeTimeCount = TimeUtil.GetNowTimeFrom1970();

        if(Singleton.Instance.m_GSdk.AdAvailable("Revive", relifeTimeCount))
        {
            Singleton.Instance.m_GSdk.DisplayAd("Revive", relifeTimeCount);
        }
        else
        {
        }
       
    }

    private void OnClickDouble()
    {
        if (isDoubleAd)
        {
            return;
        }

        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();

        doubleTimeCount = TimeUtil.GetNowTimeFrom1970();

        if(Singleton.Instance.m_GSdk.AdAvailable("DoubleEnergy", doubleTimeCount))
        {
            Singleton.Instance.m_GSdk.DisplayAd("DoubleEnergy", doubleTimeCount);
        }
    
    }

    public void OnAdMoiveEnd(string param)
    {
        AdsitData data = JsonUtility.FromJson<AdsitData>(param);
        if (data != null)
        {
            if (data.adSite == "Revive" )
            {
                

                // For Revive, the result screen closes and the game manager's state becomes
                // Revive.
                Singleton.Instance.m_UIMgr.CloseView(ViewName.Result);

                Singleton.Instance.m_GameMgr.m_GameState = GameState.Revive;
            }
            else if(data.adSite == "DoubleEnergy" )
            {


                // The score is truncated to int and then multiplied by four, e.g. 250.7 becomes
                // 1000; after that the reward label and coin position are refreshed.
                Singleton.Instance.m_GameMgr.m_Score = (int)Singleton.Instance.m_GameMgr.m_Score * 4;
                isDoubleAd = true;
                m_Ad.SetActive(false);
                m_RewardValue.transform.localPosition = new Vector3(116, -100, 0);
                InitData();
            }

        }

    }

    public void OnAdCloseEnd(string param)
    {
        AdsitData data = JsonUtility.FromJson<AdsitData>(param);
        if (data != null)
        {
            // A close callback for any ad site unfreezes the countdown.
            isRelifeing = false;
        }
    }

    public void OnAdRequestCallback(string param)
    {
        AdsitData data = JsonUtility.FromJson<AdsitData>(param);
        if (data != null)
        {
            if (data.adSite == "Revive" && data.adReqTime == relifeTimeCount)
            {
                Singleton.Instance.m_GSdk.DisplayAd(data.adSite, relifeTimeCount);
            }

            if (data.adSite == "DoubleEnergy" && data.adReqTime == doubleTimeCount)
            {
                Singleton.Instance.m_GSdk.DisplayAd(data.adSite, doubleTimeCount);
            }

            if (data.adSite == "Playing" && data.adReqTime == playingTimeCount)
            {
                Singleton.Instance.m_GSdk.DisplayAd(data.adSite, playingTimeCount);
            }

        }

    }

  

    /// <summary>
    /// A press during the countdown only skips to the reward panel; a press after that leaves to
    /// the menu.
    /// </summary>
    private void OnClickMain()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();

        if (!IsShowResult)
        {
            IsShowResult = true;
            m_Relife.SetActive(false);
            m_Reward.SetActive(true);
        }
        else
        {
            // Every GamingAdTimes games, except at a count of 0 and unless m_IsNoAds is set, an ad
            // is requested under the Playing site.
            if (Singleton.Instance.m_GameDataMgr.m_GameTimes % GameDefine.GamingAdTimes == 0  && Singleton.Instance.m_GameDataMgr.m_GameTimes != 0 && !Singleton.Instance.m_GameDataMgr.m_IsNoAds)
            {
               

                playingTimeCount = TimeUtil.GetNowTimeFrom1970();

                if(Singleton.Instance.m_GSdk.AdAvailable("Playing", playingTimeCount))
                {
                    Singleton.Instance.m_GSdk.DisplayAd("Playing", playingTimeCount);
                }
            }


            // The score, truncated to int, is added to coins before both game views close and the
            // login view opens.
            Singleton.Instance.m_GameDataMgr.m_Coin += (int)Singleton.Instance.m_GameMgr.m_Score;
            Singleton.Instance.m_UIMgr.CloseView(ViewName.GamePlay);
            Singleton.Instance.m_UIMgr.CloseView(ViewName.Result);
            Singleton.Instance.m_GameMgr.m_GameState = GameState.Begin;
            Singleton.Instance.m_UIMgr.Show(ViewName.login, new LoginView());
        }
    }
}
