/*
 * Plays seeded games to the end and checks the result screen: when it opens, the revive and
 * reward-ad offers with their timers, how coins are banked, and how often the interstitial and the
 * no-ads offer appear. StartAndDie and Die advance game time in 0.1 second steps until the
 * game-over sound prints. Later waits time the result from that moment. Game state is read from
 * the GameMgr on the singleton. The last tests cover the menu's coin-bar ad, whose count-up adds a
 * fifth of the coins.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ResultTests : GameTest
{
    private static GameMgr Game { get { return Singleton.Instance.m_GameMgr; } }

    /// <summary>Starts a seeded game and plays it until the last life goes.</summary>
    private static void StartAndDie()
    {
        // A fixed seed makes the run repeat the same way each time.
        Random.InitState(7);
        Start();
        Die();
    }

    private static void Die(string first = "click btn_Start")
    {
        string printed = Run(first);
        // Takes up to 3000 steps of 0.1 seconds, which is 300 seconds of game time. Only the
        // latest step's output is searched, so the loop stops on the step that prints the
        // game-over sound.
        for (int i = 0; i < 3000 && !printed.Contains("Sound GameFaild"); i++)
        {
            printed = Run("wait 0.1");
        }
        Assert.Contains("Sound GameFaild", printed);
    }

    private static bool HasLine(string shown, string line)
    {
        // Whole-line match, so "lbl_Score: 12" does not pass for "lbl_Score: 123".
        return shown.Split('\n').Contains(line);
    }

    [Fact]
    public void TheResultOpensASecondAfterTheLastLifeWithTheRunsScoreAndDistance()
    {
        StartAndDie();
        // 0.8 seconds after death the result is not open yet; by 1.1 seconds it is.
        Run("wait 0.8");
        Assert.False(Open("ResultUI"));
        string shown = Run("wait 0.3", "show");
        Assert.True(Open("ResultUI"));
        Assert.Contains("[btn_Pause]", shown);
        // The labels show the score cast to int and the distance with no decimals.
        string score = ((int)Game.m_Score).ToString();
        Assert.True(HasLine(shown, "lbl_Score: " + score));
        Assert.True(HasLine(shown, "lbl_Distance: " + Game.m_Distance.ToString("f0")));
        Assert.Equal(1, PlayerPrefs.GetInt("GameTimes"));
        Assert.Contains("ChangeSiteVisibility", shown);
    }

    [Fact]
    public void TheReviveAdGoesOnWithTheRunAndASecondDeathGoesStraightToTheReward()
    {
        StartAndDie();
        // The test below keeps the revive offer up 5.9 seconds after death but not 6.1, so it runs
        // about five seconds from the result's opening at about one second. At 2.1 seconds about
        // 1.1 of 5 has passed, and the circle fill is near 0.78.
        string shown = Run("wait 1.1", "wait 1", "show");
        Assert.Contains("[btn_Relife]", shown);
        Assert.DoesNotContain("[btn_Double]", shown);
        float fill = Find<Image>("spr_Circle").fillAmount;
        Assert.InRange(fill, 0.7f, 0.85f);
        float distance = Game.m_Distance;
        float score = Game.m_Score;

        Assert.Contains("Ad shown: Revive", Run("click btn_Relife", "wait 0.01"));
        // The countdown does not move while the revive ad is being answered.
        Assert.Equal(fill, Find<Image>("spr_Circle").fillAmount);
        string played = Run("wait 0.02", "wait 1", "show");
        Assert.False(Open("ResultUI"));
        Assert.Equal(GameState.Gaming, Game.m_GameState);
        Assert.DoesNotContain("GameFaild", played);
        Assert.Contains("lbl_Life: 1", played);
        // The run goes on from where it ended, with one life and a growing distance.
        Assert.InRange(Game.m_Distance, distance + 1, distance + 100);
        Assert.True(Game.m_Score >= score);

        // The Revive ad is used up: the result asks for one (request time 0) and ignores the answer.
        Die("wait 0.1");
        // After the second death the result offers the reward ad at once.
        shown = Run("wait 1.1", "wait 0.5", "show");
        Assert.DoesNotContain("[btn_Relife]", shown);
        Assert.Contains("[btn_Double]", shown);
        Assert.DoesNotContain("Ad shown", shown);
        Assert.True(Open("ResultUI"));
        // GameTimes counts each result shown, the revived run included.
        Assert.Equal(2, PlayerPrefs.GetInt("GameTimes"));
    }

    [Fact]
    public void TheRewardAdMultipliesTheScoreByFourOnceAndMainBanksIt()
    {
        Pref(PrefsKey.Coin, 100);
        StartAndDie();
        Run("wait 1.1");
        int score = (int)Game.m_Score;
        Assert.True(score > 0);

        // Main on the revive offer moves on to the reward offer, which shows the run's score as
        // the reward.
        string shown = Run("click btn_Main", "show");
        Assert.Contains("[btn_Double]", shown);
        Assert.DoesNotContain("[btn_Relife]", shown);
        Assert.True(Open("ResultUI"));
        Assert.Equal(score.ToString(), Find<Text>("lbl_Reward").text);

        Assert.Contains("Ad shown: DoubleEnergy", Run("click btn_Double", "wait 0.1"));
        Assert.Equal((score * 4).ToString(), Find<Text>("lbl_Reward").text);
        // The reward ad hides its button, so a second tap finds nothing and the reward stays at
        // four times.
        Assert.Contains("no active object named btn_Double", Run("click btn_Double", "wait 0.1"));
        Assert.Equal((score * 4).ToString(), Find<Text>("lbl_Reward").text);

        // The first game's result: the Playing ad loaded at the start is not shown.
        shown = Run("click btn_Main", "wait 0.1", "show");
        // The multiplied reward is added to the 100 saved coins.
        Assert.Equal(100 + score * 4, PlayerPrefs.GetInt("Coin"));
        Assert.False(Open("ResultUI") || Open("GamePlayUI"));
        Assert.Contains("[btn_Start]", shown);
        Assert.DoesNotContain("Ad shown: Playing", shown);
        Assert.Equal(GameState.Begin, Game.m_GameState);
    }

    [Fact]
    public void UntouchedTheReviveThenTheRewardOfferRunOut()
    {
        Pref(PrefsKey.Coin, 100);
        StartAndDie();
        int score = (int)Game.m_Score;
        // The revive offer is still there 5.9 seconds after death; by 6.1 seconds the reward offer
        // has replaced it.
        Assert.Contains("[btn_Relife]", Run("wait 1.1", "wait 4.8", "show"));
        Assert.Contains("[btn_Double]", Run("wait 0.2", "show"));
        Assert.DoesNotContain("[btn_Relife]", Run("show"));

        // The reward timer drains the upper bar first, then the lower, each over about 2.5
        // seconds. The upper is half drained at 1.25 seconds and the lower 2.5 seconds later, and
        // the offer is gone after 1.4 seconds more.
        Run("wait 1.25");
        Assert.InRange(Find<Image>("spr_Di_Up").fillAmount, 0.4f, 0.55f);
        Assert.Equal(1, Find<Image>("spr_Di_Down").fillAmount);
        Assert.NotNull(Find<Image>("spr_Double").sprite);
        Run("wait 2.5");
        Assert.Equal(0, Find<Image>("spr_Di_Up").fillAmount);
        Assert.InRange(Find<Image>("spr_Di_Down").fillAmount, 0.4f, 0.55f);
        Assert.DoesNotContain("[btn_Double]", Run("wait 1.4", "show"));

        Run("click btn_Main");
        // Left untouched, only the run's score is banked, with no multiplier.
        Assert.Equal(100 + score, PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void TheInterstitialShowsOnlyEveryThirdGame()
    {
        // Starting from 3 games, the next three are games 4, 5 and 6, and only the sixth, a
        // multiple of three, shows the Playing ad. The first Main leaves the revive offer and the
        // second returns to the menu.
        Pref(PrefsKey.GameTimes, 3);
        StartAndDie();
        Assert.DoesNotContain("Ad shown", Run("wait 1.1", "click btn_Main", "click btn_Main", "wait 0.1"));
        Die();
        Assert.DoesNotContain("Ad shown", Run("wait 1.1", "click btn_Main", "click btn_Main", "wait 0.1"));
        Die();
        Assert.Contains("Ad shown: Playing", Run("wait 1.1", "click btn_Main", "click btn_Main", "wait 0.1"));
        Assert.Equal(6, PlayerPrefs.GetInt("GameTimes"));
    }

    [Fact]
    public void EveryTwelfthGameTheNoAdsOfferOpensOverTheResult()
    {
        // The twelfth game opens the offer on top of the result.
        Pref(PrefsKey.GameTimes, 11);
        StartAndDie();
        string shown = Run("wait 1.1", "show");
        Assert.True(Open("ResultUI"));
        Assert.Contains("lbl_CoinReward: +20000 EVERYDAY", shown);
    }

    [Fact]
    public void ASubscriberGetsNeitherTheNoAdsOfferNorTheInterstitial()
    {
        // Owned at start: the twelfth game still counts but brings neither the offer nor the
        // interstitial.
        UnityEngine.Purchasing.TestStore.SetOwned("no_ads");
        Pref(PrefsKey.GameTimes, 11);
        StartAndDie();
        string shown = Run("wait 1.1", "show", "click btn_Main", "click btn_Main", "wait 0.1");
        Assert.Equal(12, PlayerPrefs.GetInt("GameTimes"));
        Assert.DoesNotContain("lbl_CoinReward", shown);
        Assert.DoesNotContain("AdAvailable</color>--Playing", shown);
    }

    [Fact]
    public void TheCoinBarAdCountsTheCoinsUpByAFifthAndHidesItsButton()
    {
        // An ad worth a fifth of 1000 coins. One second in, the label shows 1.1K while 1000 is
        // still saved. At the end 1200 is shown and saved, and the button is hidden, on the
        // attribute screen too.
        Pref(PrefsKey.Coin, 1000);
        Assert.Contains("Ad shown: EarnEnergy", Start("wait 0.1", "click btn_AddCoinAds"));
        Run("wait 1");
        Assert.Equal("GetCoinAni", Find<Animation>("lbl_Coin").m_Playing);
        Assert.Equal("1.1K", Find<Text>("lbl_Coin").text);
        Assert.Equal(1000, PlayerPrefs.GetInt("Coin"));
        string shown = Run("wait 1.1", "show");
        Assert.Contains("lbl_Coin: 1.2K", shown);
        Assert.DoesNotContain("btn_AddCoinAds", shown);
        Assert.Equal(1200, PlayerPrefs.GetInt("Coin"));

        shown = Run("click btn_Attribute", "show");
        Assert.Contains("lbl_Coin: 1.2K", shown);
        Assert.DoesNotContain("btn_AddCoinAds", shown);
    }

    [Fact]
    public void TheCoinBarAdKeepsCoinsGainedDuringItsCountUp()
    {
        Pref(PrefsKey.Coin, 1000);
        // A paid no-ads purchase during the count-up adds its 20000 at once. The count-up's 200
        // then lands on top, giving 21200, not 1200.
        TestStore.PayNextPurchase("no_ads");
        Start("wait 0.1", "click btn_AddCoinAds", "wait 1", "click btn_Setting", "click btn_NoAds", "click btn_Free");
        Assert.Equal(21000, PlayerPrefs.GetInt("Coin"));
        Assert.Contains("lbl_Coin: 21.2K", Run("wait 1.1", "show"));
        Assert.Equal(21200, PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void TheCoinBarAdRewardsOnceUntilARunEnds()
    {
        Pref(PrefsKey.Coin, 1000);
        Random.InitState(7);
        Start("wait 0.1", "click btn_AddCoinAds", "wait 2.2");
        // Leaving a run through pause does not bring the button back; it returns only after a
        // death and its result.
        Assert.DoesNotContain("btn_AddCoinAds", Run("click btn_Start", "click btn_Pause", "click btn_Main", "wait 0.1", "show"));
        Die();
        Assert.Contains("[btn_AddCoinAds]", Run("wait 1.1", "click btn_Main", "click btn_Main", "wait 0.1", "show"));
    }
}
