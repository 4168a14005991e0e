/*
 * Loads the game's config tables as ScriptableObject assets from Resources/Table and serves their
 * rows by key. Callers reach one shared object through Instance, which creates it on first use,
 * and must call Init once before any getter. Init loads each asset through GetTable and copies the
 * first sheet's rows into a dictionary per table. The armor, bullet power and bullet speed tables
 * are keyed by Level, and the others by Id or RoleId. Single-row getters read those dictionaries,
 * while the ...All getters return the asset's first-sheet list directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class TableMgr
{
    /// <summary>
    /// Created lazily by Instance and never reset, so one set of loaded tables lasts for the whole
    /// run.
    /// </summary>
    private static TableMgr instance;
    private ArmorLevelUp m_ArmorLevelUp;
    private BulletPowerLevelUp m_BulletPowerLevelUp;
    private BulletSpeedLevelUp m_BulletSpeedLevelUp;
    private BulletSkin m_BulletSkin;
    private RoleSkin m_RoleSkin;
    private WeaponItem m_WeaponItem;
    private WeaponCoolUp m_WeaponCoolUp;

    /// <summary>
    /// Filled only by Init; before Init runs, every single-row getter returns null, and a second
    /// Init on the same instance throws on the first repeated key.
    /// </summary>
    private Dictionary<int, ArmorLevelUp.Param> m_DicArmor = new Dictionary<int, ArmorLevelUp.Param>();
    private Dictionary<int, BulletPowerLevelUp.Param> m_DicBulletPower = new Dictionary<int, BulletPowerLevelUp.Param>();
    private Dictionary<int, BulletSpeedLevelUp.Param> m_DicBulletSpeed = new Dictionary<int, BulletSpeedLevelUp.Param>();
    private Dictionary<int, BulletSkin.Param> m_DicBulletSkin = new Dictionary<int, BulletSkin.Param>();
    private Dictionary<int, RoleSkin.Param> m_DicRoleSkin = new Dictionary<int, RoleSkin.Param>();
    private Dictionary<int, WeaponItem.Param> m_DicWeaponItem = new Dictionary<int, WeaponItem.Param>();
    private Dictionary<int, WeaponCoolUp.Param> m_DicWeaponCoolUp = new Dictionary<int, WeaponCoolUp.Param>();
    public TableMgr() { }
    public static TableMgr Instance
    {
        get
        {
            if (null == instance)
            {
                instance = new TableMgr();
            }
            return instance;
        }


    }

    /// <summary>
    /// Needs every asset to load and to hold at least one sheet; a null asset or an empty sheets
    /// list makes the loops below throw, leaving the later dictionaries unfilled.
    /// </summary>
    public void Init()
    {
        Debug.Log("Init Table...............");
        m_ArmorLevelUp = GetTable<ArmorLevelUp>("ArmorLevelUp");
        m_BulletPowerLevelUp = GetTable<BulletPowerLevelUp>("BulletPowerLevelUp");
        m_BulletSpeedLevelUp = GetTable<BulletSpeedLevelUp>("BulletSpeedLevelUp");
        m_WeaponCoolUp = GetTable<WeaponCoolUp>("WeaponCoolUp");
        m_BulletSkin = GetTable<BulletSkin>("BulletSkin");
        m_RoleSkin = GetTable<RoleSkin>("RoleSkin");
        m_WeaponItem = GetTable<WeaponItem>("WeaponItem");

        // Only sheets[0] is indexed and any other sheets are ignored; Dictionary.Add throws
        // ArgumentException if two rows share a key, such as two rows with Level 3.
        for (int i = 0; i < m_ArmorLevelUp.sheets[0].list.Count; i++)
        {
            m_DicArmor.Add(m_ArmorLevelUp.sheets[0].list[i].Level, m_ArmorLevelUp.sheets[0].list[i]);
        }
        for (int i = 0; i < m_BulletPowerLevelUp.sheets[0].list.Count; i++)
        {
            m_DicBulletPower.Add(m_BulletPowerLevelUp.sheets[0].list[i].Level, m_BulletPowerLevelUp.sheets[0].list[i]);
        }
        for (int i = 0; i < m_BulletSpeedLevelUp.sheets[0].list.Count; i++)
        {
            m_DicBulletSpeed.Add(m_BulletSpeedLevelUp.sheets[0].list[i].Level, m_BulletSpeedLevelUp.sheets[0].list[i]);
        }
        for (int i = 0; i < m_WeaponCoolUp.sheets[0].list.Count; i++)
        {
            m_DicWeaponCoolUp.Add(m_WeaponCoolUp.sheets[0].list[i].Id, m_WeaponCoolUp.sheets[0].list[i]);
        }
        for (int i = 0; i < m_BulletSkin.sheets[0].list.Count; i++)
        {
            m_DicBulletSkin.Add(m_BulletSkin.sheets[0].list[i].Id, m_BulletSkin.sheets[0].list[i]);
        }
        for (int i = 0; i < m_RoleSkin.sheets[0].list.Count; i++)
        {
            m_DicRoleSkin.Add(m_RoleSkin.sheets[0].list[i].RoleId, m_RoleSkin.sheets[0].list[i]);
        }
        for (int i = 0; i < m_WeaponItem.sheets[0].list.Count; i++)
        {
            m_DicWeaponItem.Add(m_WeaponItem.sheets[0].list[i].Id, m_WeaponItem.sheets[0].list[i]);
        }



    }
    /// <summary>
    /// Returns null for an unknown key instead of throwing, so callers must check the result; e.g.
    /// with rows for RoleId 1 and 2, key 3 gives null.
    /// </summary>
    public RoleSkin.Param GetRoleSkinParam(int key)
    {
        if (m_DicRoleSkin.ContainsKey(key))
        {
            return m_DicRoleSkin[key];
        }

        return null;
    }

    /// <summary>
    /// Hands out the asset's own first-sheet list, so adding or removing items changes later ...All
    /// results but not the dictionary built at Init.
    /// </summary>
    public List<RoleSkin.Param> GetRoleSkinParamAll()
    {
        return m_RoleSkin.sheets[0].list;
    }
    public BulletSkin.Param GetBulletSkinParam( int key)
    {
        if (m_DicBulletSkin.ContainsKey(key))
        {
            return m_DicBulletSkin[key];
        }

        return null;
    }
    public List<BulletSkin.Param> GetBulletSkinParamAll()
    {
       return  m_BulletSkin.sheets[0].list;
    }

    public BulletSpeedLevelUp.Param GetBulletSpeedLevelUpParam(int level)
    {
        if (m_DicBulletSpeed.ContainsKey(level))
        {
            return m_DicBulletSpeed[level];
        }
        return null;
    }
    public List<BulletSpeedLevelUp.Param> GetBulletSpeedLevelUpParamAll()
    {
        return m_BulletSpeedLevelUp.sheets[0].list;
    }
    public BulletPowerLevelUp.Param GetBulletPowerLevelUpParam(int level)
    {
        if (m_DicBulletPower.ContainsKey(level))
        {
            return m_DicBulletPower[level];
        }
        return null;
    }
    public List<BulletPowerLevelUp.Param> GetBulletPowerLevelUpParamAll()
    {
        return m_BulletPowerLevelUp.sheets[0].list;
    }
    public WeaponCoolUp.Param GetWeaponCoolUpParam(int Id)
    {
        if (m_DicWeaponCoolUp.ContainsKey(Id))
        {
            return m_DicWeaponCoolUp[Id];
        }
        return null;
    }
    public List<WeaponCoolUp.Param> GetWeaponCoolUpParamAll()
    {
        return m_WeaponCoolUp.sheets[0].list;
    }

    /// <summary>
    /// Despite the parameter name, the key is the armor row's Level, as indexed in Init.
    /// </summary>
    public ArmorLevelUp.Param GetArmorLevelUpParam(int Id)
    {
        if (m_DicArmor.ContainsKey(Id))
        {
            return m_DicArmor[Id];
        }
        return null;
    }
    public List<ArmorLevelUp.Param> GetArmorLevelUpParamAll()
    {
        return m_ArmorLevelUp.sheets[0].list;
    }

    public WeaponItem.Param GetWeaponItemParam(int id)
    {
        if (m_DicWeaponItem.ContainsKey(id))
        {
            return m_DicWeaponItem[id];
        }
        return null;
    }
    public List<WeaponItem.Param> GetWeaponItemAll()
    {
        return m_WeaponItem.sheets[0].list;
    }

    public T GetParam<T>(int key) where T : ScriptableObject
    {
        return null;
    }

    /// <summary>
    /// Loads Resources/Table/&lt;path&gt;; for example, "RoleSkin" loads "Table/RoleSkin". The as
    /// cast yields null when no asset exists or its type is not T, and that null is logged and
    /// returned.
    /// </summary>
    public T GetTable<T>(string path) where T : ScriptableObject
    {
        T tb = Resources.Load("Table/" + path) as T;
        if (tb == null)
        {
        Debug.Log("Table Error---------" + path);
            return null;
        }
        return tb;
    }
}
