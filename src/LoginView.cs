/*
 * Builds and drives the main menu: Init instantiates the LoginUI prefab under the UI manager's
 * canvas, binds every button to a handler, and then fills in state from the shared GameDataMgr. It
 * sets the settings icons, renders the current role skin and weapon into RawImages through
 * offscreen cameras, lights notice badges when coins cover an unlock or upgrade, and may start the
 * tutorial. The settings handlers flip GameDataMgr flags and swap icons in place. The navigation
 * handlers close this view before showing the next one, and Exit destroys the whole instantiated
 * hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoginView : ViewBase
{
    public override void Init()
    {
        // The LoginUI component is added to the fresh instance, so every later lookup searches
        // under m_LoginUI.transform and Exit can remove all of it by destroying one object.
        m_LoginUI = Gutil.InstanceGameObject("UI/LoginUI", Singleton.Instance.m_UIMgr.GetCanvas().gameObject).AddComponent<LoginUI>();

        // Every button and image has to be looked up before the Init* calls below, because
        // InitSetting, InitSkin, InitWeapon and InitNotice read these fields directly.
        btn_Setting = Gutil.FindChirdInParent("btn_Setting", m_LoginUI.transform).GetComponent<Button>();
        btn_Setting.onClick.AddListener(OnClickSetting);
        // m_Setting is stored as a GameObject rather than a Button, because OnClickSetting shows
        // and hides it as a panel.
        m_Setting = Gutil.FindChirdInParent("Setting", m_LoginUI.transform);

        btn_Music = Gutil.FindChirdInParent("btn_Music", m_LoginUI.transform).GetComponent<Button>();
        btn_Music.onClick.AddListener(OnClickMusic);

        btn_Sound = Gutil.FindChirdInParent("btn_Sound", m_LoginUI.transform).GetComponent<Button>();
        btn_Sound.onClick.AddListener(OnClickSound);

        btn_MobleShake = Gutil.FindChirdInParent("btn_MobleShake", m_LoginUI.transform).GetComponent<Button>();
        btn_MobleShake.onClick.AddListener(OnClickMobleShake);

        btn_AutoShoot = Gutil.FindChirdInParent("btn_AutoShoot", m_LoginUI.transform).GetComponent<Button>();
        btn_AutoShoot.onClick.AddListener(OnClickAutoShoot);

        btn_NoAds = Gutil.FindChirdInParent("btn_NoAds", m_LoginUI.transform).GetComponent<Button>();
        btn_NoAds.onClick.AddListener(OnClickNoAds);

        btn_Gdpr = Gutil.FindChirdInParent("btn_Gdpr", m_LoginUI.transform).GetComponent<Button>();
        btn_Gdpr.onClick.AddListener(OnClickGdpr);


        btn_Start = Gutil.FindChirdInParent("btn_Start", m_LoginUI.transform).GetComponent<Button>();
        btn_Start.onClick.AddListener(OnClickStart);

        btn_Attribute= Gutil.FindChirdInParent("btn_Attribute", m_LoginUI.transform).GetComponent<Button>();
        btn_Attribute.onClick.AddListener(OnClickAttribute);

        btn_Skin = Gutil.FindChirdInParent("btn_Skin", m_LoginUI.transform).GetComponent<Button>();
        btn_Skin.onClick.AddListener(OnClickSkin);
        tex_Skin = Gutil.FindChirdInParent("tex_Skin", m_LoginUI.transform).GetComponent<RawImage>();

        btn_Weapon = Gutil.FindChirdInParent("btn_Weapon", m_LoginUI.transform).GetComponent<Button>();
        btn_Weapon.onClick.AddListener(OnClickWeapon);
        tex_Weapon = Gutil.FindChirdInParent("tex_Weapon", m_LoginUI.transform).GetComponent<RawImage>();

        btn_HighScore = Gutil.FindChirdInParent("btn_HighScore", m_LoginUI.transform).GetComponent<Button>();
        btn_HighScore.onClick.AddListener(OnClickHighScore);

        SkinNotice = Gutil.FindChirdInParent("SkinNotice", m_LoginUI.transform).GetComponent<Image>();
        AttributeNotice = Gutil.FindChirdInParent("AttributeNotice", m_LoginUI.transform).GetComponent<Image>();
        WeaponNotice = Gutil.FindChirdInParent("WeaponNotice", m_LoginUI.transform).GetComponent<Image>();

        // The second argument is passed as true to Gutil.CreateCoinBarUI, which is not shown here.
        Gutil.CreateCoinBarUI(m_LoginUI.gameObject, true);

        // Order matters: the settings icons need the buttons found above, and InitSkin and
        // InitWeapon need tex_Skin and tex_Weapon to exist before they assign render textures.
        InitSetting();
        InitSkin();
        InitWeapon();
        InitNotice();
        InitTutorail();

        // The music manager is initialised only after the UI is built, and it runs again each time
        // a new LoginView is shown, such as from PauseView.
        Singleton.Instance.m_MusicMgr.Init();

        Singleton.Instance.m_GSdk.ChangeSiteVisibility("Banner", 1);

    }

    /// <summary>
    /// Renders the equipped role skin into tex_Skin. It loads the prefab named by the skin table's
    /// RolePath under the camera rig's anchor, then moves that anchor per skin id to frame the
    /// model.
    /// </summary>
    private void InitSkin()
    {
        // The second argument (0 here, 1 in InitWeapon) is the only difference between the two
        // rigs this view creates.
        GameObject cameraRenderObj = Gutil.CreateCamerRender(m_LoginUI.gameObject, 0);
        CameraRenderTex cameraRenderTex = cameraRenderObj.GetComponent<CameraRenderTex>();

        RoleSkin.Param roleSkinParam = TableMgr.Instance.GetRoleSkinParam(Singleton.Instance.m_GameDataMgr.m_RoleSkinId);
        GameObject skinObj = Gutil.InstanceGameObject("Player/PlayerSkin/"+roleSkinParam.RolePath, cameraRenderTex.GetPos());
        // Per-skin anchor offsets. For example, id 1008 sits at (0.08, 0.1, 0.7), nearer than
        // most, while 1002 to 1004 share (0, 0.2, 1.8). Any id not listed, including a new table
        // entry, falls back to (0, 0, 1.2), the same offset as 1001.
        switch (roleSkinParam.RoleId)
        {
            case 1001:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0, 1.2f);
                break;
            case 1002:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0.2f, 1.8f);
                break;
            case 1003:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0.2f, 1.8f);
                break;
            case 1004:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0.2f, 1.8f);
                break;
            case 1005:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0.1f, 1.2f);
                break;
            case 1006:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0.2f, 1.4f);
                break;
            case 1007:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0.05f, 1.4f);
                break;
            case 1008:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0.08f, 0.1f, 0.7f);
                break;
            case 1009:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0, 1.4f);
                break;
            case 1010:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0.05f, 1.4f);
                break;
            default:
                cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0, 1.2f);
                break;
        }
        // The tilt goes on the skin model itself, not on the anchor, so it applies the same way
        // whatever offset the switch chose.
        skinObj.transform.localEulerAngles = new Vector3(-40, -30, 0);

        tex_Skin.texture = cameraRenderTex.GetRenderTex();
    }
    /// <summary>
    /// Renders the equipped weapon into tex_Weapon through a second camera rig. The anchor distance
    /// is fixed at 1.5, and only the model's rotation varies by weapon id.
    /// </summary>
    private void InitWeapon()
    {
        GameObject cameraRenderObj = Gutil.CreateCamerRender(m_LoginUI.gameObject, 1);
        CameraRenderTex cameraRenderTex = cameraRenderObj.GetComponent<CameraRenderTex>();

        WeaponItem.Param WeaponParam = TableMgr.Instance.GetWeaponItemParam(Singleton.Instance.m_GameDataMgr.m_WeaponId);
        GameObject weaponObj = Gutil.InstanceGameObject("Item/" + WeaponParam.Path, cameraRenderTex.GetPos());
        // The child named Item_Conver is hidden on this preview copy. It must exist in every
        // weapon prefab, or FindChirdInParent's result is dereferenced here.
        Gutil.FindChirdInParent("Item_Conver", weaponObj.transform).SetActive(false);
        cameraRenderTex.GetPos().transform.localPosition = new Vector3(0, 0, 1.5f);

        // Weapons 1 and 2 are stood up by 90 degrees on X. Every other id keeps the rotation its
        // prefab already has.
        switch (WeaponParam.Id)
        {
            case 1:
                weaponObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                break;
            case 2:
                weaponObj.transform.localEulerAngles = new Vector3(90, 0, 0);
                break;
            default:
                break;
        }

        tex_Weapon.texture = cameraRenderTex.GetRenderTex();
    }

    /// <summary>
    /// Badges are only ever switched on here; nothing in this view switches them off, so their
    /// inactive state comes from the prefab.
    /// </summary>
    private void InitNotice()
    {
        if (IsShowSkinNotice())
        {
            SkinNotice.gameObject.SetActive(true);
        }

        if (IsShowWeaponNotice())
        {
            WeaponNotice.gameObject.SetActive(true);
        }
        if (IsShowAttributeNotice())
        {
            AttributeNotice.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// Returns true at the first locked item the player can already afford. Role skins are checked
    /// first, then bullet skins. For example, with 500 coins and a locked skin priced 300 it
    /// returns true, while a locked skin priced 800 is skipped. If every skin is unlocked or too
    /// expensive, it returns false.
    /// </summary>
    private bool IsShowSkinNotice()
    {
        List<RoleSkin.Param> roleSkinList = TableMgr.Instance.GetRoleSkinParamAll();
        for (int i = 0; i < roleSkinList.Count; i++)
        {
            // Role skins are checked for unlock by passing the whole param object, whereas bullet
            // skins below pass only their Id.
            if (!Singleton.Instance.m_GameDataMgr.IsRoleSkinUnLock(roleSkinList[i]) && Singleton.Instance.m_GameDataMgr.m_Coin >= roleSkinList[i].RoleSkinPrice)
            {
                return true;
            }
        }
        List<BulletSkin.Param> bulletSkinList = TableMgr.Instance.GetBulletSkinParamAll();
        for (int i = 0; i < bulletSkinList.Count; i++)
        {
            if (!Singleton.Instance.m_GameDataMgr.IsBulletSkinUnLock(bulletSkinList[i].Id) && Singleton.Instance.m_GameDataMgr.m_Coin >= bulletSkinList[i].Price)
            {
                return true;
            }
        }
        return false;
        
    }
    /// <summary>
    /// Only weapons whose Type is 2 count toward the badge, and their Value field is compared with
    /// the coin total as the price. A locked weapon of any other type never lights the badge.
    /// </summary>
    private bool IsShowWeaponNotice()
    {
        List<WeaponItem.Param> weaponList= TableMgr.Instance.GetWeaponItemAll();
        for (int i = 0; i < weaponList.Count; i++)
        {
            if (!Singleton.Instance.m_GameDataMgr.IsWeaponUnLock(weaponList[i]) && weaponList[i].Type == 2 && Singleton.Instance.m_GameDataMgr.m_Coin >= weaponList[i].Value)
            {
                return true;
            }
        }
        return false; 
    }
    /// <summary>
    /// Looks up the row for the next level of each of the four upgrades (current level + 1) and
    /// returns true as soon as one costs no more than the current coins. For example, at bullet
    /// speed level 3 it reads row 4; if that row's Cost is 200 and the player has 250 coins, it
    /// returns true.
    /// </summary>
    private bool IsShowAttributeNotice()
    {
        BulletSpeedLevelUp.Param bulletSpeedLevelParam = TableMgr.Instance.GetBulletSpeedLevelUpParam(Singleton.Instance.m_GameDataMgr.m_BulletSpeedLevel + 1);
        // A null result skips this upgrade, so a level with no next row never lights the badge.
        if (bulletSpeedLevelParam != null)
        {
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= bulletSpeedLevelParam.Cost)
            {
                return true;
            }
        }
        BulletPowerLevelUp.Param bulletPowerLevelParam = TableMgr.Instance.GetBulletPowerLevelUpParam(Singleton.Instance.m_GameDataMgr.m_BulletPowerLevel + 1);
        if (bulletPowerLevelParam != null)
        {
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= bulletPowerLevelParam.Cost)
            {
                return true;
            }
        }
        WeaponCoolUp.Param WeaponCoolUpParam = TableMgr.Instance.GetWeaponCoolUpParam(Singleton.Instance.m_GameDataMgr.m_CoolUpLevel + 1);
        if (WeaponCoolUpParam != null)
        {
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= WeaponCoolUpParam.Cost)
            {
                return true;
            }
        }
        // Unlike the three levels above, the armor level is read through ArmorLevel rather than an
        // m_-prefixed member.
        ArmorLevelUp.Param ArmorLevelUpParam = TableMgr.Instance.GetArmorLevelUpParam(Singleton.Instance.m_GameDataMgr.ArmorLevel + 1);
        if (ArmorLevelUpParam != null)
        {
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= ArmorLevelUpParam.Cost)
            {
                return true;
            }
        }
        return false;

    }
    /// <summary>
    /// Starts the login tutorial only while m_IsLoginTutorail is false, and only once the player
    /// can afford the upgrade row for bullet speed level 2. With too few coins, the check simply
    /// runs again the next time this view initialises.
    /// </summary>
    private void InitTutorail()
    {
        if (!Singleton.Instance.m_GameDataMgr.m_IsLoginTutorail)
        {
            // Row 2 is read by a fixed number, not from the current level, and the result is used
            // without a null check.
            BulletSpeedLevelUp.Param bulletSpeedLevelParam = TableMgr.Instance.GetBulletSpeedLevelUpParam(2);
            if (Singleton.Instance.m_GameDataMgr.m_Coin >= bulletSpeedLevelParam.Cost)
            {
                m_LoginUI.SetTutorail();
            }

        }
    }

    public override void Exit()
    {
        // Destroying the root also removes the camera-render objects and the coin bar, since they
        // were all created under m_LoginUI.gameObject.
        GameObject.Destroy(m_LoginUI.gameObject);
    }

    #region Setting
    /// <summary>
    /// Sets each settings icon to match the flag stored in GameDataMgr, so the icons reflect saved
    /// state when the menu opens. The NoAds button is hidden once ads have been removed.
    /// </summary>
    private void InitSetting()
    {
        if (Singleton.Instance.m_GameDataMgr.m_MusicOpen)
        {
            btn_Music.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_music_on@2x");
        }
        else
        {
            btn_Music.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_music_off@2x");
        }
        // SetNativeSize resizes the Image to the new sprite's own dimensions, which keeps on and
        // off icons of different sizes from being stretched.
        btn_Music.GetComponent<Image>().SetNativeSize();

        if (Singleton.Instance.m_GameDataMgr.m_SoundOpen)
        {
            btn_Sound.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_sound_on@2x");
        }
        else
        {
            btn_Sound.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_sound_off@2x");
        }
        btn_Sound.GetComponent<Image>().SetNativeSize();

        if (Singleton.Instance.m_GameDataMgr.m_MobleOpen)
        {
            btn_MobleShake.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_vibration_on@2x");
        }
        else
        {
            btn_MobleShake.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_vibration_off@2x");
        }
        btn_MobleShake.GetComponent<Image>().SetNativeSize();

        if (Singleton.Instance.m_GameDataMgr.m_AutoShoot)
        {
            btn_AutoShoot.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_shoot_on@2x");
        }
        else 
        {
            btn_AutoShoot.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_shoot_off@2x");
        }
        btn_AutoShoot.GetComponent<Image>().SetNativeSize();

        if (Singleton.Instance.m_GameDataMgr.m_IsNoAds)
        {
            btn_NoAds.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Opens the settings panel if it is hidden and hides it if it is shown.
    /// </summary>
    private void OnClickSetting()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        if (m_Setting.activeSelf)
        {
            m_Setting.SetActive(false);
        }
        else
        {
            m_Setting.SetActive(true);
        }
    }

    /// <summary>
    /// Flips the stored flag first, then picks the sprite from the new value, so the icon shows the
    /// state after the click. OnClickSound, OnClickMobleShake and OnClickAutoShoot follow the same
    /// pattern for their own flags.
    /// </summary>
    private void OnClickMusic()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_MusicOpen = !Singleton.Instance.m_GameDataMgr.m_MusicOpen;
        if (Singleton.Instance.m_GameDataMgr.m_MusicOpen)
        {
            btn_Music.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_music_on@2x");
        }
        else
        {
            btn_Music.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_music_off@2x");
        }
        btn_Music.GetComponent<Image>().SetNativeSize();
    }

    private void OnClickSound()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_SoundOpen = !Singleton.Instance.m_GameDataMgr.m_SoundOpen;
        if (Singleton.Instance.m_GameDataMgr.m_SoundOpen)
        {
            btn_Sound.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_sound_on@2x");
        }
        else
        {
            btn_Sound.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_sound_off@2x");
        }
        btn_Sound.GetComponent<Image>().SetNativeSize();
    }

    private void OnClickMobleShake()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_MobleOpen = !Singleton.Instance.m_GameDataMgr.m_MobleOpen;
        if (Singleton.Instance.m_GameDataMgr.m_MobleOpen)
        {
            btn_MobleShake.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_vibration_on@2x");
        }
        else
        {
            btn_MobleShake.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_vibration_off@2x");
        }
        btn_MobleShake.GetComponent<Image>().SetNativeSize();
    }

    private void OnClickAutoShoot()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_GameDataMgr.m_AutoShoot = !Singleton.Instance.m_GameDataMgr.m_AutoShoot;
        if (Singleton.Instance.m_GameDataMgr.m_AutoShoot)
        {
            btn_AutoShoot.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_shoot_on@2x");
        }
        else
        {
            btn_AutoShoot.GetComponent<Image>().sprite = Gutil.GetUISprite("home_page_icon_shoot_off@2x");
        }
        btn_AutoShoot.GetComponent<Image>().SetNativeSize();
    }

    private void OnClickNoAds()
    {
        // NoAdsView is built with the parameterless constructor, so m_IsSkin stays false and
        // closing it refreshes only this login view through BackToMe.
        Singleton.Instance.m_UIMgr.Show(ViewName.NoAds, new NoAdsView());
        m_Setting.SetActive(false);
    }

    private void OnClickGdpr()
    {
        Singleton.Instance.m_UIMgr.Show(ViewName.Gdpr, new GdprView());
        m_Setting.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Unlike the other buttons, Start plays the ClickNormal sound directly through PlayerSound
    /// with a second argument of 1, rather than calling PlayerSoundNormal.
    /// </summary>
    private void OnClickStart()
    {
        Singleton.Instance.m_MusicMgr.PlayerSound("ClickNormal", 1);
        // Each navigation button closes the login view before showing its target, so returning to
        // the menu needs a fresh LoginView, as PauseView.OnClickMain creates.
        Singleton.Instance.m_UIMgr.CloseView(ViewName.login);
        Singleton.Instance.m_UIMgr.Show(ViewName.GamePlay, new GamePlayView());
    }

    private void OnClickAttribute()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.login);
        Singleton.Instance.m_UIMgr.Show(ViewName.Attribute, new AttributeView());
    }

    private void OnClickSkin()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.login);
        Singleton.Instance.m_UIMgr.Show(ViewName.Skin, new SkinView());
    }

    private void OnClickWeapon()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.login);
        Singleton.Instance.m_UIMgr.Show(ViewName.Weapon, new WeaponView());
    }

    private void OnClickHighScore()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.login);
        Singleton.Instance.m_UIMgr.Show(ViewName.HighScore, new HighScoreView());
    }

    private void OnClickAddCoinAds()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Debug.Log("AddCoinAds...");
    }

    /// <summary>
    /// Called by NoAdsView when it closes, so the NoAds button disappears right after a purchase.
    /// It only hides the button and never shows it again.
    /// </summary>
    public override void BackToMe()
    {
        
        if (Singleton.Instance.m_GameDataMgr.m_IsNoAds)
        {
            btn_NoAds.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Root component of the instantiated menu, and the search root for every lookup in Init.
    /// </summary>
    private LoginUI m_LoginUI;
    private Button btn_Setting;
    private GameObject m_Setting;

    private Button btn_Music;
    private Button btn_Sound;
    private Button btn_MobleShake;
    private Button btn_AutoShoot;
    private Button btn_NoAds;
    private Button btn_Gdpr;

    private Button btn_Start;
    private Button btn_Attribute;
    private Button btn_Skin;
    /// <summary>
    /// Receives the skin camera's render texture in InitSkin; tex_Weapon below does the same for
    /// the weapon rig.
    /// </summary>
    private RawImage tex_Skin;
    private Button btn_Weapon;
    private RawImage tex_Weapon;
    private Button btn_HighScore;

    /// <summary>
    /// Badges that InitNotice switches on when the matching IsShow* check finds something
    /// affordable.
    /// </summary>
    private Image SkinNotice;
    private Image AttributeNotice;
    private Image WeaponNotice;
}
