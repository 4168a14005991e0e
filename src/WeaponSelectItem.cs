/*
 * Shows one weapon as a list entry. Init renders the weapon model through its own camera render
 * target into this entry's image. Clicking, or dragging close to the view's name label, makes this
 * entry the WeaponView's selected item. Init must run first, since ShowSelect and the click
 * handler use what it sets up.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSelectItem : MonoBehaviour
{
    Image spr_Select;
    RawImage tex_Weapon;
    Button btn_Item;

    WeaponView m_WeaponView;

    CameraRenderTex m_CameraRenderTex;

    public WeaponItem.Param m_WeaponItemParam { get; set; }

    public void Init(WeaponView weaponView,WeaponItem.Param param,int index)
    {
        m_WeaponView = weaponView;
        m_WeaponItemParam = param;
        spr_Select=Gutil.FindChirdInParent("spr_Select", transform).GetComponent<Image>();
        tex_Weapon=Gutil.FindChirdInParent("tex_Weapon", transform).GetComponent<RawImage>();
        // The index is passed on to the render camera setup, so each entry gets its own camera
        // render.
        m_CameraRenderTex = Gutil.CreateCamerRender(weaponView.m_WeaponUI.gameObject, index).GetComponent<CameraRenderTex>();

        GameObject go= Gutil.InstanceGameObject("Item/"+ m_WeaponItemParam.Path, m_CameraRenderTex.GetPos());
        go.AddComponent<RotationObj>();
        Gutil.FindChirdInParent("Item_Conver", go.transform).SetActive(false);

        tex_Weapon.texture = m_CameraRenderTex.GetRenderTex();
        btn_Item = gameObject.GetComponent<Button>();
        btn_Item.onClick.AddListener(OnClickItem);
    }

    void OnClickItem()
    {
        m_WeaponView.m_SelectItem=this;
        m_WeaponView.m_WeaponUI.MoveToWeapon(m_WeaponItemParam.Id);
    }

    public void ShowSelect(bool state)
    {
        spr_Select.gameObject.SetActive(state);
    }

    void Update()
    {
    }

    public void OnDrag()
    {
        // Selection needs x strictly within 165 of the label's x; a label at 500 accepts 336 to
        // 664, exclusive.
        if (transform.position.x > m_WeaponView.lbl_WeaponName.transform.position.x-165 )
        {
            if (transform.position.x < m_WeaponView.lbl_WeaponName.transform.position.x+165)
            {
                m_WeaponView.m_SelectItem = this;
            }
        }
    }
}
