/// <summary>
/// Storage keys grouped into numeric blocks: account data from 10000, records and loadout from
/// 20000, upgrades from 30000, ad counts from 40001 and settings from 90000.
/// </summary>
public enum PrefsKey
{
    //Login
    Uid = 10000,
    Sex,
    UserName,
    Coin,
    GameTimes,
    NoAds,
    NoAdsRewardData,



    HighScore = 20000,
    HighDistance,

    RoleSkin,
    BulletSkin,

    WeaponId,
    BulletSpeed = 30000,
    BulletPower,
    CoolUp,
    Armor,


    WeaponSeeAdsTimes = 40001,
    RoleskinSeeAdsTimes = 40002,

    //Setting
    Music = 90000,
    Sound,
    MobelShake,
    AutoShoot,

    IsGdpr = 90004,
    IsNoAdsGuide,
};
