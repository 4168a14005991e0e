/*
 * Spawns, pools and updates pickups, times the current weapon effect and moves launched bombs
 * forward. Active items are listed by type in dicItem. RemoveItem moves them into dicItemCatch and
 * parks them at x 10000, and GetItem reuses a pooled item before instantiating a new prefab from
 * the weapon item table. OnUpdate advances every active item, then the effect timer, then both
 * bombs. Only one timed effect is held at a time: a new SetContinue replaces the previous end
 * action without running it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemControl : MonoBehaviour
{
    /// <summary>
    /// Items currently in play, listed by type. A type's entry is removed once its list empties.
    /// </summary>
    private Dictionary<ItemType, List<ItemBase>> dicItem = new Dictionary<ItemType, List<ItemBase>>();
    /// <summary>
    /// Removed items waiting for reuse, listed by type. A list is dropped when GetItem empties it.
    /// </summary>
    private Dictionary<ItemType, List<ItemBase>> dicItemCatch = new Dictionary<ItemType, List<ItemBase>>();
    /// <summary>
    /// Seconds since the last SetContinue call.
    /// </summary>
    float continueTimer;
    private WeaponItem.Param m_CurWeaponItem;
    GameObject m_SmallBomb;
    GameObject m_BigBomb;
    /// <summary>
    /// Bomb travel in units per second along +z. Unlike items, bombs are not scaled by game speed.
    /// </summary>
    float bombSpeed = 10;

    /// <summary>
    /// Gives a 20% chance to spawn one pickup per call.
    /// </summary>
    public void RepeatBuildItem()
    {
        if (IsCreateItem())
        {
            BuildItem();
        }
    }

    public void BuildItem()
    {
        ItemType itemType = GetItemType();
        ItemBase item = GetItem(itemType);
        item.transform.localPosition = GetItemPos();
    }

    ItemType GetItemType()
    {
        ItemType itemType = ItemType.None;

        // Integer arguments select the int overload, so the result is a whole number from 0 to 99.
        // 0–29 gives DoubleLine, 30–59 Scattering, 60–79 Laser and 80–99 Armor; for example 75
        // picks Laser. Every value is covered, so None is never returned.
        float randNumber = UnityEngine.Random.Range(0, 100);

        //30%三道火炎，30%扩散火炎，20%激光炮，20%防护盾
        if (randNumber >= 0 && randNumber < 30f)
        {
            itemType = ItemType.BulletDoubleLine;
        }
        else if (randNumber >= 30 && randNumber < 60)
        {
            itemType = ItemType.ScatteringLine;
        }
        else if(randNumber >= 60 && randNumber < 80)
        {
            itemType = ItemType.Laser;
        }
        else if (randNumber >= 80)
        {
            itemType = ItemType.Armor;
        }

        return itemType;
    }

    bool IsCreateItem()
    {
        // A whole number from 0 to 99, so values 0–19 give exactly 20 chances in 100.
        float randNumber = UnityEngine.Random.Range(0, 100);
        //20%创建道具
        if (randNumber < 20)
        {
            return true;
        }
        return false;
    }

    Vector3 GetItemPos()
    {
        Vector3 pos = Vector3.zero;

        // The int overload excludes its maximum, so x is a whole number from -3 to 2, while y is
        // any float from 0.5 to 5.
        pos = new Vector3(UnityEngine.Random.Range(-3, 3), UnityEngine.Random.Range(0.5f, 5), 0);

        return pos;
    }

    public void OnUpdate()
    {
        if (dicItem != null && dicItem.Count > 0)
        {
            // The loop walks a copy of the keys, because an item's OnUpdate can call Remove, which
            // deletes a dictionary entry and would break enumeration of the live collection.
            List<ItemType> list = new List<ItemType>(dicItem.Keys);
            foreach (var item in list)
            {
                if (dicItem.ContainsKey(item))
                {
                    // An exception while updating a type's items ends that type's loop for this
                    // frame and does not propagate.
                    try
                    {
                        for (int j = 0; j < dicItem[item].Count; j++)
                        {
                            dicItem[item][j].OnUpdate();
                        }
                    }
                    catch (System.Exception)
                    {
                    }
                }
            }
        }

        ContinueUpdate();
        SmallBombUpdata();
        BigBombUpdata();
    }

    /// <summary>
    /// 生成道具
    /// </summary>
    /// <returns></returns>
    ItemBase GetItem(ItemType itemType)
    {
        ItemBase itemBase = null;
        //判断缓存里是否存在这个道具
        if (dicItemCatch.ContainsKey(itemType) && dicItemCatch[itemType].Count > 0)
        {
            // Takes the oldest pooled item and drops the list once it is empty, so the ContainsKey
            // test reflects real availability.
            itemBase = dicItemCatch[itemType][0];
            dicItemCatch[itemType].RemoveAt(0);
            if (dicItemCatch[itemType].Count <= 0)
            {
                dicItemCatch.Remove(itemType);
            }
        }
        else
        {
            // A new item needs a table row for the type; its Path selects the prefab under Item/.
            WeaponItem.Param weaponItemParam = TableMgr.Instance.GetWeaponItemParam((int)itemType);

            GameObject obj = Gutil.InstanceGameObject("Item/" + weaponItemParam.Path, gameObject);

            // itemType must be one of the cases below, because any other type leaves itemBase null
            // and the following lines throw.
            switch (itemType)
            {
                case ItemType.BulletDoubleLine:
                    itemBase = obj.AddComponent<ItemDoubleLine>();
                    itemBase.m_WeaponParam = weaponItemParam;
                    break;
                case ItemType.ScatteringLine:
                    itemBase = obj.AddComponent<ItemScatteringLine>();
                    itemBase.m_WeaponParam = weaponItemParam;
                    break;
                case ItemType.Laser:
                    itemBase = obj.AddComponent<ItemLaser>();
                    itemBase.m_WeaponParam = weaponItemParam;
                    break;
                // In this mapping None creates the small-bomb pickup.
                case ItemType.None:
                    itemBase = obj.AddComponent<ItemSmallBomb>();
                    itemBase.m_WeaponParam = weaponItemParam;
                    break;
                case ItemType.BigBomb:
                    itemBase = obj.AddComponent<ItemBigBomb>();
                    itemBase.m_WeaponParam = weaponItemParam;
                    break;
                case ItemType.Armor:
                    itemBase = obj.AddComponent<ItemArmor>();
                    itemBase.m_WeaponParam = weaponItemParam;
                    break;
                case ItemType.ShockWave:
                    itemBase = obj.AddComponent<ItemShockWave>();
                    itemBase.m_WeaponParam = weaponItemParam;
                    break;
            }
        }

        // Pooled and new items alike come back at scale 2, at the origin and active; the caller
        // places them afterwards.
        itemBase.transform.localScale = new Vector3(2, 2, 2);
        itemBase.transform.localPosition = Vector3.zero;
        itemBase.gameObject.SetActive(true);

        if (dicItem.ContainsKey(itemType))
        {
            dicItem[itemType].Add(itemBase);
        }
        else
        {
            List<ItemBase> list = new List<ItemBase>();
            list.Add(itemBase);
            dicItem.Add(itemType, list);
        }

        return itemBase;
    }

    /// <summary>
    /// The item is looked up by its table Id, so it leaves the list GetItem put it in only when
    /// that Id equals the requested type. It is pooled even if it was never found active.
    /// </summary>
    public void RemoveItem(ItemBase item)
    {
        if (dicItem.ContainsKey(item.GetItemType()))
        {
            dicItem[item.GetItemType()].Remove(item);
            if (dicItem[item.GetItemType()].Count <= 0)
            {
                dicItem.Remove(item.GetItemType());
            }
        }

        if (dicItemCatch.ContainsKey(item.GetItemType()))
        {
            dicItemCatch[item.GetItemType()].Add(item);
        }
        else
        {
            List<ItemBase> list = new List<ItemBase>();
            list.Add(item);
            dicItemCatch.Add(item.GetItemType(), list);
        }

        // Parked far away instead of deactivated. GetItem reactivates and repositions it on reuse.
        item.transform.localPosition = new Vector3(10000, 0, 0);
    }

    System.Action m_EndAction;

    /// <summary>
    /// 设置道具生效时间
    /// </summary>
    /// <param name="endAction"></param>
    /// <param name="weaponParam"></param>
    public void SetContinue(System.Action endAction, WeaponItem.Param weaponParam)
    {
        m_EndAction = endAction;
        m_CurWeaponItem = weaponParam;
        continueTimer = 0;
    }

    /// <summary>
    /// Uses Time.deltaTime, not game speed, so an effect with ContinueTime 10 ends about 10 s after
    /// pickup even at speed 4.
    /// </summary>
    void ContinueUpdate()
    {
        if (m_CurWeaponItem != null)
        {
            continueTimer += Time.deltaTime;
            if (continueTimer >= m_CurWeaponItem.ContinueTime)
            {
                if (m_EndAction != null)
                {
                    m_EndAction();
                }
                // Clearing the param stops the timer until the next SetContinue call.
                m_CurWeaponItem = null;
            }
        }
    }

    /// <summary>
    /// Launched from the player's position with its Item_Conver child hidden. The SmallBomb tag is
    /// what EnemyObstacle matches. Only the latest bomb is referenced, so an earlier one stops
    /// being moved.
    /// </summary>
    public void BuildSmallBomb(WeaponItem.Param weaponParam)
    {
        m_SmallBomb = Gutil.InstanceGameObject("Item/" + weaponParam.Path, Singleton.Instance.m_GameMgr.gameObject);
        Gutil.FindChirdInParent("Item_Conver", m_SmallBomb.transform).SetActive(false);
        m_SmallBomb.transform.localPosition = Singleton.Instance.m_GameMgr.m_Player.transform.localPosition;
        m_SmallBomb.tag = GameTag.SmallBomb;
    }

    void SmallBombUpdata()
    {
        if (m_SmallBomb != null)
        {
            m_SmallBomb.transform.localPosition += new Vector3(0, 0, 1) * Time.smoothDeltaTime * bombSpeed;

            // Destroyed once it passes local z 50, which ends the update because Unity's == then
            // reports the reference as null.
            if (m_SmallBomb.transform.localPosition.z > 50)
            {
                Destroy(m_SmallBomb);
            }
        }
    }

    public void BuildBigBomb(WeaponItem.Param weaponParam)
    {
        m_BigBomb = Gutil.InstanceGameObject("Item/" + weaponParam.Path, Singleton.Instance.m_GameMgr.gameObject);
        Gutil.FindChirdInParent("Item_Conver", m_BigBomb.transform).SetActive(false);
        m_BigBomb.transform.localPosition = Singleton.Instance.m_GameMgr.m_Player.transform.localPosition;
        m_BigBomb.transform.localScale = new Vector3(2, 2, 2);
        m_BigBomb.transform.localEulerAngles = new Vector3(0, 180, 0);
        // The BigBomb component gives two lives, and each obstacle hit spends one.
        m_BigBomb.AddComponent<BigBomb>();
        m_BigBomb.tag = GameTag.BigBomb;
    }

    /// <summary>
    /// The bomb can also be destroyed by its BigBomb component; Unity's overloaded null check then
    /// stops this update.
    /// </summary>
    void BigBombUpdata()
    {
        if (m_BigBomb != null)
        {
            m_BigBomb.transform.localPosition += new Vector3(0, 0, 1) * Time.smoothDeltaTime * bombSpeed;

            if (m_BigBomb.transform.localPosition.z > 50)
            {
                Destroy(m_BigBomb);
            }
        }
    }

    /// <summary>
    /// Applies an effect directly from a table row by its Id, without a pickup, using the same
    /// actions as the item subclasses. Timed weapons revert to Line through SetContinue.
    /// </summary>
    public void ShowItem(WeaponItem.Param weaponItemParam)
    {
        switch ((ItemType)weaponItemParam.Id)
        {
            case ItemType.BulletDoubleLine:
                Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.DoubleLine;
                SetContinue(() => { Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Line; }, weaponItemParam);
                break;
            case ItemType.ScatteringLine:
                Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.ScatteringLine;
                SetContinue(() => { Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Line; }, weaponItemParam);
                break;
            case ItemType.Laser:
                Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Laser;
                SetContinue(() => { Singleton.Instance.m_GameMgr.m_BulletControl.m_BulletType = BulletType.Line; }, weaponItemParam);
                break;
            case ItemType.None:
                Singleton.Instance.m_GameMgr.m_ItemControl.BuildSmallBomb(weaponItemParam);
                break;
            case ItemType.BigBomb:
                Singleton.Instance.m_GameMgr.m_ItemControl.BuildBigBomb(weaponItemParam);
                break;
            case ItemType.Armor:
                Singleton.Instance.m_GameMgr.m_Player.BuildArmor(weaponItemParam);
                break;
            case ItemType.ShockWave:
                Singleton.Instance.m_GameMgr.m_EnemyControl.DestoryRowEnemy();
                break;
        }
    }
}
