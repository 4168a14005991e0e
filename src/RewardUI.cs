/*
 * Shows a reward popup for either energy or a new weapon. Init is called right after the component
 * is added; it finds the child widgets, shows the matching panel and, for a weapon, films a
 * spinning model through a render-texture camera onto a RawImage. Update plays the background
 * frames and closes the Reward view on any key press.
 */
using UnityEngine;
using UnityEngine.UI;
public class RewardUI : MonoBehaviour
{
    private RewardView m_View;
    private Image spr_Bg;
    private Text lbl_Title;
    private GameObject m_Energy;
    private Text lbl_Energy;
    private GameObject m_Weapon;
    private RawImage spr_Weapon;
    private Text lbl_Weapon;

    private RewardType m_RewardType;
    private int m_Value;

    private CameraRenderTex m_CameraRenderTex;
  
    private float timer;

    private int frameCount = 0;

    private bool isRevert;
    public void Init(RewardView rewardView, RewardType rewardType, int value)
    {
        m_View = rewardView;
        m_RewardType = rewardType;
        m_Value = value;
        // The widgets must be found before the panels below are toggled.
        InitRely();
        m_Weapon.SetActive(m_RewardType == RewardType.Weapon);
        m_Energy.SetActive(m_RewardType == RewardType.Energy);
        if (m_RewardType == RewardType.Energy)
        {
            lbl_Title.text = "ENERGY！";
            lbl_Energy.text = m_Value.ToString();
        }
        else if (m_RewardType == RewardType.Weapon)
        {
            lbl_Title.text = "NEW WEAPON！";
            m_CameraRenderTex = Gutil.CreateCamerRender(gameObject, 10).GetComponent<CameraRenderTex>();
            var weaponParam  = TableMgr.Instance.GetWeaponItemParam(value);
            // The weapon model is parented to the camera's Pos child and spun by RotationObj, and
            // its Item_Conver child is hidden before the texture is shown.
            GameObject weaponObj = Gutil.InstanceGameObject("Item/"+weaponParam.Path, m_CameraRenderTex.GetPos());
            weaponObj.AddComponent<RotationObj>();
            Gutil.FindChirdInParent("Item_Conver", weaponObj.transform).SetActive(false);
            spr_Weapon.texture = m_CameraRenderTex.GetRenderTex();
            lbl_Weapon.text = weaponParam.Name;
        }
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    private void InitRely()
    {
        lbl_Title = Gutil.FindChirdInParent("lbl_Title", transform).GetComponent<Text>();
        m_Energy = Gutil.FindChirdInParent("Energy", transform);
        lbl_Energy = Gutil.FindChirdInParent("lbl_Energy", transform).GetComponent<Text>();
        m_Weapon = Gutil.FindChirdInParent("Weapon", transform);
        spr_Weapon = Gutil.FindChirdInParent("spr_Weapon", transform).GetComponent<RawImage>();
        lbl_Weapon = Gutil.FindChirdInParent("lbl_Weapon", transform).GetComponent<Text>();
        spr_Bg = Gutil.FindChirdInParent("spr_Bg", transform).GetComponent<Image>();
    }

    private void Update()
    {
        timer += Time.smoothDeltaTime;

        if (timer >= 0.03333333333f)
        {
            timer = 0;
            if (!isRevert)
            {
                frameCount++;
                // The frames climb once from 1 to 39 and then hold at 39, because isRevert only
                // stops the count; the sprite is still reloaded on every tick.
                if (frameCount >= 39)
                {
                    isRevert = true;
                }
            }
            // The frame number is padded to two digits after "00", so frame 7 loads
            // "new_weapon_or_energy0007".
            spr_Bg.sprite = Gutil.GetUISpriteByPath("Sprite/NewWeapon/new_weapon_or_energy00" + frameCount.ToString().PadLeft(2,'0'));

        }
        

        // Any key or mouse button pressed this frame closes the popup through the UI manager.
        if (Input.anyKeyDown)
        {
            Back();
        }
    }
    /// <summary>
    /// 返回游戏
    /// </summary>
    private void Back()
    {
        Singleton.Instance.m_MusicMgr.PlayerSoundNormal();
        Singleton.Instance.m_UIMgr.CloseView(ViewName.Reward);
    }
}
