/*
 * Component on the coin bar that shows m_Coin and can offer an ad reward. Awake finds the widgets
 * and listens for UpdateCoin, and Init decides whether the ad button and its SDK events are used.
 * A finished EarnEnergy ad starts a count-up of about two seconds in Update, which then adds 20%
 * of the balance to m_Coin and hides the button once m_GetAdRewardTimes reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinBarUI : MonoBehaviour
{
    private Text lbl_Coin;
    private Image spr_Coin;
    private Button btn_AddCoinAds;
    private Text lbl_AddCoinAds;
    private GameObject btn_Pos;

    private Vector3 sprPos;
    private Vector3 btnPos;
    /// <summary>
    /// Remembers Init's choice so OnDestroy removes the ad handlers only when Init added them.
    /// </summary>
    private bool m_IsShowAds;
    private bool isCoinAni;
    /// <summary>
    /// Count-up state: coinTimer runs from 0 to 1, curCoin is the balance when the ad ended, and
    /// haveCoin is that balance times 1.2, truncated.
    /// </summary>
    private float coinTimer = 0;
    private int curCoin;
    private int haveCoin;

    /// <summary>
    /// Stamp of the latest ad click; AdRequestCallBack displays only replies carrying it, and -1
    /// means no click yet.
    /// </summary>
    private long coinAdsTimeCount = -1;

    private void Awake()
    {
        lbl_Coin = Gutil.FindChirdInParent("lbl_Coin", transform).GetComponent<Text>();
        spr_Coin = Gutil.FindChirdInParent("spr_Coin",transform).GetComponent<Image>();
        btn_AddCoinAds = Gutil.FindChirdInParent("btn_AddCoinAds", transform).GetComponent<Button>();
        btn_AddCoinAds.onClick.AddListener(OnClickAddCoinAds);
        lbl_AddCoinAds = Gutil.FindChirdInParent("lbl_AddCoin", transform).GetComponent<Text>();
        btn_Pos = Gutil.FindChirdInParent("btn_Pos", transform);

        this.sprPos = this.spr_Coin.transform.localPosition;
        this.btnPos = this.btn_Pos.transform.localPosition;
        Singleton.Instance.m_EventMgr.AddEvent(EventName.UpdateCoin, UpdataCoinCallBack);
    }

    private void OnDestroy()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.UpdateCoin, UpdataCoinCallBack);
        if (m_IsShowAds)
        {
            Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdMoiveEnd, SdkCallback);
            Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdRequestCallBack, AdRequestCallBack);
        }
       
    }

    /// <summary>
    /// Call after Awake, since it uses the widgets found there. The +20% label matches the 1.2
    /// factor applied in SdkCallback.
    /// </summary>
    public void Init(bool showAds)
    {
        m_IsShowAds = showAds;
        btn_AddCoinAds.gameObject.SetActive(showAds);
        // Fills the coin label at once rather than waiting for the next UpdateCoin event.
        UpdataCoinCallBack(0, null);
        lbl_AddCoinAds.text = "+20%";
        if (showAds)
        {
            Singleton.Instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd, SdkCallback);
            Singleton.Instance.m_EventMgr.AddEvent(EventName.AdRequestCallBack, AdRequestCallBack);
            Singleton.Instance.m_GSdk.AdAvailable("EarnEnergy", 0L);
            if (Singleton.Instance.m_GameDataMgr.m_GetAdRewardTimes >= 1)
            {
                btn_AddCoinAds.gameObject.SetActive(false);
                btn_AddCoinAds.GetComponent<Animation>().Stop();
            }
            else
            {
                btn_AddCoinAds.gameObject.SetActive(true);
            }
        }

    }

    private void UpdataCoinCallBack(int id, object param)
    {
        lbl_Coin.text = Gutil.Addk(Singleton.Instance.m_GameDataMgr.m_Coin);
    }

    private void OnClickAddCoinAds()
    {
        Debug.Log("Ads");
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        coinAdsTimeCount = TimeUtil.GetNowTimeFrom1970();
        if (Singleton.Instance.m_GSdk.AdAvailable("EarnEnergy", coinAdsTimeCount))
        {
            Singleton.Instance.m_GSdk.DisplayAd("EarnEnergy", coinAdsTimeCount);
        }
       
    }

    private void SdkCallback(int id, object param)
    {
        var json = (string)param;
        AdsitData data = JsonUtility.FromJson<AdsitData>(json);
        if (data != null && data.adSite == "EarnEnergy")
        {
            // m_Coin is not changed here. Update counts the label up and adds the reward at the
            // end, keeping any coin change made in the meantime.
            curCoin = Singleton.Instance.m_GameDataMgr.m_Coin;
            // Example: 1000 coins gives haveCoin 1200, while 7 coins gives 8.4, truncated to 8.
            haveCoin = (int)(1.2f * Singleton.Instance.m_GameDataMgr.m_Coin);
            isCoinAni = true;
            coinTimer = 0;
            Singleton.Instance.m_GameDataMgr.m_GetAdRewardTimes += 1;
            if (Singleton.Instance.m_GameDataMgr.m_GetAdRewardTimes >= 1)
            {
                btn_AddCoinAds.gameObject.SetActive(false);
                btn_AddCoinAds.GetComponent<Animation>().Stop();
            }
            else
            {
                btn_AddCoinAds.gameObject.SetActive(true);
            }
            lbl_Coin.GetComponent<Animation>().Play("GetCoinAni");

        }
    }

    private void AdRequestCallBack(int id, object param)
    {
        var json = (string)param;
        AdsitData data = JsonUtility.FromJson<AdsitData>(json);
        if (data != null && data.adSite == "EarnEnergy" && data.adReqTime == coinAdsTimeCount)
        {
            Singleton.Instance.m_GSdk.DisplayAd("EarnEnergy", coinAdsTimeCount);
        }
    }

    /// <summary>
    /// coinTimer gains deltaTime/2 each frame, so the count-up takes about two seconds; Mathf.Lerp
    /// clamps t at 1, so the frame that passes 1 shows haveCoin exactly, and the next frame adds
    /// the difference and stops.
    /// </summary>
    private void Update()
    {
        if (isCoinAni)
        {
            if (coinTimer < 1)
            {
                coinTimer += Time.deltaTime / 2;
                lbl_Coin.text = Gutil.Addk((int)(Mathf.Lerp(curCoin, haveCoin, coinTimer)));
            }
            else
            {
                Singleton.Instance.m_GameDataMgr.m_Coin += haveCoin - curCoin;
                isCoinAni = false;
            }
        }
    }
}
