/// <summary>
/// Screen identifiers that the UI manager uses to show or close views.
/// </summary>
public enum ViewName
{
    Base,
    login,
    GamePlay,
    Pause,
    Result,
    Attribute,
    Skin,
    Weapon,
    HighScore,
    Reward,
    Gdpr,
    NoAds,
    NoAdsPage1,
    NoAdsPage2,
    NoAdsPage3,
    Exit,
    SdkTest,
}
