/*
 * Pickup that calls DestoryRowEnemy on the enemy controller when touched, then returns to the
 * pool.
 */
using UnityEngine;

public class ItemShockWave : ItemBase
{
    public override void DoEffect()
    {
        Singleton.Instance.m_GameMgr.m_EnemyControl.DestoryRowEnemy();
    }

    public override void Remove()
    {
        Singleton.Instance.m_GameMgr.m_ItemControl.RemoveItem(this);
    }
}
