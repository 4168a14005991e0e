using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class NoAdsTests : GameTest
{
    /// <summary>
    /// The state before any grant, for tests that start with 100 coins: not subscribed, no bonus
    /// coins and weapon 4 still locked.
    /// </summary>
    private static void AssertNotGranted()
    {
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Assert.Equal(100, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(0, PlayerPrefs.GetInt("WeaponUnLock4"));
    }

    [Fact]
    public void TheOfferFromTheMenuShowsTheDailyCoinsAndAnUnpaidPurchaseGrantsNothing()
    {
        Pref(PrefsKey.Coin, 100);
        Assert.Contains("lbl_CoinReward: +20000 EVERYDAY", Start("click btn_Setting", "click btn_NoAds", "show"));
        // No paid purchase was set up, so the store declines and the offer stays open.
        Assert.Contains("OnPurchaseFailed", Run("click btn_Free"));
        Assert.True(Open("NoAdsUI"));
        string shown = Run("click btn_Close", "click btn_Setting", "show");
        Assert.False(Open("NoAdsUI"));
        Assert.Contains("[btn_NoAds]", shown);
        AssertNotGranted();
    }

    [Fact]
    public void APaidPurchaseFromTheSkinScreenSubscribesGrantsTheRewardsAndRedrawsIt()
    {
        Pref(PrefsKey.Coin, 100);
        // Set up before Start; the store pays the first purchase made, whenever that comes.
        TestStore.PayNextPurchase("no_ads");
        Assert.Contains("[btn_RoleUnLockNoAds]", Start("click btn_Skin", "click btn_RoleUp", "show"));
        string shown = Run("click btn_RoleUnLockNoAds", "click btn_Free", "show");
        Assert.Contains("Receipt is valid", shown);
        Assert.False(Open("NoAdsUI"));
        Assert.DoesNotContain("btn_RoleUnLockNoAds", shown);
        Assert.Contains("[btn_RoleSelectSkin]", shown);
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        Assert.Equal(1, PlayerPrefs.GetInt("WeaponUnLock4"));
        Assert.Equal(1, PlayerPrefs.GetInt("RoleSkinUnLock1011"));
        // 100 saved coins plus the 20000 daily reward.
        Assert.Equal(20100, PlayerPrefs.GetInt("Coin"));
        Assert.NotEmpty(PlayerPrefs.GetString("NoAdsRewardData"));
    }

    [Fact]
    public void OnlyANoAdsReceiptWhileTheOfferIsOpenGrantsTheSubscription()
    {
        Pref(PrefsKey.Coin, 100);
        // The next purchase is paid, but its receipt names a different product.
        TestStore.PayNextPurchase("coins_pack");
        Start("click btn_Setting", "click btn_NoAds");
        Assert.Contains("Invalid receipt data", Run("click btn_Free"));
        Assert.True(Open("NoAdsUI"));
        AssertNotGranted();

        // The store's answer comes after the offer screen closed.
        Run("click btn_Close");
        TestStore.PayNextPurchase("no_ads");
        // Buys directly with no offer open; the paid no_ads receipt then grants nothing.
        Singleton.Instance.GetComponent<IAPManager>().myBuy();
        AssertNotGranted();

        TestStore.PayNextPurchase("no_ads");
        // A valid purchase with the offer open closes the offer and drops its button from
        // settings.
        string shown = Run("click btn_Setting", "click btn_NoAds", "click btn_Free", "click btn_Setting", "show");
        Assert.False(Open("NoAdsUI"));
        Assert.DoesNotContain("btn_NoAds", shown);
        Assert.Equal(20100, PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void AnOwnedSubscriptionAtStartMeansNoAdsAndTheDailyCoinsOnceADay()
    {
        // The guide may show here, yet an owned subscription keeps it, the launch ad and the
        // banners away.
        PlayerPrefs.DeleteKey(PrefsKey.IsNoAdsGuide.ToString());
        Pref(PrefsKey.IsGdpr, 1);
        Pref(PrefsKey.Coin, 100);
        TestStore.SetOwned("no_ads");
        string printed = Start("wait 1.5", "show");
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        Assert.Equal(20100, PlayerPrefs.GetInt("Coin"));
        Assert.DoesNotContain("--Launch", printed);
        Assert.DoesNotContain("IninBanner", printed);
        Assert.DoesNotContain("Ad shown", printed);
        Assert.DoesNotContain("btn_Next", printed);

        // The next start, the same day, still owned.
        Reset();
        TestStore.SetOwned("no_ads");
        Start("wait 0.1");
        Assert.Equal(1, PlayerPrefs.GetInt("NoAds"));
        // Coins stay at 20100, because the daily coins are not paid twice in one day.
        Assert.Equal(20100, PlayerPrefs.GetInt("Coin"));

        // No longer owned: not subscribed, banners again.
        Assert.Contains("Ad shown: Banner", Restart("wait 1.5"));
        // Coins granted earlier stay.
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Assert.Equal(20100, PlayerPrefs.GetInt("Coin"));
    }

    [Fact]
    public void TheGuideShowsOnceAtTheFirstStartAndLeadsToTheOffer()
    {
        PlayerPrefs.DeleteKey(PrefsKey.IsNoAdsGuide.ToString());
        Pref(PrefsKey.IsGdpr, 1);
        // With consent given and the guide unseen, the first start shows the ads, opens the
        // guide's first page and saves that the guide was shown.
        string printed = Start("wait 1.5");
        Assert.Contains("Ad shown: Launch", printed);
        Assert.Contains("Ad shown: Banner", printed);
        Assert.Equal(0, PlayerPrefs.GetInt("NoAds"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsNoAdsGuide"));
        Assert.True(Open("NoAdsGuidePage1UI"));

        Run("click btn_Next");
        Assert.False(Open("NoAdsGuidePage1UI"));
        Assert.True(Open("NoAdsGuidePage2UI"));
        Run("click btn_Next");
        Assert.False(Open("NoAdsGuidePage2UI"));
        Assert.True(Open("NoAdsGuidePage3UI"));
        // Next on the third page opens the offer.
        Assert.Contains("lbl_CoinReward: +20000 EVERYDAY", Run("click btn_Next", "show"));
        Assert.False(Open("NoAdsGuidePage3UI"));

        // The saved IsNoAdsGuide keeps the guide from showing after a restart.
        Assert.DoesNotContain("btn_Next", Restart("wait 0.1", "show"));
    }

    [Fact]
    public void TheAdTestPanelShowsEachCompletedAdUntilClosed()
    {
        Start("wait 0.1");
        // The ad test panel is opened directly through the UI manager.
        Singleton.Instance.m_UIMgr.Show(ViewName.SdkTest, new SdkView());
        // Only the start of the completed ad's JSON is checked; the request time that follows is
        // not.
        Assert.Contains("lbl_Ads: {\"adSite\":\"EarnEnergy\",\"adReqTime\":", Run("click btn_AddCoinAds", "wait 0.1", "show"));
        Assert.Contains("DisplayAd</color>--", Run("click btn_ShowAd"));
        Run("click btn_Close");
        Assert.False(Open("SdkTest"));
    }
}
