/// <summary>
/// Event identifiers, numbered upward from 10001 so that each name maps to a distinct integer.
/// </summary>
public enum EventName
{
    //Global
    UpdateCoin = 10001,
    GameDistance,
    GameShootUpdate,
    GameScore,
    GameLife,
    GameSpeedPress,
    UpdatePlayerSkin,
    UpdateBulletSkin,
    MusicUpdate,
    AdMoiveEnd,
    AdClose,  
    AdClick,
    AdImpressed,
    AdRequestCallBack,
    BuySubscriptionSucess
}
