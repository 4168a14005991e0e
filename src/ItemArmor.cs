/*
 * Pickup that builds armor on the player when touched, then returns itself to the item pool.
 */
using UnityEngine;

public class ItemArmor : ItemBase
{
    public override void DoEffect()
    {
        Singleton.Instance.m_GameMgr.m_Player.BuildArmor(m_WeaponParam);
    }

    public override void Remove()
    {
        Singleton.Instance.m_GameMgr.m_ItemControl.RemoveItem(this);
    }
}
