/*
 * Drives the in-game weapon item button: it builds a preview of the equipped weapon in a render
 * texture and gates the button behind a cooldown. The cooldown timer lives on the game manager, so
 * this component advances it each frame while the state is Gaming and resets it when the item is
 * used. The cooldown overlay shows the fraction of time left. GamePlayView adds this component and
 * calls Init, which also loads the weapon data.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class GamePlayUI : MonoBehaviour
{
    GamePlayView m_View;

    Button btn_UseItem;
    RawImage spr_ItemIcon;
    Image spr_ItemCd;


    WeaponItem.Param m_CurWeaponItem;
    bool m_IsCanUse = false;
    /// <summary>
    /// Cooldown length in seconds, worked out once in InitData from the weapon and the cool-up
    /// level.
    /// </summary>
    float cdTime = 0;

    public void Init(GamePlayView view)
    {
        m_View = view;

        btn_UseItem = Gutil.FindChirdInParent("btn_UseItem", transform).GetComponent<Button>();
        btn_UseItem.onClick.AddListener(OnClickUseItem);

        spr_ItemIcon = Gutil.FindChirdInParent("spr_ItemIcon", transform).GetComponent<RawImage>();
        spr_ItemCd = Gutil.FindChirdInParent("spr_ItemCd", transform).GetComponent<Image>();

        InitData();
    }

    void InitData()
    {
        m_CurWeaponItem = TableMgr.Instance.GetWeaponItemParam(Singleton.Instance.m_GameDataMgr.m_WeaponId);

        var weaponCoolParam = TableMgr.Instance.GetWeaponCoolUpParam(Singleton.Instance.m_GameDataMgr.m_CoolUpLevel);

        // CoolUp scales the time down, e.g. CoolTime 10 with CoolUp 0.2 gives 8 seconds.
        cdTime = m_CurWeaponItem.CoolTime*(1-weaponCoolParam.CoolUp);
        // The weapon model is placed at the render camera's position, and that camera's texture
        // becomes the button icon.
        var cameraRT = Gutil.CreateCamerRender(gameObject, 0).GetComponent<CameraRenderTex>();

        var item = Gutil.InstanceGameObject("Item/" + m_CurWeaponItem.Path, cameraRT.GetPos());
        item.AddComponent<RotationObj>();
        Gutil.FindChirdInParent("Item_Conver", item.transform).SetActive(false);

        spr_ItemIcon.texture = cameraRT.GetRenderTex();
    }

    void OnClickUseItem()
    {
        // Guards against clicks landing before Update has marked the cooldown finished.
        if (!m_IsCanUse)
            return ;
        Singleton.Instance.m_GameMgr.m_ItemControl.ShowItem(m_CurWeaponItem);
        // Resetting the shared timer starts the next cooldown.
        Singleton.Instance.m_GameMgr.m_GameItemTimer = 0;
    }
    void Update()
    {
        // Outside Gaming, for example while paused, the timer is frozen and the button keeps its
        // last state.
        if (Singleton.Instance.m_GameMgr.m_GameState != GameState.Gaming)
            return ;
        Singleton.Instance.m_GameMgr.m_GameItemTimer += Time.deltaTime;
        if(Singleton.Instance.m_GameMgr.m_GameItemTimer >= cdTime)
        {
            btn_UseItem.interactable = true;
            m_IsCanUse = true;
            spr_ItemCd.fillAmount =0;
        }
        else
        {
            btn_UseItem.interactable = false;
            // Overlay shrinks as time passes, e.g. cdTime 8 with timer 2 gives (8-2)/8 = 0.75.
            spr_ItemCd.fillAmount = (cdTime - Singleton.Instance.m_GameMgr.m_GameItemTimer)/cdTime;
            m_IsCanUse = false;

        }
    }
}
