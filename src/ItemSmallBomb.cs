/*
 * Pickup that launches a small bomb from the player's position when touched, then returns to the
 * pool.
 */
using UnityEngine;

public class ItemSmallBomb : ItemBase
{
    public override void DoEffect()
    {
        Singleton.Instance.m_GameMgr.m_ItemControl.BuildSmallBomb(m_WeaponParam);
    }

    public override void Remove()
    {
        Singleton.Instance.m_GameMgr.m_ItemControl.RemoveItem(this);
    }
}
