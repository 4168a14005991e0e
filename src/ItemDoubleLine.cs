/*
 * Pickup that switches to double-line bullets when touched. It registers EndEffect with the item
 * controller, which restores single-line bullets after the item's ContinueTime.
 */
using UnityEngine;

public class ItemDoubleLine : ItemBase
{
    public override void DoEffect()
    {
        Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.DoubleLine;
        Singleton.Instance.m_GameMgr.m_ItemControl.SetContinue(EndEffect, m_WeaponParam);
    }

    void EndEffect()
    {
        Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Line;
    }

    public override void Remove()
    {
        Singleton.Instance.m_GameMgr.m_ItemControl.RemoveItem(this);
    }
}
