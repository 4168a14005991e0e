/*
 * Compile-time constants for energy gain, spawn chance, ad counts and timings, and coin rewards;
 * C# inlines const values into the code that reads them.
 */
using UnityEngine;

public class GameDefine
{
    //地球加能量
    public const int EarnEnergyAdd = 1200;

    //普遍概率
    public const float EnemyOrObstaclePercent = 75;
    
    //挑战界面下广告界面
    public const int GamingAdTimes = 3;

    //关闭广告奖励
    public const int NoAdsCoinAdd = 20000;

    //banner重复时间
    public const float BlannerRepeatTime = 20;
    
    //关闭广告提示时间
    public const int NoAdsShowRepeaTime = 12;

    //金币奖励
    public const float CoinPercent = 1.0f;
    
    //关闭广告后金币奖励倍数
    public const int AdsCoinRewardTimes = 1;
}
