/*
 * Builds and runs the upgrade screen for four player stats: bullet speed, bullet power, weapon
 * cool-down and armor. Init loads the prefab under the shared canvas and finds its child widgets
 * by name. It then fills a row of sliders for each stat from that stat's level table, and
 * InitBtnState shows either an upgrade button priced from the next table row or a max button. The
 * first three stats are bought with coins from m_GameDataMgr. Armor instead rises by one level
 * each time a Revive ad finishes, through the SDK events hooked up in OnRegister.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AttributeView : ViewBase
{
    /// <summary>
    /// Root object made from the prefab; every widget field below is looked up among its children,
    /// and Exit destroys it.
    /// </summary>
    private GameObject m_AttributeUI;
    private Button btn_Back;
    private Button btn_UpgradeSpeed;
    private Text lbl_UpgradeSpeed;
    private GridLayoutGroup Grid_BulletSpeed;
    private Button btn_MaxSpeed;
    private Button btn_UpgradePower;
    private Text lbl_UpgradePower;
    private GridLayoutGroup Grid_BulletPower;
    private Button btn_MaxPower;
    private Button btn_UpgradeCoolUp;
    private Text lbl_UpgradeCoolUp;
    private GridLayoutGroup Grid_CoolUp;
    private Button btn_MaxCoolUp;
    private Button btn_UpgradeArmor;
    private Text lbl_UpgradeArmor;
    private GridLayoutGroup Grid_Armor;
    private Button btn_MaxArmor;
    private Image spr_UpgradeSpeedTutorail;

    /// <summary>
    /// One slider per level step for each stat, created once by the matching Init method; a value
    /// of 1 marks a bought step and 0 a step not yet bought.
    /// </summary>
    private List<Slider> listBulletSpeed = new List<Slider>();
    private List<Slider> listBulletPower = new List<Slider>();
    private List<Slider> listCoolUp = new List<Slider>();
    private List<Slider> listArmor = new List<Slider>();

    /// <summary>
    /// Full level tables read from TableMgr. A table of n rows gives n-1 sliders and a stat counts
    /// as maxed once its level reaches n-1, so levels run 0 to n-1 and the row fetched for level k
    /// holds the price of reaching level k.
    /// </summary>
    private List<BulletSpeedLevelUp.Param> listBulletSpeedLevelUp = new List<BulletSpeedLevelUp.Param>();
    private List<BulletPowerLevelUp.Param> listBulletPowerLevelUp = new List<BulletPowerLevelUp.Param>();
    private List<WeaponCoolUp.Param> listWeaponCoolUp = new List<WeaponCoolUp.Param>();
    private List<ArmorLevelUp.Param> listArmorLevelUp = new List<ArmorLevelUp.Param>();
    /// <summary>
    /// Clock reading stamped by the latest armor click, -1 before any click; AdRequestCallBack only
    /// displays an ad whose reply carries this same stamp.
    /// </summary>
    private long AddShieldTimeCount = -1;//获取广告时间
    /// <summary>
    /// All widgets must be found before InitData runs, because it fills the grids and sets the
    /// buttons found here.
    /// </summary>
    public override void Init()
    {
        m_AttributeUI = Gutil.InstanceGameObject("UI/Attribute/AttributeUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject);
        btn_Back = Gutil.FindChirdInParent("btn_Back", m_AttributeUI.transform).GetComponent<Button>();
        btn_Back.onClick.AddListener(OnClickBack);
        btn_UpgradeSpeed = Gutil.FindChirdInParent("btn_UpgradeSpeed", m_AttributeUI.transform).GetComponent<Button>();
        btn_UpgradeSpeed.onClick.AddListener(OnClickBulletSpeed);
        lbl_UpgradeSpeed = Gutil.FindChirdInParent("lbl_UpgradeSpeed", m_AttributeUI.transform).GetComponent<Text>();
        Grid_BulletSpeed = Gutil.FindChirdInParent("Grid_BulletSpeed", m_AttributeUI.transform).GetComponent<GridLayoutGroup>();
        btn_MaxSpeed = Gutil.FindChirdInParent("btn_MaxSpeed", m_AttributeUI.transform).GetComponent<Button>();
        btn_MaxSpeed.onClick.AddListener(OnClickMaxSpeed);
        btn_UpgradePower = Gutil.FindChirdInParent("btn_UpgradePower", m_AttributeUI.transform).GetComponent<Button>();
        btn_UpgradePower.onClick.AddListener(OnClickBulletPower);
        lbl_UpgradePower = Gutil.FindChirdInParent("lbl_UpgradePower", m_AttributeUI.transform).GetComponent<Text>();
        Grid_BulletPower = Gutil.FindChirdInParent("Grid_BulletPower", m_AttributeUI.transform).GetComponent<GridLayoutGroup>();
        btn_MaxPower = Gutil.FindChirdInParent("btn_MaxPower", m_AttributeUI.transform).GetComponent<Button>();
        btn_MaxPower.onClick.AddListener(OnClickMaxPower);
        btn_UpgradeCoolUp = Gutil.FindChirdInParent("btn_UpgradeCoolUp", m_AttributeUI.transform).GetComponent<Button>();
        btn_UpgradeCoolUp.onClick.AddListener(OnClickCoolUp);
        lbl_UpgradeCoolUp = Gutil.FindChirdInParent("lbl_UpgradeCoolUp", m_AttributeUI.transform).GetComponent<Text>();
        Grid_CoolUp = Gutil.FindChirdInParent("Grid_CoolUp", m_AttributeUI.transform).GetComponent<GridLayoutGroup>();
        btn_MaxCoolUp = Gutil.FindChirdInParent("btn_MaxCoolUp", m_AttributeUI.transform).GetComponent<Button>();
        btn_MaxCoolUp.onClick.AddListener(OnClickMaxCoolUp);
        btn_UpgradeArmor = Gutil.FindChirdInParent("btn_UpgradeArmor", m_AttributeUI.transform).GetComponent<Button>();
        btn_UpgradeArmor.onClick.AddListener(OnClickArmor);
        lbl_UpgradeArmor = Gutil.FindChirdInParent("lbl_UpgradeArmor", m_AttributeUI.transform).GetComponent<Text>();
        Grid_Armor = Gutil.FindChirdInParent("Grid_Armor", m_AttributeUI.transform).GetComponent<GridLayoutGroup>();
        btn_MaxArmor = Gutil.FindChirdInParent("btn_MaxArmor", m_AttributeUI.transform).GetComponent<Button>();
        btn_MaxArmor.onClick.AddListener(OnClickMaxArmor);
        spr_UpgradeSpeedTutorail = Gutil.FindChirdInParent("spr_UpgradeSpeedTutorail", m_AttributeUI.transform).GetComponent<Image>();
        InitData();
        // Queries the Revive ad site with request time 0; a reply to this query never equals
        // AddShieldTimeCount (-1 or a click stamp), so AdRequestCallBack shows nothing for it.
        Singleton.Instance.m_GSdk.AdAvailable("Revive", 0L);
    }

    /// <summary>
    /// UIManager.Show calls this before Init, so ad replies are heard from the moment the view
    /// opens; OnUnRegister must remove these same two handlers, which CloseView does before Exit.
    /// </summary>
    public override void OnRegister()
    {
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.AddEvent(EventName.AdRequestCallBack, AdRequestCallBack);
    }

    public override void OnUnRegister()
    {
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdMoiveEnd, AdMoiveEndCallBack);
        Singleton.Instance.m_EventMgr.RemoveEvent(EventName.AdRequestCallBack, AdRequestCallBack);
    }

    public override void Exit()
    {
        // Destroying the root also takes every child widget with it.
        GameObject.Destroy(m_AttributeUI);
    }

    /// <summary>
    /// Close comes first: CloseView drops Attribute from the open-view table and restores the
    /// previous view name, then Show opens a fresh LoginView, since Show ignores a name that is
    /// already open.
    /// </summary>
    private void OnClickBack()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Attribute);
        Singleton.Instance.m_UIMgr.Show(ViewName.login,new LoginView());
    }

    private void InitData()
    {
        // The coin bar on this screen has its ad button turned off (showAds false).
        Gutil.CreateCoinBarUI(m_AttributeUI, false);
        InitBulletSpeed();
        InitBulletPower();
        InitCoolUp();
        InitArmor();
        // Must follow the four Init methods because it compares levels with the table lists they
        // load; with empty lists Count-1 is -1 and every stat would read as maxed.
        InitBtnState();
        InitTutorail();
    }

    /// <summary>
    /// Shows the bullet-speed hint only while the attribute tutorial flag is unset and the player
    /// can afford the row fetched for level 2; OnClickBulletSpeed hides it again.
    /// </summary>
    private void InitTutorail()
    {
        if (!Singleton.Instance.m_GameDataMgr.m_IsAttributeTutorail)
        {
            BulletSpeedLevelUp.Param tempParam = TableMgr.Instance.GetBulletSpeedLevelUpParam(2);
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= tempParam.Cost)
            {
                this.spr_UpgradeSpeedTutorail.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Refreshes each stat's button pair from its current level and the coin balance. Example with
    /// a 6-row speed table: level 5 is at least 5, so btn_MaxSpeed shows; at level 2,
    /// btn_UpgradeSpeed shows priced at row 3 and is clickable only if m_Coin covers that cost. The
    /// click handlers do no coin check of their own, so interactable is what blocks a purchase the
    /// player cannot afford.
    /// </summary>
    private void InitBtnState()
    {
        if (Singleton.Instance.m_GameDataMgr.m_BulletSpeedLevel >= listBulletSpeedLevelUp.Count-1)
        {
            btn_UpgradeSpeed.gameObject.SetActive(false);
            btn_MaxSpeed.gameObject.SetActive(true);
        }
        else {
            btn_UpgradeSpeed.gameObject.SetActive(true);
            btn_MaxSpeed.gameObject.SetActive(false);
            BulletSpeedLevelUp.Param tempParam = TableMgr.Instance.GetBulletSpeedLevelUpParam(Singleton.Instance.m_GameDataMgr.m_BulletSpeedLevel+1);
            lbl_UpgradeSpeed.text = Gutil.Addk(tempParam.Cost);
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= tempParam.Cost)
            {
                btn_UpgradeSpeed.interactable = true;
            }
            else {
                btn_UpgradeSpeed.interactable = false;
            }
        }

        // Same rule as bullet speed, for the power level and its table.
        if (Singleton.Instance.m_GameDataMgr.m_BulletPowerLevel >= listBulletPowerLevelUp.Count - 1)
        {
            btn_UpgradePower.gameObject.SetActive(false);
            btn_MaxPower.gameObject.SetActive(true);
        }
        else
        {
            btn_UpgradePower.gameObject.SetActive(true);
            btn_MaxPower.gameObject.SetActive(false);
            BulletPowerLevelUp.Param tempParam = TableMgr.Instance.GetBulletPowerLevelUpParam(Singleton.Instance.m_GameDataMgr.m_BulletPowerLevel + 1);
            lbl_UpgradePower.text = Gutil.Addk(tempParam.Cost);
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= tempParam.Cost)
            {
                btn_UpgradePower.interactable = true;
            }
            else
            {
                btn_UpgradePower.interactable = false;
            }
        }

        // Same rule again, for the cool-down level.
        if (Singleton.Instance.m_GameDataMgr.m_CoolUpLevel >= listWeaponCoolUp.Count - 1)
        {
            btn_UpgradeCoolUp.gameObject.SetActive(false);
            btn_MaxCoolUp.gameObject.SetActive(true);
        }
        else
        {
            btn_UpgradeCoolUp.gameObject.SetActive(true);
            btn_MaxCoolUp.gameObject.SetActive(false);
            WeaponCoolUp.Param tempParam = TableMgr.Instance.GetWeaponCoolUpParam(Singleton.Instance.m_GameDataMgr.m_CoolUpLevel + 1);
            lbl_UpgradeCoolUp.text = Gutil.Addk(tempParam.Cost);
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= tempParam.Cost)
            {
                btn_UpgradeCoolUp.interactable = true;
            }
            else
            {
                btn_UpgradeCoolUp.interactable = false;
            }
        }

        // Armor is raised by ads, not coins, so this branch only switches between the upgrade and
        // max buttons.
        if (Singleton.Instance.m_GameDataMgr.ArmorLevel >= listArmorLevelUp.Count - 1)
        {
            btn_UpgradeArmor.gameObject.SetActive(false);
            btn_MaxArmor.gameObject.SetActive(true);
        }
        else
        {
            btn_UpgradeArmor.gameObject.SetActive(true);
            btn_MaxArmor.gameObject.SetActive(false);
            ArmorLevelUp.Param tempParam = TableMgr.Instance.GetArmorLevelUpParam(Singleton.Instance.m_GameDataMgr.ArmorLevel + 1);
        }
    }

    /// <summary>
    /// Builds the speed sliders only on the first call; later calls, such as the one after each
    /// upgrade, find the list non-empty and change nothing. Slider i starts full when i is below
    /// the level, so at level 2 with 5 sliders, sliders 0 and 1 are full.
    /// </summary>
    private void InitBulletSpeed()
    {
        if (listBulletSpeed.Count <= 0)
        {
            listBulletSpeedLevelUp = TableMgr.Instance.GetBulletSpeedLevelUpParamAll();
            // Stops at Count - 1, giving one slider per level step.
            for (int i = 0; i < listBulletSpeedLevelUp.Count - 1; i++)
            {
                GameObject obj = Gutil.InstanceGameObject("UI/Attribute/AttributeItem", Grid_BulletSpeed.gameObject);
                Slider slider = obj.GetComponent<Slider>();

                if (i < Singleton.Instance.m_GameDataMgr.m_BulletSpeedLevel)
                {
                    slider.value = 1;
                }
                else
                {
                    slider.value = 0;
                }
                listBulletSpeed.Add(slider);
            }
        }
    }

    /// <summary>
    /// Raises the level, fills the slider for the new level, then charges the row for that new
    /// level. From level 2: the level becomes 3, slider index 2 fills, and the row-3 cost is taken
    /// from m_Coin. The index stays in range because the upgrade button is hidden once the level
    /// reaches the last row.
    /// </summary>
    private void OnClickBulletSpeed()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickLevelAttribute", 1f);
        // The hint is visible only on the tutorial path, so this first click also marks both the
        // attribute and login tutorial flags as done.
        if (this.spr_UpgradeSpeedTutorail.gameObject.activeSelf)
        {
            Singleton.Instance.m_GameDataMgr.m_IsAttributeTutorail = true;
            this.spr_UpgradeSpeedTutorail.gameObject.SetActive(false);
            Singleton.Instance.m_GameDataMgr.m_IsLoginTutorail = true;
        }

        Singleton.Instance.m_GameDataMgr.m_BulletSpeedLevel += 1;
        listBulletSpeed[Singleton.Instance.m_GameDataMgr.m_BulletSpeedLevel - 1].value = 1;
        Singleton.Instance.m_GameDataMgr.m_Coin -= TableMgr.Instance.GetBulletSpeedLevelUpParam(Singleton.Instance.m_GameDataMgr.m_BulletSpeedLevel).Cost;
        InitBulletSpeed();
        // Re-prices and re-checks all four buttons, since the coin balance they share has just
        // dropped.
        InitBtnState();

    }

    private void OnClickMaxSpeed()
    {

    }

    /// <summary>
    /// Builds the power sliders once, filling those below m_BulletPowerLevel, in the same way as
    /// the speed row.
    /// </summary>
    private void InitBulletPower()
    {
        if (listBulletPower.Count <= 0)
        {
            listBulletPowerLevelUp = TableMgr.Instance.GetBulletPowerLevelUpParamAll();
            for (int i = 0; i < listBulletPowerLevelUp.Count-1; i++)
            {
                GameObject obj = Gutil.InstanceGameObject("UI/Attribute/AttributeItem", Grid_BulletPower.gameObject);
                Slider slider = obj.GetComponent<Slider>();

                if (i < Singleton.Instance.m_GameDataMgr.m_BulletPowerLevel)
                {
                    slider.value = 1;
                }
                else
                {
                    slider.value = 0;
                }
                listBulletPower.Add(slider);
            }
        }
    }

    /// <summary>
    /// Same level-then-slider-then-charge order as bullet speed, without the tutorial step.
    /// </summary>
    private void OnClickBulletPower()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickLevelAttribute", 1f);
        Singleton.Instance.m_GameDataMgr.m_BulletPowerLevel += 1;
        listBulletPower[Singleton.Instance.m_GameDataMgr.m_BulletPowerLevel-1].value = 1;
        Singleton.Instance.m_GameDataMgr.m_Coin -= TableMgr.Instance.GetBulletPowerLevelUpParam(Singleton.Instance.m_GameDataMgr.m_BulletPowerLevel).Cost;
        InitBulletPower();
        InitBtnState();
    }

    private void OnClickMaxPower()
    {

    }

    /// <summary>
    /// Builds the cool-down sliders once from the weapon cool-down table, filling those below
    /// m_CoolUpLevel.
    /// </summary>
    private void InitCoolUp()
    {
        if (listCoolUp.Count <= 0)
        {
            listWeaponCoolUp = TableMgr.Instance.GetWeaponCoolUpParamAll();
            for (int i = 0; i < listWeaponCoolUp.Count - 1; i++)
            {
                GameObject obj = Gutil.InstanceGameObject("UI/Attribute/AttributeItem", Grid_CoolUp.gameObject);
                Slider slider = obj.GetComponent<Slider>();
                if (i < Singleton.Instance.m_GameDataMgr.m_CoolUpLevel)
                {
                    slider.value = 1;
                }
                else
                {
                    slider.value = 0;
                }
                listCoolUp.Add(slider);
            }
        }
    }

    /// <summary>
    /// Same level-then-slider-then-charge order as bullet speed, for the cool-down stat.
    /// </summary>
    private void OnClickCoolUp()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickLevelAttribute", 1f);
        Singleton.Instance.m_GameDataMgr.m_CoolUpLevel += 1;
        listCoolUp[Singleton.Instance.m_GameDataMgr.m_CoolUpLevel-1].value = 1;
        Singleton.Instance.m_GameDataMgr.m_Coin -= TableMgr.Instance.GetWeaponCoolUpParam(Singleton.Instance.m_GameDataMgr.m_CoolUpLevel).Cost;
        InitCoolUp();
        InitBtnState();
    }

    private void OnClickMaxCoolUp()
    {

    }

    /// <summary>
    /// Same build-once slider row as the other stats, driven by ArmorLevel; in addition, each
    /// slider's child named Fill gets a TweenColor going from opaque white to white at alpha
    /// 100/255 over 0.5 seconds.
    /// </summary>
    private void InitArmor()
    {
        if (listArmor.Count <= 0)
        {
            listArmorLevelUp = TableMgr.Instance.GetArmorLevelUpParamAll();
            for (int i = 0; i < listArmorLevelUp.Count-1; i++)
            {
                GameObject obj = Gutil.InstanceGameObject("UI/Attribute/AttributeItem", Grid_Armor.gameObject);
                Slider slider = obj.GetComponent<Slider>();
                if (i < Singleton.Instance.m_GameDataMgr.ArmorLevel)
                {
                    slider.value = 1;
                }
                else
                {
                    slider.value = 0;
                }
                Image fillImg = Gutil.FindChirdInParent("Fill", obj.transform).GetComponent<Image>();
                TweenColor color = fillImg.gameObject.AddComponent<TweenColor>();
                color.begin = Color.white;
                color.end = new Color(1,1,1, 100f/255f);
                color.time = 0.5f;

                listArmor.Add(slider);
            }
        }
      
    }

    /// <summary>
    /// Costs no coins: the click stamps the current time into AddShieldTimeCount and, if the SDK
    /// reports the Revive ad available for that stamp, shows it at once. The armor level changes
    /// only later, in AdMoiveEndCallBack.
    /// </summary>
    private void OnClickArmor()
    {
        AddShieldTimeCount = TimeUtil.GetNowTimeFrom1970();
        if (Singleton.Instance.m_GSdk.AdAvailable("Revive", AddShieldTimeCount))
        {
            Singleton.Instance.m_GSdk.DisplayAd("Revive", AddShieldTimeCount);
        }
        
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickLevelAttribute", 1f);
    }

    /// <summary>
    /// Reads param as a JSON string and acts only on the Revive site, so a finished EarnEnergy ad
    /// from the coin bar does not raise armor. The level rises by one and the slider at the new
    /// level minus one fills, as with the coin-bought stats.
    /// </summary>
    private void AdMoiveEndCallBack(int id, object param)
    {
        var json = (string)param;
        AdsitData data = JsonUtility.FromJson<AdsitData>(json);
       if(data!=null && data.adSite =="Revive")
        {
                Singleton.Instance.m_GameDataMgr.ArmorLevel +=1;
                listArmor[Singleton.Instance.m_GameDataMgr.ArmorLevel-1].value = 1;
                InitArmor();
                InitBtnState();
        }
    }
    /// <summary>
    /// Answer to an availability request: the ad is shown only when the reply is for Revive and
    /// carries the stamp of the latest armor click, so replies to older clicks or to the query in
    /// Init are ignored.
    /// </summary>
    private void AdRequestCallBack(int id, object param)
    {
        var json = (string)param;
        AdsitData data = JsonUtility.FromJson<AdsitData>(json);
        if (data != null && data.adSite == "Revive" && data.adReqTime == AddShieldTimeCount)
        {
            Singleton.Instance.m_GSdk.DisplayAd("Revive", AddShieldTimeCount);
        }
    }
    private void OnClickMaxArmor()
    {

    }
}
