/*
 * Pickup that switches to scattering bullets when touched. It registers EndEffect so the item
 * controller restores single-line bullets after ContinueTime.
 */
using UnityEngine;

public class ItemScatteringLine : ItemBase
{
    public override void DoEffect()
    {
        Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.ScatteringLine;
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
