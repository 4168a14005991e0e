/*
 * Shared pickup behaviour. OnUpdate, called by the item controller, scrolls the item toward the
 * player at the current enemy speed and removes it 10 units behind the player. A collider tagged
 * Player triggers DoEffect and then Remove, and the subclasses override both.
 */
using UnityEngine;

public abstract class ItemBase : MonoBehaviour
{
    public WeaponItem.Param m_WeaponParam;
    public ItemType m_ItemType;

    public virtual void OnUpdate()
    {
        transform.localPosition += new Vector3(0, 0, -1) * Time.smoothDeltaTime * Singleton.Instance.m_GameMgr.m_EnemySpeed;
        if (transform.position.z < Singleton.Instance.m_GameMgr.m_Player.transform.position.z - 10)
        {
            Remove();
        }
    }

    public virtual void DoEffect()
    {
        Debug.Log("DoEffect");
    }

    public virtual void Remove()
    {

    }

    public virtual ItemType GetItemType()
    {
        // The type comes from the table row Id, so item pooling depends on that Id matching an
        // ItemType value.
        return (ItemType)m_WeaponParam.Id;
    }

    private void OnTriggerEnter(Collider other)
    {
        //碰撞到玩家
        if (other.tag == "Player")
        {
            Debug.Log(GetItemType());
            DoEffect();
            Remove();
        }
    }
}
