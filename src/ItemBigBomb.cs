/*
 * Pickup that launches a big bomb from the player's position when touched, then returns itself to
 * the pool.
 */
using UnityEngine;

public class ItemBigBomb : ItemBase
{
    public override void DoEffect()
    {
        Singleton.Instance.m_GameMgr.m_ItemControl.BuildBigBomb(m_WeaponParam);
    }

    public override void Remove()
    {
        Singleton.Instance.m_GameMgr.m_ItemControl.RemoveItem(this);
    }
}
