/*
 * Drives the weapon screen: a grid of seven items, where clicking one selects it and glides the
 * list to it. Each locked weapon is unlocked by coins or by a count of watched ads, and the unlock
 * opens a reward popup from which it can be equipped. Item n holds weapon id n - 1, as the
 * WeaponId and WeaponUnLock prefs show. Item looks up the grid on each call and returns its
 * 1-based child; Selected reports whether that item's spr_Select is active.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WeaponTests : GameTest
{
    private static GameObject Item(int n)
    {
        return GameObject.Find("Grid").transform.GetChild(n - 1).gameObject;
    }

    private static bool Selected(int n)
    {
        return Gutil.FindChirdInParent("spr_Select", Item(n).transform).activeSelf;
    }

    [Fact]
    public void OpensWithOneItemAWeaponAndTheEquippedOneSelected()
    {
        Pref(PrefsKey.WeaponId, 2);
        string shown = Start("click btn_Weapon", "show");
        Assert.DoesNotContain("[btn_Weapon]", shown);
        Assert.Contains("lbl_Coin: 0", shown);
        Assert.DoesNotContain("btn_AddCoinAds", shown);
        Assert.Equal(7, GameObject.Find("Grid").transform.childCount);
        for (int n = 1; n <= 7; n++)
        {
            Assert.NotNull(Gutil.FindChirdInParent("tex_Weapon", Item(n).transform).GetComponent<RawImage>().texture);
            // Weapon id 2 is held by item 3, so only that item is selected.
            Assert.Equal(n == 3, Selected(n));
        }
        // The popup-free screen already shows the equipped weapon's model.
        Assert.NotNull(GameObject.Find("Laser(Clone)"));
        Assert.Contains("lbl_WeaponName: Big Bomb", shown);
        Assert.Contains("lbl_WeaponDes: Survives one obstacle.", shown);
        Assert.Contains("[btn_Using]", shown);
    }

    [Fact]
    public void AClickedItemIsSelectedAndTheListGlidesToIt()
    {
        string shown = Start("click btn_Weapon", "click WeaponItem(Clone) 4", "wait 1.1", "show");
        Assert.True(Selected(4));
        Assert.False(Selected(1));
        Assert.Contains("lbl_WeaponName: Scattering Line", shown);
        Assert.Contains("lbl_WeaponUnLockAds: x3", shown);
        Assert.DoesNotContain("btn_Using", shown);
        // Item 4 lies three item widths of -360 from the first: 3 × -360 + 330 = -750. The 1.1 s
        // wait lets the glide finish.
        Assert.Equal(3 * -360 + 330, Find<RectTransform>("Grid").offsetMin.x, 1);
    }

    [Fact]
    public void FreeAdAndCoinWeaponsShowTheirButtonsAndACoinUnlockNeedsThePrice()
    {
        Pref(PrefsKey.Coin, 999);
        string shown = Start("click btn_Weapon", "show");
        Assert.Contains("[btn_Using]", shown);
        // Item 1 is already owned: it shows Using, with no unlock or select button.
        Assert.DoesNotContain("btn_UnLock", shown);
        Assert.DoesNotContain("btn_SelectWeapon", shown);

        shown = Run("click WeaponItem(Clone) 2", "show");
        Assert.Contains("[btn_UnLockByAds]", shown);
        Assert.Contains("lbl_WeaponUnLockAds: x2", shown);
        Assert.DoesNotContain("[btn_UnLock]", shown);
        Assert.DoesNotContain("btn_SelectWeapon", shown);
        Assert.DoesNotContain("btn_Using", shown);

        // 999 coins is one short of Big Bomb's 1000, so the click changes neither the coins nor
        // the flag.
        shown = Run("click WeaponItem(Clone) 3", "click btn_UnLock", "show");
        Assert.Contains("[btn_UnLock] off", shown);
        Assert.Contains("lbl_WeaponUnLockCost: 1000", shown);
        Assert.DoesNotContain("btn_UnLockByAds", shown);
        Assert.Equal(999, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(0, PlayerPrefs.GetInt("WeaponUnLock2"));
    }

    [Fact]
    public void ACoinUnlockTakesThePriceAndOpensThePopup()
    {
        Pref(PrefsKey.Coin, 1000);
        string shown = Start("click btn_Weapon", "click WeaponItem(Clone) 3", "click btn_UnLock", "show");
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("WeaponUnLock2"));
        Assert.Contains("lbl_Title: NEW WEAPON！", shown);
        Assert.Contains("lbl_Weapon: Big Bomb", shown);
        Assert.Contains("[btn_SelectWeapon]", shown);
        Assert.DoesNotContain("btn_UnLock", shown);
    }

    [Fact]
    public void AdsCountUpAndOnlyTheOneReachingTheValueOpensThePopup()
    {
        // Item 2 needs two ads. The first lowers the count to x1 and opens no popup.
        string shown = Start("click btn_Weapon", "click WeaponItem(Clone) 2", "click btn_UnLockByAds", "wait 0.1", "show");
        Assert.Contains("Ad shown: UnlockWeapon", shown);
        Assert.Contains("lbl_WeaponUnLockAds: x1", shown);
        Assert.Equal(1, PlayerPrefs.GetInt("WeaponSeeAdsTimes_1"));
        Assert.DoesNotContain("lbl_Title", shown);

        shown = Run("click btn_UnLockByAds", "wait 0.1", "show");
        Assert.Equal(2, PlayerPrefs.GetInt("WeaponSeeAdsTimes_1"));
        Assert.Contains("lbl_Title: NEW WEAPON！", shown);
        Assert.Contains("lbl_Weapon: Double Line", shown);
        Assert.Contains("[btn_SelectWeapon]", shown);
        Assert.DoesNotContain("btn_UnLockByAds", shown);
    }

    [Fact]
    public void AnAdAnswerForAnOlderRequestShowsNoAd()
    {
        // The log text written when an UnlockWeapon ad is displayed.
        const string display = "DisplayAd</color>--UnlockWeapon";
        Assert.DoesNotContain(display, Start("click btn_Weapon", "click WeaponItem(Clone) 4", "wait 0.1"));
        string first = Run("click btn_UnLockByAds", "wait 0.1");
        // Captures the payload of the first request's impression callback, so it can be sent back
        // after a newer request.
        string older = Regex.Match(first, "onAdImpressed---(.*)").Groups[1].Value;
        Assert.Single(Regex.Matches(Run("click btn_UnLockByAds", "wait 0.1"), display));

        // Replays the old payload as onAdAvailable through the Android bridge to the GSdk object.
        // It is logged, but no ad is displayed, and the count stays at x3 minus two ads, x1.
        com.unity3d.player.UnityPlayer.UnitySendMessage("GSdk", "onAdAvailable", older);
        string late = Run("wait 0.1", "show");
        Assert.Contains("onAdAvailable---" + older, late);
        Assert.DoesNotContain(display, late);
        Assert.Contains("lbl_WeaponUnLockAds: x1", late);
    }

    [Fact]
    public void AnEquippedWeaponIsSavedAndUsedInTheNextRun()
    {
        // The flag is set directly so Big Bomb can be equipped without paying.
        PlayerPrefs.SetInt("WeaponUnLock2", 1);
        string shown = Start("click btn_Weapon", "click WeaponItem(Clone) 3", "click btn_SelectWeapon", "show");
        Assert.Equal(2, PlayerPrefs.GetInt("WeaponId"));
        Assert.Contains("[btn_Using]", shown);
        Assert.DoesNotContain("btn_SelectWeapon", shown);

        Run("click btn_Back", "click btn_Start", "wait 0.5");
        // In the run, the equipped Big Bomb sits under the gameplay UI.
        Assert.NotNull(GameObject.Find("BigBomb(Clone)").GetComponentInParent<GamePlayUI>());
    }

    [Fact]
    public void ThePopupAnimatesItsBackgroundTurnsTheModelAndAKeyClosesIt()
    {
        Pref(PrefsKey.Coin, 1000);
        string shown = Start("click btn_Weapon", "click WeaponItem(Clone) 3", "click btn_UnLock", "wait 2");
        Assert.DoesNotContain("Not Found", shown);
        // After 2 s the popup background has advanced to this named sprite.
        Assert.Equal("new_weapon_or_energy0039", Find<Image>("spr_Bg").sprite.name);
        Assert.NotNull(Find<RawImage>("spr_Weapon").texture);
        RotationObj model = Find<RewardUI>("RewardUI(Clone)").GetComponentInChildren<RotationObj>();
        Assert.Equal("BigBomb(Clone)", model.name);
        // The model in the popup has turned past 100 degrees on y.
        Assert.True(model.transform.localEulerAngles.y > 100);

        // Escape closes the popup with a click sound and leaves the weapon page on Big Bomb.
        shown = Run("key Escape", "show");
        Assert.Contains("Sound ClickNormal", shown);
        Assert.DoesNotContain("lbl_Title", shown);
        Assert.Contains("lbl_WeaponName: Big Bomb", shown);
    }

    [Fact]
    public void BackClosesTheScreenAndOpensANewMenu()
    {
        string shown = Start("click btn_Weapon", "click btn_Back", "show");
        Assert.Contains("[btn_Weapon]", shown);
        Assert.DoesNotContain("lbl_WeaponName", shown);
        // Back destroys the weapon screen instead of hiding it.
        Assert.Null(GameObject.Find("WeaponUI(Clone)"));
    }
}
