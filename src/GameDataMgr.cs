/*
 * Keeps the player's progress, settings, unlocks and ad counters in Unity PlayerPrefs, with one
 * backing field per property, through the shared Singleton's PlayerPrefsMgr. Coin, high score,
 * high distance, game count, skin ids and weapon id are cached and reread from prefs only while
 * the cached value is 0. The toggle, flag and upgrade-level properties reread prefs on every get.
 * Setters write through to prefs at once, and the coin, music and skin setters also dispatch
 * events so listeners can refresh. Skin and weapon unlock flags and ad-view counters bypass
 * PlayerPrefsMgr and use PlayerPrefs directly, with string keys built from a prefix and an id.
 */
using System;
using UnityEngine;

public class GameDataMgr
{
    private int coin;
    public int m_Coin
    {
        get
        {
            // Zero doubles as "not loaded yet", so a stored balance of 0 is reread from prefs on
            // every get until a nonzero value is held.
            if (coin == 0)
            {
                coin = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.Coin);
            }

            return coin;
        }
        set
        {
            // Setting the value it already holds, e.g. 50 over 50, returns here, so neither the
            // prefs write nor the UpdateCoin event happens.
            if (coin == value)
            {
                return;
            }
            coin = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.Coin,coin);
            // Listeners get a null payload and must read m_Coin themselves to see the new balance.
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateCoin,null);
        }
    }

    private int highScore;
    public int m_HighScore
    {
        get
        {
            if (highScore == 0)
            {
                highScore = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.HighScore);

            }
            return highScore;
        }
        set
        {
            if (highScore == value)
            {
                return;
            }
            highScore = value;
            // No event is sent for a new high score, and the getter's zero-means-unloaded rule
            // applies here as it does for coin.
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.HighScore,highScore);
        }
    }

    private float highDistance;

    public float m_HighDistance
    {
        get
        {
            if (highDistance == 0)
            {
                highDistance = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsFloat(PrefsKey.HighDistance);
            }

            return highDistance;
        }
        set
        {
            // Unlike coin and high score, there is no equality check, so every assignment writes
            // prefs even when the value is unchanged.
            highDistance = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.HighDistance,highDistance);
        }
    }

    private int gameTimes;

    public int m_GameTimes
    {
        get
        {
            if (gameTimes == 0)
            {
                gameTimes = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.GameTimes);
            }
            return gameTimes;
        }
        set
        {
            gameTimes = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.GameTimes,gameTimes);
        }
    }

    private bool musicOpen = true;

    public bool m_MusicOpen
    {
        get
        {
            // The fallback of 1 means music is on when the key was never stored, and the field is
            // only the last value read.
            musicOpen = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.Music,1) == 1;
            return musicOpen;
        }
        set
        {
            musicOpen = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.Music,musicOpen ? 1: 0);
            Singleton.Instance.m_EventMgr.DisEvent(EventName.MusicUpdate,null);
        }
    }
    
    
    private bool soundOpen = true;

    public bool m_SoundOpen
    {
        get
        {
            soundOpen = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.Sound,1) == 1;
            return soundOpen;
        }
        set
        {
            soundOpen = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.Sound,soundOpen ? 1: 0);

        }
    }
    
    private bool mobleOpen = true;

    public bool m_MobleOpen
    {
        get
        {
            mobleOpen =  Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.MobelShake,1) == 1;
            return mobleOpen;
        }
        set
        {
            mobleOpen = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.MobelShake,mobleOpen ? 1: 0);
        }
    }
    
    private bool autoShoot = true;

    public bool m_AutoShoot
    {
        get
        {
            autoShoot = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.AutoShoot,1) == 1;
            return autoShoot;
        }
        set
        {
            autoShoot = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.AutoShoot,autoShoot ? 1: 0);
        }
    }

    private bool isGdpr;

    public bool m_IsGdpr
    {
        get
        {
            // With no fallback given, a key never stored reads as 0, so GDPR and the flags below
            // start out false.
            isGdpr =  Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.IsGdpr) == 1;
            return isGdpr;
        }
        set
        {
            isGdpr = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.IsGdpr,isGdpr ? 1: 0);
        }
    }


    private bool isNoAds;

    public bool m_IsNoAds
    {
        get
        {
            isNoAds = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.NoAds) == 1;
            return isNoAds;
        }
        set
        {
            isNoAds = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.NoAds,isNoAds ? 1: 0);
        }
    }

    /// <summary>
    /// Only held in memory and never written to prefs, so it starts at 0 for each new GameDataMgr.
    /// </summary>
    private int getAdRewardTimes = 0;

    public int m_GetAdRewardTimes
    {
        get { return getAdRewardTimes; }
        set { getAdRewardTimes = value; }
    }

    
    /// <summary>
    /// Returns true when no-ads is off. Otherwise it returns true if today's per-day key is set, or
    /// if the stored claim date's midnight is not earlier than now.
    /// </summary>
    public bool IsGetNoAdsReward()
    {
        if (m_IsNoAds == false)
        {
            return true;
        }

        DateTime now = DateTime.Now;
        TimeData nowDateTime = new TimeData()
        {
            Year = now.Year,
            Mouth = now.Month,
            Day = now.Day
        };
        
        // The JSON text of today's date is used directly as a PlayerPrefs key, and GetNoAdsReward
        // stores 1 under that same text.
        string json = JsonUtility.ToJson(nowDateTime);

        if (PlayerPrefs.GetInt(json,0) == 1)
        {
            return true;
        }
        
        // Holds the JSON of the last day GetNoAdsReward ran; when it is empty, no claim was ever
        // made and the result is false.
        string timeString = PlayerPrefs.GetString(PrefsKey.NoAdsRewardData.ToString(),string.Empty);
        if (string.IsNullOrEmpty(timeString))
        {
            return false;
        }

        TimeData time = JsonUtility.FromJson<TimeData>(timeString);
        // The DateTime is midnight of the stored day. If that day is yesterday, now's ticks are
        // greater and the method returns false. If it is today, the per-day key above has already
        // returned true.
        DateTime lastTime = new DateTime(time.Year,time.Mouth,time.Day);
        if (now.Ticks > lastTime.Ticks)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Writes the claim twice, as the last-claim date and as a 1 under today's own JSON key.
    /// IsGetNoAdsReward then reports true for the rest of that day.
    /// </summary>
    public void GetNoAdsReward()
    {
        DateTime now = DateTime.Now;
        TimeData nowDateTime = new TimeData()
        {
            Year = now.Year,
            Mouth = now.Month,
            Day = now.Day
        };
        string json = JsonUtility.ToJson(nowDateTime);
        PlayerPrefs.SetString(PrefsKey.NoAdsRewardData.ToString(), json);
        PlayerPrefs.SetInt(json,1);
    }
    
    private bool isNoAdsGuide;

    public bool m_IsNoAdsGuide
    {
        get
        {
            isNoAdsGuide = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.IsNoAdsGuide) == 1;
            return isNoAdsGuide;
        }
        set
        {
            isNoAdsGuide = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.IsNoAdsGuide,isNoAdsGuide ? 1: 0);
        }
    }

    private int bulletSpeed;
    public int m_BulletSpeedLevel
    {
        get
        {
            // Bullet speed and power fall back to level 1 when never stored, while cool-down and
            // armor below fall back to 0.
            bulletSpeed = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.BulletSpeed, 1);
            return bulletSpeed;
        }
        set
        {
            bulletSpeed = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.BulletSpeed,bulletSpeed);
        }
    }

    private int bulletPower;
    public int m_BulletPowerLevel
    {
        get
        {
            bulletPower = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.BulletPower, 1);
            return bulletPower;
        }
        set
        {
            bulletPower = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.BulletPower,bulletPower);
        }
    }

    private int coolUp;
    public int m_CoolUpLevel
    {
        get
        {
            coolUp = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.CoolUp);
            return coolUp;
        }
        set
        {
            coolUp = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.CoolUp,coolUp);
        }
    }

    private int armor;

    public int ArmorLevel
    {
        get
        {
            // Read on every get, and Player decrements it when armor absorbs a hit, so lost armor
            // stays lost in prefs across runs.
            armor = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.Armor);
            return armor;
        }
        set
        {
            armor = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.Armor,armor);
        }
    }
    
    private int roleSkinId;

    public int m_RoleSkinId
    {
        get
        {
            // The first load also marks skin 1001 unlocked, so the default skin counts as owned
            // whether or not the stored id is 1001.
            if (roleSkinId == 0)
            {
                roleSkinId = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.RoleSkin,1001);
                SetRoleSkinUnLock(1001);
            }

            return roleSkinId;
        }
        set
        {
            roleSkinId = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.RoleSkin,roleSkinId);
            // Player subscribes to UpdatePlayerSkin and rebuilds its model on this event.
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdatePlayerSkin,null);
        }
    }

    /// <summary>
    /// Type 0 is free. Type 1 unlocks once the ad-view count reaches RoleSkinPrice, e.g. 3 views
    /// against a price of 3. Type 2 needs the stored unlock flag. Any other type follows m_IsNoAds.
    /// </summary>
    public bool IsRoleSkinUnLock(RoleSkin.Param roleSkinParam)
    {
        //先判断广告
        if (roleSkinParam.Type == 0)
        {
            return true;
        }else if (roleSkinParam.Type == 1)
        {
            //判断
            int adsTimes = GetRoleSkinAdsTimes(roleSkinParam.RoleId);
            if (adsTimes >= roleSkinParam.RoleSkinPrice)
            {
               
              return true;
            }
            else
            {
                return false;
            }
        } else if (roleSkinParam.Type == 2)
        {
            bool state = PlayerPrefs.GetInt("RoleSkinUnLock" + roleSkinParam.RoleId) == 1;
            return state;
        }
        
        return m_IsNoAds;
    }

    public void SetRoleSkinUnLock(int roleId)
    {
        PlayerPrefs.SetInt("RoleSkinUnLock" + roleId,1);
    }

    public int GetRoleSkinAdsTimes(int roleId)
    {
        // The enum is concatenated as its member name, so role 1003 reads the key
        // "RoleskinSeeAdsTimes_1003", defaulting to 0.
        return PlayerPrefs.GetInt(PrefsKey.RoleskinSeeAdsTimes + "_" + roleId);
    }

    public void SetRoleSkinAdsTimes(int roleId)
    {
        // Each call adds one view to the stored count rather than setting a given number.
        int nums = GetRoleSkinAdsTimes(roleId);
        nums++;
        PlayerPrefs.SetInt(PrefsKey.RoleskinSeeAdsTimes + "_" + roleId,nums);
    }
    
    private int bulletSkinId;

    public int m_BulletSkinId
    {
        get
        {
            if (bulletSkinId == 0)
            {
                // As with role skins, the first load falls back to bullet skin 1 and marks it
                // unlocked.
                bulletSkinId = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.BulletSkin,1);
                SetBulletSkinUnLock(1);
            }
            return bulletSkinId;
        }
        set
        {
            bulletSkinId = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.BulletSkin,bulletSkinId);
            Singleton.Instance.m_EventMgr.DisEvent(EventName.UpdateBulletSkin,null);
        }
    }


    public bool IsBulletSkinUnLock(int bulletSkinId)
    {
        bool state = PlayerPrefs.GetInt("BulletSkinUnLock" + bulletSkinId) == 1;
        return state;
    }

    public void SetBulletSkinUnLock(int bulletSkinId)
    {
        PlayerPrefs.SetInt("BulletSkinUnLock" + bulletSkinId,1);
    }


    private int weaponId;

    public int m_WeaponId
    {
        get
        {
            if (weaponId == 0)
            {
                // With no fallback, a never-stored weapon id stays 0 and is reread from prefs on
                // each get.
                weaponId = Singleton.Instance.m_PlayerPrefsMgr.GetPrefsInt(PrefsKey.WeaponId);
            }

            return weaponId;
        }
        set
        {
            weaponId = value;
            Singleton.Instance.m_PlayerPrefsMgr.SetPrefs(PrefsKey.WeaponId,weaponId);
        }
    }

    /// <summary>
    /// UnLockType 0 is free, and 1 unlocks once the weapon's ad views reach Value. Every other type
    /// needs the stored "WeaponUnLock" flag.
    /// </summary>
    public bool IsWeaponUnLock(WeaponItem.Param weaponItemParam)
    {
        //先判断广告
        if (weaponItemParam.UnLockType == 0)
        {
            return true;
        }else if (weaponItemParam.UnLockType == 1)
        {
            //判断
            int adsTimes = GetWeaponAdsTimes(weaponItemParam.Id);
            if (adsTimes >= weaponItemParam.Value)
            {
               
              return true;
            }
            else
            {
                return false;
            }
        }

        bool state = PlayerPrefs.GetInt("WeaponUnLock" + weaponItemParam.Id) == 1;
        return state;
    }

    public void SetWeaponUnLock(int weaponId)
    {
        PlayerPrefs.SetInt("WeaponUnLock" + weaponId,1);
    }
    
    public int GetWeaponAdsTimes(int weaponId)
    {
        return PlayerPrefs.GetInt(PrefsKey.WeaponSeeAdsTimes + "_" + weaponId);
    }

    public void SetWeaponAdsTimes(int weaponId)
    {
        int nums = GetWeaponAdsTimes(weaponId);
        nums++;
        PlayerPrefs.SetInt(PrefsKey.WeaponSeeAdsTimes + "_" + weaponId,nums);
    }


    private bool IsLoginTutorail;

    public bool m_IsLoginTutorail
    {
        get
        {
            // Both tutorial flags use literal string keys rather than PrefsKey, so
            // PlayerPrefsMgr.DeletePrefs cannot clear them, though DeleteAll does.
            IsLoginTutorail = PlayerPrefs.GetInt("IsLoginTutorail") == 1;
            return IsLoginTutorail;
        }
        set
        {
            IsLoginTutorail = value;
            PlayerPrefs.SetInt("IsLoginTutorail",IsLoginTutorail ? 1 : 0);
        }
    }
    
   private bool IsAttributeTutorail;

   public bool m_IsAttributeTutorail
   {
       get
       {
           IsAttributeTutorail = PlayerPrefs.GetInt("IsAttributeTutorail") == 1;
           return IsAttributeTutorail;
       }
       set
       {
           IsAttributeTutorail = value;
           PlayerPrefs.SetInt("IsAttributeTutorail",IsAttributeTutorail ? 1 : 0);
       }
   }

}
