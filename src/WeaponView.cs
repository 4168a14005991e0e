/*
 * Builds the weapon selection screen: it instantiates the WeaponUI prefab, wires the buttons and
 * the scroll drag events, and creates one WeaponSelectItem per weapon table row. Whenever the
 * selection changes, InitCurWeapon refreshes the name, description and the using, unlock and
 * select buttons from the saved game data. A weapon unlocks either by spending coins at once or by
 * counting watched ads that arrive as SDK events through OnRegister's handlers. Ad display
 * requests are matched to the latest click by a timestamp. A drag cancels the grid's glide, and
 * ending the drag glides back to the selected item.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;


public class WeaponView : ViewBase
{
    public WeaponUI m_WeaponUI;



    private Button btn_Back;
    private Button btn_UnLock;
    private Text lbl_WeaponUnLockCost;
    private Button btn_UnLockByAds;
    private Text lbl_WeaponUnLockAds;

    private Button btn_SelectWeapon;
    private Button btn_Using;

    public Text lbl_WeaponName;
    private Text lbl_WeaponDes;
    private ScrollRect m_ScrollRect;
    private GridLayoutGroup m_Grid;

    private WeaponSelectItem selectItem;

    List<WeaponItem.Param> listWeaponItemParam = new List<WeaponItem.Param>();
    List<WeaponSelectItem> listItem = new List<WeaponSelectItem>();

    /// <summary>
    /// Stays -1 until the first ad click. It then holds that click's timestamp, which
    /// AdRequestCallBack compares with adReqTime.
    /// </summary>
    private long UnLockWeaponTimeCount = -1;

    public override void Init()
    {
        //Create UI
        m_WeaponUI = Gutil.InstanceGameObject("UI/WeaponUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<WeaponUI>();
        // WeaponUI looks up its own scroll view and grid here, and its Update depends on them.
        m_WeaponUI.Init(this);

        btn_Back = Gutil.FindChirdInParent("btn_Back", m_WeaponUI.transform).GetComponent<Button>();
        btn_Back.onClick.AddListener(OnClickBack);
        btn_UnLock = Gutil.FindChirdInParent("btn_UnLock", m_WeaponUI.transform).GetComponent<Button>();
        btn_UnLock.onClick.AddListener(OnClickUnLock);
        lbl_WeaponUnLockCost = Gutil.FindChirdInParent("lbl_WeaponUnLockCost", m_WeaponUI.transform).GetComponent<Text>();
        btn_UnLockByAds = Gutil.FindChirdInParent("btn_UnLockByAds", m_WeaponUI.transform).GetComponent<Button>();
        btn_UnLockByAds.onClick.AddListener(OnClickUnLockByAds);
        lbl_WeaponUnLockAds = Gutil.FindChirdInParent("lbl_WeaponUnLockAds", m_WeaponUI.transform).GetComponent<Text>();
        btn_SelectWeapon = Gutil.FindChirdInParent("btn_SelectWeapon", m_WeaponUI.transform).GetComponent<Button>();
        btn_SelectWeapon.onClick.AddListener(OnClickSelectWeapon);
        btn_Using = Gutil.FindChirdInParent("btn_Using", m_WeaponUI.transform).GetComponent<Button>();
        btn_Using.onClick.AddListener(OnClickUsing);
        lbl_WeaponName = Gutil.FindChirdInParent("lbl_WeaponName", m_WeaponUI.transform).GetComponent<Text>();
        lbl_WeaponDes = Gutil.FindChirdInParent("lbl_WeaponDes", m_WeaponUI.transform).GetComponent<Text>();

        m_ScrollRect = Gutil.FindChirdInParent("Scroll View", m_WeaponUI.transform).GetComponent<ScrollRect>();
        // Drag and EndDrag on the scroll view are routed to OnDrag and OnDragEnd through a single
        // EventTrigger.
        EventTrigger trigger = m_ScrollRect.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.Drag;
        entry.callback = new EventTrigger.TriggerEvent();
        entry.callback.AddListener(OnDrag);
        trigger.triggers.Add(entry);

        EventTrigger.Entry entryEnd = new EventTrigger.Entry();
        entryEnd.eventID = EventTriggerType.EndDrag;
        entryEnd.callback = new EventTrigger.TriggerEvent();
        entryEnd.callback.AddListener(OnDragEnd);
        trigger.triggers.Add(entryEnd);

        m_Grid = Gutil.FindChirdInParent("Grid", m_WeaponUI.transform).GetComponent<GridLayoutGroup>();

        // This must follow the m_Grid lookup, because InitWeapon parents the new items under
        // m_Grid and moves m_WeaponUI.
        InitData();

        Singleton.Instance.m_GSdk.AdAvailable("UnlockWeapon", 0);
    }

    public override void OnRegister()
    {
        // OnUnRegister removes these same method groups, so the two lists must stay paired.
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
    public void OnDrag(BaseEventData eventData)
    {
        // The glide is cancelled and the original inertia restored before the items react to the
        // drag.
        m_WeaponUI.EndMove();
        for (int i = 0; i < listItem.Count; i++)
        {
            listItem[i].OnDrag();
        }
    }

    public void OnDragEnd(BaseEventData eventData)
    {
        // The grid always returns to the selected item, positioned by its Id rather than by its
        // list index.
        m_WeaponUI.MoveToWeapon(m_SelectItem.m_WeaponItemParam.Id);
    }

    public override void Exit()
    {
        Object.Destroy(m_WeaponUI.gameObject);
    }

    void InitData()
    {
        Gutil.CreateCoinBarUI(m_WeaponUI.gameObject, false);
        InitWeapon();
    }

    /// <summary>
    /// Setting a new item unhighlights the old one, highlights the new one and refreshes the panel;
    /// the value must be non-null because ShowSelect(true) is called on it.
    /// </summary>
    public WeaponSelectItem m_SelectItem
    {
        set
        {
            // Picking the already selected item skips the highlight and panel refresh.
            if (selectItem == value)
            {
                return;
            }

            if (selectItem != null)
            {
                selectItem.ShowSelect(false);
            }
            selectItem = value;
            selectItem.ShowSelect(true);
            InitCurWeapon();
        }
        get
        {
            return selectItem;
        }
    }

    void InitWeapon()
    {
        // One item is created per table row. The row index i is passed to Init, while selection
        // and glide use the row's Id.
        listWeaponItemParam = TableMgr.Instance.GetWeaponItemAll();
        for (int i = 0; i < listWeaponItemParam.Count; i++)
        {
            GameObject itemObject = Gutil.InstanceGameObject("UI/WeaponItem", m_Grid.gameObject);
            WeaponSelectItem item = itemObject.AddComponent<WeaponSelectItem>();
            item.Init(this, listWeaponItemParam[i], i);
            // A saved WeaponId of 0 selects the first row. A nonzero id selects the row whose Id
            // matches it, and if none matches, nothing is selected.
            if (Singleton.Instance.m_GameDataMgr.m_WeaponId != 0)
            {
                if (Singleton.Instance.m_GameDataMgr.m_WeaponId == listWeaponItemParam[i].Id)
                {
                    m_SelectItem = item;
                    m_WeaponUI.MoveToWeapon(listWeaponItemParam[i].Id);
                }
            }
            else
            {
                if (i == 0)
                {
                    m_SelectItem = item;
                    m_WeaponUI.MoveToWeapon(listWeaponItemParam[i].Id);
                }
            }
            // Items are added after selection, and OnDrag notifies every item in this list.
            listItem.Add(item);

        }


    }

    void InitCurWeapon()
    {
        // This reads selectItem directly, so it runs only after a selection exists.
        lbl_WeaponName.text = selectItem.m_WeaponItemParam.Name;
        lbl_WeaponDes.text = selectItem.m_WeaponItemParam.Des;

        // The Using button shows only for the weapon that is currently equipped.
        btn_Using.gameObject.SetActive(Singleton.Instance.m_GameDataMgr.m_WeaponId == selectItem.m_WeaponItemParam.Id);

        if (!Singleton.Instance.m_GameDataMgr.IsWeaponUnLock(selectItem.m_WeaponItemParam))
        {
            // UnLockType 2 means a coin unlock, where Value is the price; any other type unlocks
            // by ads, where Value is the number of ads required.
            if (selectItem.m_WeaponItemParam.UnLockType == 2)
            {
                btn_UnLock.gameObject.SetActive(true);
                btn_UnLockByAds.gameObject.SetActive(false);
                lbl_WeaponUnLockCost.text = Gutil.Addk(selectItem.m_WeaponItemParam.Value);

                // For example, with 500 coins and a price of 800, the button stays visible but
                // cannot be pressed.
                if (Singleton.Instance.m_GameDataMgr.m_Coin >= selectItem.m_WeaponItemParam.Value)
                {
                    btn_UnLock.interactable = true;
                }
                else
                {
                    btn_UnLock.interactable = false;
                }

            }
            else
            {
                btn_UnLock.gameObject.SetActive(false);
                btn_UnLockByAds.gameObject.SetActive(true);
                // For example, if Value is 3 and one ad has been watched, the label reads x2.
                int number = m_SelectItem.m_WeaponItemParam.Value - Singleton.Instance.m_GameDataMgr.GetWeaponAdsTimes(m_SelectItem.m_WeaponItemParam.Id);
                lbl_WeaponUnLockAds.text = "x" + number;
            }
        }
        else
        {
            btn_UnLock.gameObject.SetActive(false);
            btn_UnLockByAds.gameObject.SetActive(false);
        }


        // Select appears only for a weapon that is unlocked and not already equipped; a locked,
        // unequipped weapon shows neither Select nor Using.
        btn_SelectWeapon.gameObject.SetActive(Singleton.Instance.m_GameDataMgr.IsWeaponUnLock(selectItem.m_WeaponItemParam) && Singleton.Instance.m_GameDataMgr.m_WeaponId != selectItem.m_WeaponItemParam.Id);

    }

    void OnClickBack()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Weapon);
        Singleton.Instance.m_UIMgr.Show(ViewName.login, new LoginView());
    }

    void OnClickUnLock()
    {
        // Coins are not checked again here; the button is only interactable when the balance
        // covers the price.
        if (m_SelectItem.m_WeaponItemParam.UnLockType == 2)
        {
            Singleton.Instance.m_GameDataMgr.SetWeaponUnLock(m_SelectItem.m_WeaponItemParam.Id);
            Singleton.Instance.m_GameDataMgr.m_Coin -= m_SelectItem.m_WeaponItemParam.Value;
            // The unlock is recorded and the coins deducted before the refresh, so the panel hides
            // the unlock button and shows Select.
            InitCurWeapon();
            Singleton.Instance.m_UIMgr.Show(ViewName.Reward, new RewardView(RewardType.Weapon, m_SelectItem.m_WeaponItemParam.Id));

        }

    }

    void OnClickUnLockByAds()
    {
        Debug.Log("See The Ads");
        // The click time is stored so that a later AdRequestCallBack can be tied to this click.
        UnLockWeaponTimeCount = TimeUtil.GetNowTimeFrom1970();
        // If the ad is not available now, it is displayed only when an AdRequestCallBack arrives
        // with a matching timestamp.
        if (Singleton.Instance.m_GSdk.AdAvailable("UnlockWeapon",UnLockWeaponTimeCount) == true)
        {
            Singleton.Instance.m_GSdk.DisplayAd("UnlockWeapon", UnLockWeaponTimeCount);
        }
    }

    void AdMoiveEndCallBack(int id, object param)
    {
        // The event parameter must be a JSON string; any other type throws an InvalidCastException
        // on this cast.
        string json = (string)param;
        AdsitData data = UnityEngine.JsonUtility.FromJson<AdsitData>(json);
        if (data != null && data.adSite == "UnlockWeapon")
        {
            // The count goes to whichever weapon is selected when the event arrives.
            Singleton.Instance.m_GameDataMgr.SetWeaponAdsTimes(m_SelectItem.m_WeaponItemParam.Id);
            // The reward view opens only when the count equals Value exactly; for example, with
            // Value 3 it opens on the third ad.
            if (Singleton.Instance.m_GameDataMgr.GetWeaponAdsTimes(m_SelectItem.m_WeaponItemParam.Id) == m_SelectItem.m_WeaponItemParam.Value)
            {
                Singleton.Instance.m_UIMgr.Show(ViewName.Reward, new RewardView(RewardType.Weapon, m_SelectItem.m_WeaponItemParam.Id));
            }
            // The refresh updates the remaining count label, for example from x2 to x1.
            InitCurWeapon();
        }
    }

    void AdCloseCallBack(int id, object param)
    {

    }

    void AdRequestCallBack(int id, object param)
    {
        string json = (string)param;
        AdsitData data = UnityEngine.JsonUtility.FromJson<AdsitData>(json);
        // Responses for other ad sites, or for earlier clicks with an older timestamp, are
        // ignored.
        if (data != null && data.adSite == "UnlockWeapon" && data.adReqTime == UnLockWeaponTimeCount)
        {
            Singleton.Instance.m_GSdk.DisplayAd("UnlockWeapon", UnLockWeaponTimeCount);
        }
    }


    void OnClickSelectWeapon()
    {
        // After the equipped id changes, the refresh shows Using and hides Select for this item.
        Singleton.Instance.m_GameDataMgr.m_WeaponId = selectItem.m_WeaponItemParam.Id;
        InitCurWeapon();
    }

    void OnClickUsing()
    {

    }

}
