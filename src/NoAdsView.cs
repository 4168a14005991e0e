/*
 * Offer screen for the no-ads subscription. The Free button calls IAPManager.myBuy on the
 * Singleton's GameObject, and completion arrives separately through the BuySubscriptionSucess
 * event that OnRegister subscribes to and OnUnRegister removes. On success it sets the no-ads
 * flag, unlocks weapon 4 and role skin 1011, adds GameDefine.NoAdsCoinAdd coins, calls
 * GetNoAdsReward, and closes through the same path as the Close button. Closing refreshes the
 * login view and, when the view was built with isSkin true, the skin view too.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoAdsView : ViewBase
{
    public NoAdsView()
    {
    }

    /// <summary>
    /// Pass true when opening from the skin screen, so that closing also calls the skin view's
    /// BackToMe.
    /// </summary>
    public NoAdsView(bool isSkin)
    {
        m_IsSkin = isSkin;
    }

    public override void Init()
    {
        m_NoAdsUI = Gutil.InstanceGameObject("UI/NoAdsUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_Free = Gutil.FindChirdInParent("btn_Free", m_NoAdsUI.transform).GetComponent<Button>();
        btn_Free.onClick.AddListener(OnClickFree);
        btn_Close = Gutil.FindChirdInParent("btn_Close", m_NoAdsUI.transform).GetComponent<Button>();
        btn_Close.onClick.AddListener(OnClickClose);

        lbl_CoinReward = Gutil.FindChirdInParent("lbl_CoinReward", m_NoAdsUI.transform).GetComponent<Text>();
        // The text shows the same reward that is added on purchase below.
        lbl_CoinReward.text = "+" + GameDefine.NoAdsCoinAdd + " EVERYDAY";

    }

    public override void OnRegister()
    {
        Singleton.Instance.m_EventMgr.AddEvent(EventName.BuySubscriptionSucess, BuySubscriptionSucessCallback);
    }
    public override void OnUnRegister()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.BuySubscriptionSucess, BuySubscriptionSucessCallback);
    }

    /// <summary>
    /// The event's id and param arguments are ignored; any BuySubscriptionSucess raised while this
    /// view is registered grants the rewards.
    /// </summary>
    private void BuySubscriptionSucessCallback(int id, object param)
    {
        PaySubscriptionSucess();
    }


    public override void Exit()
    {
        GameObject.Destroy(m_NoAdsUI);
    }

    private void OnClickFree()
    {
        Singleton.Instance.GetComponent<IAPManager>().myBuy();
        
    }

    private void OnClickClose()
    {
        // The view is closed first, then any views still open are refreshed, so LoginView.BackToMe
        // sees m_IsNoAds already set after a purchase and hides its button.
        Singleton.Instance.m_UIMgr.CloseView(ViewName.NoAds);
        ViewBase loginView = Singleton.Instance.m_UIMgr.GetView(ViewName.login);
        if (loginView != null)
        {
            loginView.BackToMe();
        }
        if (m_IsSkin)
        {
            ViewBase skinView = Singleton.Instance.m_UIMgr.GetView(ViewName.Skin);
            if (skinView != null)
            {
                skinView.BackToMe();
            }
        }
    }
    /// <summary>
    /// The coin grant uses the same GameDefine.NoAdsCoinAdd value that Init writes into the label.
    /// Closing at the end reuses OnClickClose, so the login and skin refreshes also run after a
    /// purchase.
    /// </summary>
    private void PaySubscriptionSucess()
    {
        Singleton.Instance.m_GameDataMgr.m_IsNoAds = true;
        Singleton.Instance.m_GameDataMgr.SetWeaponUnLock(4);
        Singleton.Instance.m_GameDataMgr.SetRoleSkinUnLock(1011);
        Singleton.Instance.m_GameDataMgr.m_Coin += GameDefine.NoAdsCoinAdd;
        Singleton.Instance.m_GameDataMgr.GetNoAdsReward();
        OnClickClose();
    }
    private void PaySubscriptionEnd()
    {
        Singleton.Instance.m_GameDataMgr.m_IsNoAds = false;
    }
    private GameObject m_NoAdsUI;
    private Button btn_Free;
    private Button btn_Close;
    private Text lbl_CoinReward;
    private bool m_IsSkin;
}
