/*
 * Drives the main menu through typed commands and checks what it prints, what it saves to
 * PlayerPrefs and which objects the scene holds. A test lays out the scene with Start and
 * continues the same session with Run. Restart is used where saved prefs must carry into a fresh
 * start. The settings switches, the consent pages and the ads they gate, the Escape exit prompt,
 * the high-score screen and the upgrade badges are covered. Prefs written before Start stand for
 * what earlier runs saved.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Counts output lines that equal the whole of line, so a match inside a longer line is not
    /// counted; used where the number of prints matters, not just their presence.
    /// </summary>
    private static int Count(string output, string line)
    {
        return output.Split('\n').Count(l => l == line);
    }

    /// <summary>
    /// The name of the sprite on the named object's Image, which the settings buttons swap between
    /// on and off icons.
    /// </summary>
    private static string Icon(string button)
    {
        return Find<Image>(button).sprite.name;
    }

    /// <summary>
    /// As saved by earlier runs: the tutorial done, the default bullet skin marked owned (the
    /// first read of its id does that), and the ad-unlocked skin unlocked by three ads.
    /// </summary>
    private static void EarlierRuns()
    {
        PlayerPrefs.SetInt("IsLoginTutorail", 1);
        PlayerPrefs.SetInt("BulletSkinUnLock1", 1);
        PlayerPrefs.SetInt("RoleskinSeeAdsTimes_1003", 3);
    }

    /// <summary>
    /// Ticks both consent toggles and presses Play, then waits 0.1 seconds, the same step after
    /// which the consent tests see the view closed.
    /// </summary>
    private const string Accept = "click toggle_ProvacyPolicy\nclick toggle_Data\nclick btn_Play\nwait 0.1";

    [Fact]
    public void SettingsFlipSaveSwitchIconsAndHoldAfterARestart()
    {
        // show lists active buttons as [name], so the bracketed music button means the settings
        // panel is open.
        Assert.Contains("[btn_Music]", Start("click btn_Setting", "show"));
        string clicks = Run("click btn_Music", "click btn_Sound", "click btn_MobleShake", "click btn_AutoShoot");
        // The music and sound clicks sound before their flip; after sound is off no click sounds.
        Assert.Equal(2, Count(clicks, "Sound ClickNormal at volume 1"));
        // Music off shows on the music manager's AudioSource as volume 0.
        Assert.Equal(0, Singleton.Instance.m_MusicMgr.GetComponent<AudioSource>().volume);
        foreach (string key in new[] { "Music", "Sound", "MobelShake", "AutoShoot" })
        {
            // Reading with a default of 1 makes a key that was never written fail the check, so
            // each switch must have saved 0.
            Assert.Equal(0, PlayerPrefs.GetInt(key, 1));
        }
        Assert.Equal("home_page_icon_shoot_off@2x", Icon("btn_AutoShoot"));
        // A second tap on the settings button closes the panel.
        Assert.DoesNotContain("[btn_Music]", Run("click btn_Setting", "show"));

        Restart("click btn_Setting");
        // After a restart the icons are read back from the saved prefs, which Restart keeps.
        Assert.Equal("home_page_icon_music_off@2x", Icon("btn_Music"));
        Assert.Equal("home_page_icon_sound_off@2x", Icon("btn_Sound"));
        Assert.Equal("home_page_icon_vibration_off@2x", Icon("btn_MobleShake"));
        string run = Run("click btn_Start", "wait 0.1");
        Assert.DoesNotContain("ClickNormal", run);
        // With sound off no click sounds on Start; with music off the background track, one of
        // three, starts at volume 0, hence the character class in the pattern.
        Assert.Matches("Sound BgM[123] at volume 0\n", run);
    }

    [Fact]
    public void GdprConsentPagesThenPlayClosesSavesAndShowsTheLaunchAd()
    {
        Start("click btn_Setting", "click btn_Gdpr", "click toggle_ProvacyPolicy", "click toggle_Data");
        // The privacy-policy page replaces the consent page, so Play is not listed there, and Back
        // returns to the consent page.
        string page2 = Run("click btn_PrivacyPolicy", "show");
        Assert.Contains("[btn_Back]", page2);
        Assert.DoesNotContain("btn_Play", page2);
        // A newline right after the name means Play is listed without the off mark, as both
        // toggles are on.
        Assert.Contains("[btn_Play]\n", Run("click btn_Back", "show"));
        string played = Run("click btn_Play", "wait 0.1", "show");
        Assert.Contains("Ad shown: Launch", played);
        Assert.DoesNotContain("toggle_Data", played);
        Assert.Equal(1, PlayerPrefs.GetInt("IsGdpr"));
    }

    [Fact]
    public void PlayNeedsBothTogglesOn()
    {
        Start("click btn_Setting", "click btn_Gdpr");
        // Toggles flip one at a time: with only Data on, Play shows off; with both on it is
        // enabled; with Data off again it is disabled.
        Assert.Contains("[btn_Play] off", Run("click toggle_Data", "show"));
        Assert.Contains("[btn_Play]\n", Run("click toggle_ProvacyPolicy", "show"));
        Assert.Contains("[btn_Play] off", Run("click toggle_Data", "show"));
        // A tap on Play while it is off neither closes the view nor saves consent.
        Assert.Contains("toggle_Data: off", Run("click btn_Play", "wait 0.1", "show"));
        Assert.Equal(0, PlayerPrefs.GetInt("IsGdpr"));
    }

    [Fact]
    public void WithConsentFromAnEarlierRunTheLaunchAdAndBannersShowAtStart()
    {
        Pref(PrefsKey.IsGdpr, 1);
        string launch = Start("wait 0.1");
        Assert.Equal(1, Count(launch, "Ad shown: Launch"));
        // One banner within the first second and exactly one more across the next twenty seconds,
        // so banners are not shown every frame.
        Assert.Equal(1, Count(Run("wait 1"), "Ad shown: Banner"));
        Assert.Equal(1, Count(Run("wait 20"), "Ad shown: Banner"));
        // Accepting again asks for no second launch ad.
        string again = Run("click btn_Setting", "click btn_Gdpr", Accept);
        Assert.DoesNotContain("Launch", again);
    }

    [Fact]
    public void WithoutConsentNoLaunchAdNorBanner()
    {
        // Twenty-two seconds spans the launch and the banner timing seen in the test above.
        string output = Start("wait 22");
        Assert.DoesNotContain("Launch", output);
        Assert.DoesNotContain("Banner", output);
        Assert.DoesNotContain("Ad shown", output);
    }

    [Fact]
    public void EscapeOnTheMenuOpensTheExitPrompt()
    {
        Assert.Contains("[btn_Exit]", Start("key Escape", "show"));
        Assert.DoesNotContain("[btn_Exit]", Run("click btn_Cancel", "show"));
        Assert.Contains("Application.Quit", Run("key Escape", "click btn_Exit", "show"));
    }

    [Fact]
    public void EscapeElsewhereDoesNothing()
    {
        // Escape on the high-score screen, and during a game begun from a fresh menu, opens no
        // prompt.
        Assert.DoesNotContain("btn_Exit", Start("click btn_HighScore", "key Escape", "show"));
        Assert.DoesNotContain("btn_Exit", Run("click btn_Back", "click btn_Start", "wait 0.5", "key Escape", "show"));
    }

    [Fact]
    public void HighScoresShowTheSavedRecordsAndBackOpensANewMenu()
    {
        Pref(PrefsKey.HighScore, 345);
        // Saved as a float and shown with its fraction.
        PlayerPrefs.SetFloat("HighDistance", 123.5f);
        Pref(PrefsKey.Coin, 70);
        string shown = Start("click btn_HighScore", "show");
        Assert.Contains("lbl_HighScore: 345", shown);
        Assert.Contains("lbl_FarthestDistance: 123.5", shown);
        Assert.Contains("lbl_Coin: 70", shown);
        // The high-score screen replaces the menu's buttons and has no coin-ad button.
        Assert.DoesNotContain("btn_AddCoinAds", shown);
        Assert.DoesNotContain("btn_Start", shown);
        Assert.Equal(1, Count(Run("click btn_Share"), "Share"));
        // Back builds a fresh menu: Start is listed again and the high-score labels are gone.
        string back = Run("click btn_Back", "show");
        Assert.Contains("[btn_Start]", back);
        Assert.DoesNotContain("lbl_HighScore", back);
    }

    [Fact]
    public void BadgesLightForWhatTheCoinsCover()
    {
        // With 300 coins and the earlier runs' unlocks, a skin and an upgrade are affordable but
        // no weapon is, so only those two badges light.
        Pref(PrefsKey.Coin, 300);
        EarlierRuns();
        Start("show");
        Assert.NotNull(GameObject.Find("SkinNotice"));
        Assert.NotNull(GameObject.Find("AttributeNotice"));
        Assert.Null(GameObject.Find("WeaponNotice"));
    }

    [Fact]
    public void BadgesSkipWhatIsOwnedOrMaxed()
    {
        Pref(PrefsKey.Coin, 1000);
        EarlierRuns();
        // Owned skins and bullets plus these attribute levels leave no skin or upgrade to buy,
        // while the weapon badge still lights with 1000 coins.
        PlayerPrefs.SetInt("RoleSkinUnLock1002", 1);
        PlayerPrefs.SetInt("BulletSkinUnLock2", 1);
        PlayerPrefs.SetInt("BulletSkinUnLock3", 1);
        Pref(PrefsKey.BulletSpeed, 5);
        Pref(PrefsKey.BulletPower, 5);
        Pref(PrefsKey.CoolUp, 5);
        Pref(PrefsKey.Armor, 3);
        Start("show");
        Assert.Null(GameObject.Find("SkinNotice"));
        Assert.Null(GameObject.Find("AttributeNotice"));
        Assert.NotNull(GameObject.Find("WeaponNotice"));
    }

    [Fact]
    public void BeforeTheTutorialTheUpgradeBadgeIsEnlargedAndShrinksBack()
    {
        // There is no EarlierRuns call here, so the tutorial is not done; 100 coins is enough to
        // light the upgrade badge.
        Pref(PrefsKey.Coin, 100);
        Start("show");
        Transform notice = GameObject.Find("AttributeNotice").transform;
        // Enlarged past twice its size at first; 1.3 seconds later it is between 1 and 1.3, with
        // its TweenScale still running.
        Assert.True(notice.localScale.x > 2);
        Run("wait 1.3");
        Assert.InRange(notice.localScale.x, 1f, 1.3f);
        Assert.True(notice.GetComponent<TweenScale>().enabled);
    }
}
