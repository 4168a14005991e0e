/*
 * Drives the attribute (upgrade) screen: level pips, prices, buttons enabled by the coin balance,
 * upgrades saved to PlayerPrefs and used by the next run, armor raised by watching a Revive ad,
 * and the first-time tutorial flags. Pips turns a grid's slider values into a string.
 * TutorialsDone marks both tutorials finished for tests where the tutorial is not under test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UpgradeTests : GameTest
{
    /// <summary>The pips of a grid as a row of 1 (filled) and 0.</summary>
    private static string Pips(string grid)
    {
        string pips = "";
        foreach (Transform pip in GameObject.Find(grid).transform)
        {
            // A float value of 1 or 0 appends "1" or "0". A partial value would append longer text
            // such as "0.5".
            pips += pip.GetComponent<Slider>().value;
        }
        return pips;
    }

    private static void TutorialsDone()
    {
        PlayerPrefs.SetInt("IsLoginTutorail", 1);
        PlayerPrefs.SetInt("IsAttributeTutorail", 1);
    }

    [Fact]
    public void OpensWithPipsPricesAndTheButtonsTheCoinsAllow()
    {
        Pref(PrefsKey.Coin, 100);
        Pref(PrefsKey.BulletSpeed, 3);
        Pref(PrefsKey.BulletPower, 5);
        Pref(PrefsKey.Armor, 1);
        string shown = Start("click btn_Attribute", "show");
        Assert.DoesNotContain("btn_Start", shown);
        Assert.Contains("lbl_Coin: 100", shown);
        Assert.DoesNotContain("btn_AddCoinAds", shown);
        // Speed level 3 fills three of five pips. Armor 1 fills one of three.
        Assert.Equal("11100", Pips("Grid_BulletSpeed"));
        Assert.Equal("11111", Pips("Grid_BulletPower"));
        Assert.Equal("00000", Pips("Grid_CoolUp"));
        Assert.Equal("100", Pips("Grid_Armor"));
        foreach (Transform pip in GameObject.Find("Grid_Armor").transform)
        {
            // Each armor pip has its TweenColor on a child named Fill.
            Assert.Equal("Fill", pip.GetComponentInChildren<TweenColor>().name);
        }
        // Speed level 4 costs 400: shown but off; cooldown level 1 costs 100: exactly covered.
        Assert.Contains("[btn_UpgradeSpeed] off\nlbl_UpgradeSpeed: 400\n", shown);
        Assert.Contains("[btn_UpgradeCoolUp]\nlbl_UpgradeCoolUp: 100\n", shown);
        // Power is at its last level: Max stands in place of the upgrade button.
        Assert.Contains("[btn_MaxPower]", shown);
        Assert.DoesNotContain("btn_UpgradePower", shown);
        Assert.Contains("[btn_UpgradeArmor]", shown);
        Assert.DoesNotContain("btn_MaxArmor", shown);
    }

    [Fact]
    public void UpgradesChargeTheNewLevelsPriceAndTheNextRunUsesThem()
    {
        TutorialsDone();
        Pref(PrefsKey.Coin, 1000);
        string shown = Start("click btn_Attribute", "click btn_UpgradeSpeed", "click btn_UpgradePower", "click btn_UpgradeCoolUp", "show");
        // Rows 2, 2 and 1: 100 + 150 + 100.
        Assert.Equal(650, PlayerPrefs.GetInt("Coin"));
        Assert.Contains("lbl_Coin: 650", shown);
        Assert.Equal(new[] { 2, 2, 1 }, new[] { PlayerPrefs.GetInt("BulletSpeed"), PlayerPrefs.GetInt("BulletPower"), PlayerPrefs.GetInt("CoolUp") });
        Assert.Equal("11000", Pips("Grid_BulletSpeed"));
        Assert.Equal("11000", Pips("Grid_BulletPower"));
        Assert.Equal("10000", Pips("Grid_CoolUp"));
        // The prices of the next levels: 200, 300 and 200.
        Assert.Contains("lbl_UpgradeSpeed: 200", shown);
        Assert.Contains("lbl_UpgradePower: 300", shown);
        Assert.Contains("lbl_UpgradeCoolUp: 200", shown);

        // A new run: the item is used 0.5 s in, and its cooldown is read 2 s later.
        Run("click btn_Back", "click btn_Start", "wait 0.5", "click btn_UseItem", "wait 2");
        GameMgr game = Singleton.Instance.m_GameMgr;
        Assert.Equal(0.09f, game.m_BulletRepeatTime);
        Assert.Equal(1.5f, game.m_BulletPower);
        // The small bomb's 8 s cooldown, 10% shorter.
        float fill = Find<Image>("spr_ItemCd").fillAmount;
        // Dividing the item timer by 1 - fill recovers the full cooldown: 8 × 0.9 = 7.2.
        Assert.Equal(7.2f, game.m_GameItemTimer / (1 - fill), 2);
    }

    [Fact]
    public void TheLastUpgradeShowsMax()
    {
        TutorialsDone();
        Pref(PrefsKey.Coin, 800);
        Pref(PrefsKey.BulletSpeed, 4);
        // Level 4 to 5 costs exactly the 800 coins held, leaving 0.
        string shown = Start("click btn_Attribute", "click btn_UpgradeSpeed", "show");
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.Equal("11111", Pips("Grid_BulletSpeed"));
        Assert.Contains("[btn_MaxSpeed]", shown);
        Assert.DoesNotContain("UpgradeSpeed", shown);
    }

    [Fact]
    public void ArmorRisesForEachWatchedReviveAdAndAddsHitsToTheRun()
    {
        // The armor upgrade costs no coins: each click shows a Revive ad, and the ad raises armor
        // by one.
        string first = Start("click btn_Attribute", "click btn_UpgradeArmor", "wait 0.1");
        Assert.Contains("Ad shown: Revive", first);
        Assert.Equal(1, PlayerPrefs.GetInt("Armor"));
        Assert.Equal("100", Pips("Grid_Armor"));
        // That ad is used up: the next tap loads one and shows it when its answer comes.
        Assert.Contains("Ad shown: Revive", Run("click btn_UpgradeArmor", "wait 0.1"));
        Assert.Equal(2, PlayerPrefs.GetInt("Armor"));
        Assert.Equal("110", Pips("Grid_Armor"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        // Two armor on top of the single base life gives 3 lives in the run.
        Assert.Contains("lbl_Life: 3", Run("click btn_Back", "click btn_Start", "wait 0.5", "show"));
    }

    [Fact]
    public void AnAdForAnotherSiteRaisesNoArmor()
    {
        // With consent, the launch ad plays to its end while the upgrade screen is open.
        Pref(PrefsKey.IsGdpr, 1);
        Assert.Contains("Ad shown: Launch", Start("click btn_Attribute", "wait 0.2"));
        Assert.Equal(0, PlayerPrefs.GetInt("Armor"));
        Assert.Equal("000", Pips("Grid_Armor"));
    }

    [Fact]
    public void TheFirstSpeedUpgradeEndsBothTutorials()
    {
        Pref(PrefsKey.Coin, 300);
        Start("click btn_Attribute");
        // The speed tutorial pointer is shown when the screen opens with 300 coins.
        Assert.NotNull(GameObject.Find("spr_UpgradeSpeedTutorail"));
        Run("click btn_UpgradeSpeed");
        Assert.Null(GameObject.Find("spr_UpgradeSpeedTutorail"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsAttributeTutorail"));
        Assert.Equal(1, PlayerPrefs.GetInt("IsLoginTutorail"));
        // 200 coins still cover speed level 3, but the menu's badge is no longer enlarged.
        Restart("show");
        Assert.True(GameObject.Find("AttributeNotice").transform.localScale.x <= 1.2f);
    }

    [Fact]
    public void BackOpensANewMenuWhoseBadgeFollowsTheCoins()
    {
        TutorialsDone();
        Pref(PrefsKey.Coin, 100);
        // 100 coins covers the next speed level, so the menu shows its notice badge.
        Start("show");
        Assert.NotNull(GameObject.Find("AttributeNotice"));
        string back = Run("click btn_Attribute", "click btn_UpgradeSpeed", "click btn_Back", "show");
        Assert.Contains("[btn_Start]", back);
        Assert.DoesNotContain("btn_UpgradeSpeed", back);
        // Spending the 100 leaves nothing for the next level, so the rebuilt menu has no notice.
        Assert.Null(GameObject.Find("AttributeNotice"));
    }
}
