/*
 * Builds and runs a skin shop screen with two parallel panels, one for player-role skins and one
 * for bullet skins. Init loads the UI prefab, binds each button and drag area, then InitData loads
 * both skin tables, spawns one preview object per table row under a render camera, and shows the
 * one that matches the saved choice. Each panel keeps a current id and a wrapping list index. Up
 * and Down hide the old preview, step the index, and call the panel's refresh method, which
 * rebuilds labels, camera framing and which unlock, select and in-use buttons are visible, using
 * the shared game data. Role skins unlock by coins, by watched ads or through a purchase view, and
 * ad results arrive as events that OnRegister subscribes to.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class SkinView : ViewBase
{
    //body
    private GameObject m_SkinUI;
    private Button btn_Back;
    //body  Role
    private Button btn_RoleUnLock;//解锁皮肤
    private Button btn_RoleUnLockAds;//广告解锁皮肤
    private Text lbl_RoleUnLockCost;
    private Text lbl_RoleUnLockAds;
    private Button btn_RoleUnLockNoAds;//付费解锁皮肤
    private Button btn_RoleSelectSkin;//选择皮肤
    private Button btn_RoleUsing;//使用中

    private Button btn_RoleUp;
    private Button btn_RoleDown;
    private Text lbl_RoleSkinName;
    private RawImage tex_RoleRender;
    /// <summary>
    /// Render-texture camera for the role previews, created in InitRoleData; its texture is shown
    /// in tex_RoleRender.
    /// </summary>
    private CameraRenderTex m_RoleCameraRender;
    //body Bullet
    private Button btn_BulletUnLock;//解锁子弹
    private Text lbl_BulletUnLockCost;
    private Button btn_BulletSelectSkin;//选择皮肤
    private Button btn_BulletUsing;//使用中

    private Button btn_BulletUp;
    private Button btn_BulletDown;
    private Text lbl_BulletSkinName;
    private RawImage tex_BulletRender;
    private CameraRenderTex m_BulletCameraRender;
    /// <summary>
    /// Table rows in table order; a skin's position in this list is also the index of its preview
    /// object in listRoleSKinObj, so the two lists must stay the same length and order.
    /// </summary>
    private List<RoleSkin.Param> listRoleSkin = new List<RoleSkin.Param>();
    private List<BulletSkin.Param> listBulletSkin = new List<BulletSkin.Param>();
    //角色皮肤
    private List<GameObject> listRoleSKinObj = new List<GameObject>();
    /// <summary>
    /// Id of the role skin being previewed, not always the saved one; m_GameDataMgr.m_RoleSkinId
    /// holds the saved choice and the two are compared to decide between the Select and Using
    /// buttons.
    /// </summary>
    private int m_CurRoleSkinId = 0;
    private Vector3 rolePosBegin;
    private int roleIndex = 0;
    /// <summary>
    /// Wraps around the ends of listRoleSkin: with 7 skins, setting 7 gives 0 and setting -1 gives
    /// 6. It reads listRoleSkin.Count, so the list must be loaded before this is set.
    /// </summary>
    private int m_RoleIndex {
        //获取
        get 
        { 
            return roleIndex; 
        }
        //存储
        set 
        {
            roleIndex = value;
            if (roleIndex >= listRoleSkin.Count) 
            {
                roleIndex = 0;
            }
            if (roleIndex < 0)
            {
                roleIndex = listRoleSkin.Count-1;
            }
        }
    }
    private CameraRotate m_CameraRotateSkin;
    //子弹皮肤
    private int m_CurBulletId = 0;
    private List<GameObject> listBulletSKinObj = new List<GameObject>();
    private Vector3 bulletPosBegin;
    private CameraRotate m_CameraRotateBullet;
    private int bulletIndex = 0;
    /// <summary>
    /// Same wrapping rule as m_RoleIndex, over listBulletSkin.Count.
    /// </summary>
    private int m_BulletIndex {
        //获取
        get 
        { 
            return bulletIndex;
        }
        //存储
        set 
        {
            bulletIndex = value;
            if (bulletIndex >= listBulletSkin.Count)
            {
                bulletIndex = 0;
            }
            if (bulletIndex < 0)
            {
                bulletIndex = listBulletSkin.Count - 1;
            }
        }
    }
    public override void Init()
    {
        // All later lookups search under this instance, so the prefab must contain a child for
        // every name used below.
        m_SkinUI = Gutil.InstanceGameObject("UI/SkinUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_Back = Gutil.FindChirdInParent("btn_Back", m_SkinUI.transform).GetComponent<Button>();
        btn_Back.onClick.AddListener(OnClickBack);

        btn_RoleUnLock = Gutil.FindChirdInParent("btn_RoleUnLock", m_SkinUI.transform).GetComponent<Button>();
        btn_RoleUnLock.onClick.AddListener(OnClickRoleUnLock);
        btn_RoleUnLockAds = Gutil.FindChirdInParent("btn_RoleUnLockAds", m_SkinUI.transform).GetComponent<Button>();
        btn_RoleUnLockAds.onClick.AddListener(OnClickRoleUnLockAds);
        this.lbl_RoleUnLockAds = Gutil.FindChirdInParent("lbl_RoleUnLockAds", m_SkinUI.transform).GetComponent<Text>();
        btn_RoleUnLockNoAds = Gutil.FindChirdInParent("btn_RoleUnLockNoAds", m_SkinUI.transform).GetComponent<Button>();
        btn_RoleUnLockNoAds.onClick.AddListener(OnClickRoleUnLockNoAds);
        this.lbl_RoleUnLockCost = Gutil.FindChirdInParent("lbl_RoleUnLockCost", m_SkinUI.transform).GetComponent<Text>(); 
        this.btn_RoleSelectSkin = Gutil.FindChirdInParent("btn_RoleSelectSkin", m_SkinUI.transform).GetComponent<Button>();
        this.btn_RoleSelectSkin.onClick.AddListener(OnClickRoleSelectSkin);
        this.btn_RoleUsing = Gutil.FindChirdInParent("btn_RoleUsing", m_SkinUI.transform).GetComponent<Button>();
        this.btn_RoleUsing.onClick.AddListener(OnClickRoleUsing);
        this.btn_RoleUp = Gutil.FindChirdInParent("btn_RoleUp", m_SkinUI.transform).GetComponent<Button>();
        this.btn_RoleUp.onClick.AddListener(OnClickRoleUp);
        this.btn_RoleDown = Gutil.FindChirdInParent("btn_RoleDown", m_SkinUI.transform).GetComponent<Button>();
        this.btn_RoleDown.onClick.AddListener(OnClickRoleDown);
        this.tex_RoleRender = Gutil.FindChirdInParent("tex_RoleRender", m_SkinUI.transform).GetComponent<RawImage>();
        this.lbl_RoleSkinName = Gutil.FindChirdInParent("lbl_RoleSkinName", m_SkinUI.transform).GetComponent<Text>();

        // An EventTrigger on the preview image turns the rotation flag on while a drag runs and
        // off when it ends.
        EventTrigger roleTrigger = tex_RoleRender.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry roleDragEntry = new EventTrigger.Entry();
        roleDragEntry.eventID = EventTriggerType.Drag;
        roleDragEntry.callback = new EventTrigger.TriggerEvent();
        roleDragEntry.callback.AddListener(OnRoleDrag);
        roleTrigger.triggers.Add(roleDragEntry);

        EventTrigger.Entry roleDragEndEntry = new EventTrigger.Entry();
        roleDragEndEntry.eventID = EventTriggerType.EndDrag;
        roleDragEndEntry.callback = new EventTrigger.TriggerEvent();
        roleDragEndEntry.callback.AddListener(OnRoleDragEnd);
        roleTrigger.triggers.Add(roleDragEndEntry);

        this.btn_BulletUnLock = Gutil.FindChirdInParent("btn_BulletUnLock", m_SkinUI.transform).GetComponent<Button>();
        btn_BulletUnLock.onClick.AddListener(OnClickBulletUnLock);
        this.lbl_BulletUnLockCost = Gutil.FindChirdInParent("lbl_BulletUnLockCost", m_SkinUI.transform).GetComponent<Text>(); 
        this.btn_BulletSelectSkin = Gutil.FindChirdInParent("btn_BulletSelectSkin", m_SkinUI.transform).GetComponent<Button>();
        this.btn_BulletSelectSkin.onClick.AddListener(OnClickBulletSelectSKin);
        this.btn_BulletUsing = Gutil.FindChirdInParent("btn_BulletUsing", m_SkinUI.transform).GetComponent<Button>();
        this.btn_BulletUsing.onClick.AddListener(OnClickBulletUsing);
        this.btn_BulletUp = Gutil.FindChirdInParent("btn_BulletUp", m_SkinUI.transform).GetComponent<Button>();
        this.btn_BulletUp.onClick.AddListener(OnClickBulletUp);
        this.btn_BulletDown = Gutil.FindChirdInParent("btn_BulletDown", m_SkinUI.transform).GetComponent<Button>();
        this.btn_BulletDown.onClick.AddListener(OnClickBulletDown);
        this.tex_BulletRender = Gutil.FindChirdInParent("tex_BulletRender", m_SkinUI.transform).GetComponent<RawImage>();
        this.lbl_BulletSkinName = Gutil.FindChirdInParent("lbl_BulletSkinName", m_SkinUI.transform).GetComponent<Text>();

        EventTrigger bulletTrigger = tex_BulletRender.gameObject.AddComponent<EventTrigger>();
        EventTrigger.Entry bulletDragEntry = new EventTrigger.Entry();
        bulletDragEntry.eventID = EventTriggerType.Drag;
        bulletDragEntry.callback = new EventTrigger.TriggerEvent();
        bulletDragEntry.callback.AddListener(OnBulletDrag);
        bulletTrigger.triggers.Add(bulletDragEntry);

        EventTrigger.Entry bulletDragEndEntry = new EventTrigger.Entry();
        bulletDragEndEntry.eventID = EventTriggerType.EndDrag;
        bulletDragEndEntry.callback = new EventTrigger.TriggerEvent();
        bulletDragEndEntry.callback.AddListener(OnBulletDragEnd);
        bulletTrigger.triggers.Add(bulletDragEndEntry);

        // Must come after every label and button lookup, because the refresh methods that InitData
        // calls write to them.
        InitData();

        // An availability request for the ad slot, sent with a request time of 0.
        Singleton.Instance.m_GSdk.AdAvailable("UnlockSkin", 0);
    }
    public override void OnRegister()
    {
        // Paired one-to-one with the removals in OnUnRegister; each handler is added and removed
        // with the same delegate.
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
    public override void Exit()
    {
        // The preview objects are parented under the render cameras' GetPos() objects, not under
        // m_SkinUI.
        GameObject.Destroy(m_SkinUI);
        if(m_RoleCameraRender != null)
        {
            // Destroy on a component removes only that CameraRenderTex component, not the
            // GameObject it sits on.
            GameObject.Destroy(m_RoleCameraRender);
        }
        if(m_BulletCameraRender != null)
        {
            GameObject.Destroy(m_BulletCameraRender);
        }
    }
    public override void BackToMe()
    {
        // Rebuilds only the role panel when this view becomes active again, so that unlocks or
        // coin changes made in another view, such as the NoAds view, show on its buttons.
        InitCurSkinData();
    }

    private void OnClickBack()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Skin);
        // Leaving this screen closes it and opens a new login view.
        Singleton.Instance.m_UIMgr.Show(ViewName.login, new LoginView());
    }
    private void InitData()
    {
        Gutil.CreateCoinBarUI(m_SkinUI,false);
        InitRoleData();
        InitBulletData();
    }
    /// <summary>
    /// Spawns every role preview, inactive and spaced 3 units apart on local x (skin 2 sits at x =
    /// 6), then shows the saved skin. A saved id of 0 means none is stored, so the first table row
    /// is chosen. The refresh runs inside the loop right after the matching object is added,
    /// because InitCurSkinData indexes listRoleSKinObj at m_RoleIndex. If no row matches the saved
    /// id, the refresh never runs here.
    /// </summary>
    private void InitRoleData()
    {
        this.listRoleSkin = TableMgr.Instance.GetRoleSkinParamAll();
        m_RoleCameraRender = Gutil.CreateCamerRender(m_SkinUI, 0).GetComponent<CameraRenderTex>();
        this.m_CurRoleSkinId = Singleton.Instance.m_GameDataMgr.m_RoleSkinId;
        this.m_CameraRotateSkin = m_RoleCameraRender.GetCamera().AddComponent<CameraRotate>();
        for (int i = 0; i < listRoleSkin.Count; i++)
        {
            GameObject obj = Gutil.InstanceGameObject("Player/PlayerSkin/" + listRoleSkin[i].RolePath,m_RoleCameraRender.GetPos());
            obj.transform.localPosition = new Vector3(3*i,0,0);
            obj.gameObject.SetActive(false);
            listRoleSKinObj.Add(obj);
            if(m_CurRoleSkinId == 0)
            {
                if(i == 0)
                {
                    m_CurRoleSkinId = listRoleSkin[i].RoleId;
                    // GetRoleSkinIndex finds the row that was just matched, so m_RoleIndex equals
                    // i here.
                    this.m_RoleIndex = GetRoleSkinIndex();
                    
                    InitCurSkinData();
                }
            }
            else
            {
                if(m_CurRoleSkinId == listRoleSkin[i].RoleId)
                {
                    this.m_RoleIndex = GetRoleSkinIndex();
                    InitCurSkinData();
                }
            }
        }
        
        this.tex_RoleRender.texture = m_RoleCameraRender.GetRenderTex();
    }
    /// <summary>
    /// Reads the current skin's table row and refreshes the whole role panel. It shows the preview
    /// at m_RoleIndex, resets the orbit camera angles, and picks a camera distance by list
    /// position. It then sets the buttons: Using shows only for the saved skin, an unlock button
    /// matching param.Type shows only while the skin is locked, and Select shows only for an
    /// unlocked skin that is not the saved one. It does not hide the previously shown preview;
    /// callers do that first.
    /// </summary>
    private void InitCurSkinData()
    {
        RoleSkin.Param param = TableMgr.Instance.GetRoleSkinParam(m_CurRoleSkinId);
        this.lbl_RoleSkinName.text = param.RoleSkinName;
        this.lbl_RoleUnLockCost.text = Gutil.Addk((int)param.RoleSkinPrice);
        this.listRoleSKinObj[m_RoleIndex].SetActive(true);
        m_CameraRotateSkin.mX = 30;
        m_CameraRotateSkin.mY = 30;
        // The distance is chosen by position in the table list, not by skin id, so reordering the
        // table changes which skin gets which framing; positions from 7 on use 2.
        switch(m_RoleIndex)
        {
            case 0:
                m_CameraRotateSkin.distance = 2f;
                break;
            case 1:
                m_CameraRotateSkin.distance = 2.6f;
                break;
            case 2:
                m_CameraRotateSkin.distance = 2.6f;
                break;
            case 3:
                m_CameraRotateSkin.distance = 2.6f;
                break;
            case 4:
                m_CameraRotateSkin.distance = 2f;
                break;
            case 5:
                m_CameraRotateSkin.distance = 2.2f;
                break;
            case 6:
                m_CameraRotateSkin.distance = 2.2f;
                break;
            default:
                m_CameraRotateSkin.distance = 2f;
                break;
        }
        m_CameraRotateSkin.m_Target = listRoleSKinObj[m_RoleIndex];
        this.btn_RoleUsing.gameObject.SetActive(Singleton.Instance.m_GameDataMgr.m_RoleSkinId == m_CurRoleSkinId);
        if(!Singleton.Instance.m_GameDataMgr.IsRoleSkinUnLock(param))
        {
            if(param.Type == 2)//皮肤通过金币解锁
            {
                this.btn_RoleUnLock.gameObject.SetActive(true);
                this.btn_RoleUnLockAds.gameObject.SetActive(false);
                this.btn_RoleUnLockNoAds.gameObject.SetActive(false);
                // The button is shown but greyed out when coins are short, for example 150 coins
                // against a price of 200.
                if(Singleton.Instance.m_GameDataMgr.m_Coin >= param.RoleSkinPrice)
                {
                    btn_RoleUnLock.interactable = true;
                }
                else
                {
                    btn_RoleUnLock.interactable = false;
                }
            }
            else if(param.Type == 1)//皮肤通过广告解锁
            {
                this.btn_RoleUnLock.gameObject.SetActive(false);
                this.btn_RoleUnLockAds.gameObject.SetActive(true);
                this.btn_RoleUnLockNoAds.gameObject.SetActive(false);
                // For ad-unlocked skins, RoleSkinPrice serves as the number of ads to watch: a
                // price of 3 with 1 recorded view shows "x2".
                this.lbl_RoleUnLockAds.text = "x" + (param.RoleSkinPrice - Singleton.Instance.m_GameDataMgr.GetRoleSkinAdsTimes(param.RoleId));
            }
            else if(param.Type == 3)//皮肤通过付费解锁
            {
                this.btn_RoleUnLock.gameObject.SetActive(false);
                this.btn_RoleUnLockAds.gameObject.SetActive(false);
                this.btn_RoleUnLockNoAds.gameObject.SetActive(true);
            }
        }
        else
        {
            this.btn_RoleUnLock.gameObject.SetActive(false);
            this.btn_RoleUnLockAds.gameObject.SetActive(false);
            this.btn_RoleUnLockNoAds.gameObject.SetActive(false);
        }
        // Both conditions are needed: a locked skin cannot be selected, and the skin already saved
        // shows Using instead.
        this.btn_RoleSelectSkin.gameObject.SetActive(Singleton.Instance.m_GameDataMgr.m_RoleSkinId != m_CurRoleSkinId && Singleton.Instance.m_GameDataMgr.IsRoleSkinUnLock(param));
    }
    /// <summary>
    /// Marks the skin unlocked, then takes its price from coins, cast to int. Both panels are
    /// refreshed because the lower balance can change whether the bullet unlock button can be
    /// pressed as well.
    /// </summary>
    private void OnClickRoleUnLock()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickNormal",1f);
        Singleton.Instance.m_GameDataMgr.SetRoleSkinUnLock(m_CurRoleSkinId);
        Singleton.Instance.m_GameDataMgr.m_Coin -= (int)TableMgr.Instance.GetRoleSkinParam(m_CurRoleSkinId).RoleSkinPrice;
        InitCurSkinData();
        InitCurBulletSkinData();
    }
    /// <summary>
    /// Stamps the request with the current time so that a later AdRequestCallBack can be matched to
    /// this click. If an ad is ready now, it is shown at once.
    /// </summary>
    private void OnClickRoleUnLockAds()
    {
        unLockSkinTimeCount = TimeUtil.GetNowTimeFrom1970();
        if(Singleton.Instance.m_GSdk.AdAvailable("UnlockSkin",unLockSkinTimeCount))
        {
            Singleton.Instance.m_GSdk.DisplayAd("UnlockSkin",unLockSkinTimeCount);
        }
    }
    /// <summary>
    /// Holds the time stamp of the last ad-unlock click; it stays -1 until the first click.
    /// </summary>
    private long unLockSkinTimeCount = -1;
    /// <summary>
    /// Fires when an ad finishes. The payload is a JSON string parsed into AdsitData. For the
    /// skin-unlock slot it records one ad view for whichever role skin is currently previewed, and
    /// the refresh then lowers the remaining count on the label.
    /// </summary>
    private void AdMoiveEndCallBack(int id,object param)
    {
        string json = (string)param;
        AdsitData adsitData = JsonUtility.FromJson<AdsitData>(json);
        if(adsitData != null && adsitData.adSite == "UnlockSkin")
        {
            Singleton.Instance.m_GameDataMgr.SetRoleSkinAdsTimes(m_CurRoleSkinId);
            InitCurSkinData();
        }
    }
    private void AdCloseCallBack(int id,object param)
    {
        
    }
    /// <summary>
    /// Shows the skin-unlock ad when a request result comes back, but only if its adReqTime equals
    /// the stamp of the last click, so replies to other requests do not open an ad.
    /// </summary>
    private void AdRequestCallBack(int id,object param)
    {
        string json = (string)param;
        AdsitData adsitData = JsonUtility.FromJson<AdsitData>(json);
        if(adsitData != null && adsitData.adSite == "UnlockSkin" && adsitData.adReqTime == unLockSkinTimeCount)
        {
            Singleton.Instance.m_GSdk.DisplayAd("UnlockSkin",unLockSkinTimeCount);
        }
    }
    private void OnClickRoleUnLockNoAds()
    {
        // Paid unlocks are handed to a NoAdsView; when this view becomes active again, BackToMe
        // refreshes the role panel.
        Singleton.Instance.m_UIMgr.Show(ViewName.NoAds,new NoAdsView(true));
    }
    /// <summary>
    /// Saves the previewed skin as the chosen one; the refresh then hides Select and shows Using.
    /// </summary>
    private void OnClickRoleSelectSkin()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickNormal",1f);
        Singleton.Instance.m_GameDataMgr.m_RoleSkinId = m_CurRoleSkinId;
        InitCurSkinData();
    }
    private void OnClickRoleUsing()
    {
        
    }
    /// <summary>
    /// The old preview must be hidden before the index changes, since the refresh only activates
    /// the new one. The wrapping setter turns a step back from 0 into the last index.
    /// </summary>
    private void OnClickRoleUp()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickNormal",1f);
        this.listRoleSKinObj[m_RoleIndex].SetActive(false);
        this.m_RoleIndex--;
        this.m_CurRoleSkinId = listRoleSkin[m_RoleIndex].RoleId;
        InitCurSkinData();
    }
    private void OnClickRoleDown()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickNormal",1f);
        this.listRoleSKinObj[m_RoleIndex].SetActive(false);
        this.m_RoleIndex++;
        this.m_CurRoleSkinId = listRoleSkin[m_RoleIndex].RoleId;
        InitCurSkinData();
    }
    /// <summary>
    /// Linear search for the list position of m_CurRoleSkinId. It returns the first match, or
    /// listRoleSkin.Count when no row has that id.
    /// </summary>
    private int GetRoleSkinIndex()
    {
        int index = 0;
        for (int i = 0; i < listRoleSkin.Count; i++)
        {
            if(listRoleSkin[i].RoleId == m_CurRoleSkinId)
            {
                break;
            }
            index++;
        }
        return index;
    }

    /// <summary>
    /// Lets the attached CameraRotate move only while a drag on the role preview runs;
    /// OnRoleDragEnd clears the flag again.
    /// </summary>
    private void OnRoleDrag(BaseEventData eventData)
    {
        if(m_CameraRotateSkin != null)
        {
            m_CameraRotateSkin.m_IsCanMove = true;
        }
    }
    private void OnRoleDragEnd(BaseEventData eventData)
    {
        if(m_CameraRotateSkin != null)
        {
            m_CameraRotateSkin.m_IsCanMove = false;
        }
    }
    /// <summary>
    /// Same flow as InitRoleData for bullets, with a saved id of 0 likewise falling back to the
    /// first row. Each spawned bullet's first child is also turned to 90 degrees on its local x
    /// axis, keeping its y and z angles.
    /// </summary>
    private void InitBulletData()
    {
        this.listBulletSkin = TableMgr.Instance.GetBulletSkinParamAll();
        m_BulletCameraRender = Gutil.CreateCamerRender(m_SkinUI, 2).GetComponent<CameraRenderTex>();
        this.m_CurBulletId = Singleton.Instance.m_GameDataMgr.m_BulletSkinId;
        this.m_CameraRotateBullet = m_BulletCameraRender.GetCamera().AddComponent<CameraRotate>();
        for (int i = 0; i < listBulletSkin.Count; i++)
        {
            GameObject obj = Gutil.InstanceGameObject("Bullet/BulletSkin/" + listBulletSkin[i].SkinPath,m_BulletCameraRender.GetPos());
            obj.transform.localPosition = new Vector3(3*i,0,0);
            obj.transform.GetChild(0).transform.localEulerAngles = new Vector3(90,obj.transform.GetChild(0).transform.localEulerAngles.y,obj.transform.GetChild(0).transform.localEulerAngles.z);
            obj.SetActive(false);
            listBulletSKinObj.Add(obj);
            if(m_CurBulletId == 0)
            {
                if(i == 0)
                {
                    m_CurBulletId = listBulletSkin[i].Id;
                    this.m_BulletIndex = GetBulletIndex();
                    InitCurBulletSkinData();
                }
            }
            else
            {
                if(m_CurBulletId == listBulletSkin[i].Id)
                {
                    this.m_BulletIndex = GetBulletIndex();
                    InitCurBulletSkinData();
                }
            }

        }
        this.tex_BulletRender.texture = m_BulletCameraRender.GetRenderTex();
    }

    /// <summary>
    /// Bullet counterpart of InitCurSkinData. It has a single coin unlock path, a fixed camera
    /// angle and no per-index distance. Here the lock check is passed the id instead of the table
    /// row.
    /// </summary>
    private void InitCurBulletSkinData()
    {
        BulletSkin.Param param = TableMgr.Instance.GetBulletSkinParam(m_CurBulletId);
        this.lbl_BulletSkinName.text = param.Name;
        this.lbl_BulletUnLockCost.text = Gutil.Addk(param.Price);
        this.listBulletSKinObj[m_BulletIndex].SetActive(true);
        
        m_CameraRotateBullet.mX = 0;
        m_CameraRotateBullet.mY = 30;
        m_CameraRotateBullet.m_Target = listBulletSKinObj[m_BulletIndex];
        this.btn_BulletUsing.gameObject.SetActive(Singleton.Instance.m_GameDataMgr.m_BulletSkinId == m_CurBulletId);
        if(!Singleton.Instance.m_GameDataMgr.IsBulletSkinUnLock(m_CurBulletId))
        {
            this.btn_BulletUnLock.gameObject.SetActive(true);
            if(Singleton.Instance.m_GameDataMgr.m_Coin >= param.Price)
            {
                btn_BulletUnLock.interactable = true;
            }
            else
            {
                btn_BulletUnLock.interactable = false;
            }
        }
        else
        {
            this.btn_BulletUnLock.gameObject.SetActive(false);
        }
        this.btn_BulletSelectSkin.gameObject.SetActive(Singleton.Instance.m_GameDataMgr.m_BulletSkinId != m_CurBulletId && Singleton.Instance.m_GameDataMgr.IsBulletSkinUnLock(m_CurBulletId));
    }
    /// <summary>
    /// Returns the first list position whose Id equals m_CurBulletId, or listBulletSkin.Count if
    /// none does.
    /// </summary>
    private int GetBulletIndex()
    {
        int index = 0;
        for (int i = 0; i < listBulletSkin.Count; i++)
        {
            if(listBulletSkin[i].Id == m_CurBulletId)
            {
                break;
            }
            index++;
        }
        return index;
    }
    /// <summary>
    /// Unlocks the bullet skin and takes its price from coins, then refreshes both panels, since
    /// the new balance can also change whether the role coin unlock can be pressed.
    /// </summary>
    private void OnClickBulletUnLock()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickNormal",1f);
        Singleton.Instance.m_GameDataMgr.SetBulletSkinUnLock(m_CurBulletId);
        Singleton.Instance.m_GameDataMgr.m_Coin -= TableMgr.Instance.GetBulletSkinParam(m_CurBulletId).Price;
        InitCurBulletSkinData();
        InitCurSkinData();
    }
    /// <summary>
    /// Saves the previewed bullet skin as the chosen one, so the refresh swaps Select for Using.
    /// </summary>
    private void OnClickBulletSelectSKin()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickNormal",1f);
        Singleton.Instance.m_GameDataMgr.m_BulletSkinId = m_CurBulletId;
        InitCurBulletSkinData();
    }
    private void OnClickBulletUsing()
    {

    }
    /// <summary>
    /// Hides the current bullet preview, steps back with wrap-around, loads the new id from the
    /// list and refreshes.
    /// </summary>
    private void OnClickBulletUp()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickNormal",1f);
        this.listBulletSKinObj[m_BulletIndex].SetActive(false);
        this.m_BulletIndex--;
        this.m_CurBulletId = listBulletSkin[m_BulletIndex].Id;
        InitCurBulletSkinData();
    }
    private void OnClickBulletDown()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickNormal",1f);
        this.listBulletSKinObj[m_BulletIndex].SetActive(false);
        this.m_BulletIndex++;
        this.m_CurBulletId = listBulletSkin[m_BulletIndex].Id;
        InitCurBulletSkinData();
    }
    /// <summary>
    /// Turns on rotation for the bullet camera while a drag runs; this is set on every Drag event,
    /// not only at the start.
    /// </summary>
    private void OnBulletDrag(BaseEventData eventData)
    {
            m_CameraRotateBullet.m_IsCanMove = true;
        
    }
    /// <summary>
    /// Stops bullet camera rotation when the drag ends.
    /// </summary>
    private void OnBulletDragEnd(BaseEventData eventData)
    {
        m_CameraRotateBullet.m_IsCanMove = false;
    }

}
