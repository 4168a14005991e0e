/*
 * Drives the skin screen with GameTest commands and checks the buttons in its "show" dump, the
 * saved PlayerPrefs and the preview models. Role and bullet skins step round a wrapping table with
 * Up and Down buttons. A locked skin offers one way in: a coin price, a number of watched ads
 * counted per skin, or a purchase on the no-ads screen. Some tests set the in-memory coin balance
 * on the data manager between Run calls, then step away and back so the page is redrawn for the
 * new balance.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class SkinTests : GameTest
{
    /// <summary>
    /// The three unlock buttons in their bracketed form, as the shown dump writes them.
    /// </summary>
    private static readonly string[] RoleUnLocks = { "[btn_RoleUnLock]", "[btn_RoleUnLockAds]", "[btn_RoleUnLockNoAds]" };

    /// <summary>Of the three unlock buttons, only the given one shows (none for null).</summary>
    private static void OnlyUnLock(string shown, string button)
    {
        foreach (string b in RoleUnLocks)
        {
            // When button is null, b == button is false for each name, so all three must be
            // absent.
            Assert.Equal(b == button, shown.Contains(b));
        }
    }

    private static CameraRotate Turner(string model)
    {
        // From the preview model it climbs two parents and takes that object's first child. This
        // throws if no object by that name exists.
        return GameObject.Find(model).transform.parent.parent.GetChild(0).GetComponent<CameraRotate>();
    }

    [Fact]
    public void OpensOnTheSkinInUseAndStepsRoundTheTableWithEachTypesButton()
    {
        string shown = Start("click btn_Skin", "show");
        Assert.DoesNotContain("[btn_Skin]", shown);
        // A fresh profile shows 0 coins and no add-coins ad button.
        Assert.Contains("lbl_Coin: 0", shown);
        Assert.DoesNotContain("btn_AddCoinAds", shown);
        Assert.Contains("lbl_RoleSkinName: Scout", shown);
        Assert.Contains("[btn_RoleUsing]", shown);
        OnlyUnLock(shown, null);

        // Stepping down from Scout goes to Falcon at 500 coins, then a skin needing 3 ads, then
        // Royal with the no-ads unlock, then wraps back to Scout. Up from Scout goes straight to
        // Royal.
        shown = Run("click btn_RoleDown", "show");
        Assert.Contains("lbl_RoleSkinName: Falcon", shown);
        Assert.Contains("lbl_RoleUnLockCost: 500", shown);
        Assert.DoesNotContain("btn_RoleUsing", shown);
        OnlyUnLock(shown, "[btn_RoleUnLock]");
        shown = Run("click btn_RoleDown", "show");
        Assert.Contains("lbl_RoleUnLockAds: x3", shown);
        OnlyUnLock(shown, "[btn_RoleUnLockAds]");
        shown = Run("click btn_RoleDown", "show");
        Assert.Contains("lbl_RoleSkinName: Royal", shown);
        OnlyUnLock(shown, "[btn_RoleUnLockNoAds]");
        Assert.Contains("lbl_RoleSkinName: Scout", Run("click btn_RoleDown", "show"));
        Assert.Contains("lbl_RoleSkinName: Royal", Run("click btn_RoleUp", "show"));
        // Only the preview of the shown skin exists: Royal's Role1011, with neither Scout's 1001
        // nor Falcon's 1002.
        Assert.NotNull(GameObject.Find("Role1011(Clone)"));
        Assert.Null(GameObject.Find("Role1001(Clone)"));
        Assert.Null(GameObject.Find("Role1002(Clone)"));
    }

    [Fact]
    public void ACoinUnlockNeedsAndTakesExactlyThePrice()
    {
        Pref(PrefsKey.Coin, 499);
        string shown = Start("click btn_Skin", "click btn_RoleDown", "click btn_RoleUnLock", "show");
        // 499 is one coin short of Falcon's 500, so the button is off and a click takes nothing.
        Assert.Contains("[btn_RoleUnLock] off", shown);
        Assert.Equal(499, PlayerPrefs.GetInt("Coin"));

        // Sets the in-memory balance without saving it. Stepping up and back down redraws Falcon's
        // page for 500 coins.
        Singleton.Instance.m_GameDataMgr.m_Coin = 500;
        shown = Run("click btn_RoleUp", "click btn_RoleDown", "click btn_RoleUnLock", "show");
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("RoleSkinUnLock1002"));
        OnlyUnLock(shown, null);
        Assert.Contains("[btn_RoleSelectSkin]", shown);
    }

    [Fact]
    public void AnUnlockForCoinsRedrawsTheOtherPanelsUnlockForTheBalanceLeft()
    {
        Pref(PrefsKey.Coin, 700);
        // Falcon costs 500 and the Flame bullet 300. Buying the bullet first leaves 700 - 300 =
        // 400, too little for the role.
        string shown = Start("click btn_Skin", "click btn_RoleDown", "click btn_BulletDown", "click btn_BulletUnLock", "click btn_RoleUnLock", "show");
        Assert.Contains("[btn_RoleUnLock] off", shown);
        Assert.Equal(400, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(0, PlayerPrefs.GetInt("RoleSkinUnLock1002"));

        // Frost costs 600: affordable until the role takes 500.
        Singleton.Instance.m_GameDataMgr.m_Coin = 700;
        // This time the role goes first: 700 - 500 = 200, short of Frost's 600.
        shown = Run("click btn_RoleUp", "click btn_RoleDown", "click btn_BulletDown", "click btn_RoleUnLock", "click btn_BulletUnLock", "show");
        Assert.Contains("[btn_BulletUnLock] off", shown);
        Assert.Equal(200, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(0, PlayerPrefs.GetInt("BulletSkinUnLock3"));
    }

    [Fact]
    public void EachUnlockSkinAdCountsOneAndAnotherSitesAdNone()
    {
        // Two steps down reach skin 1003. One watched UnlockSkin ad lowers the count shown from x3
        // to x2.
        string shown = Start("click btn_Skin", "click btn_RoleDown", "click btn_RoleDown", "click btn_RoleUnLockAds", "wait 0.1", "show");
        Assert.Contains("Ad shown: UnlockSkin", shown);
        Assert.Contains("lbl_RoleUnLockAds: x2", shown);
        Assert.Equal(1, PlayerPrefs.GetInt("RoleskinSeeAdsTimes_1003"));

        // An ad completed for another site is logged but leaves the skin's ad count unchanged.
        Singleton.Instance.m_GSdk.DisplayAd("EarnEnergy");
        shown = Run("wait 0.1", "show");
        Assert.Contains("onAdPlayCompleted---{\"adSite\":\"EarnEnergy\"", shown);
        Assert.Contains("lbl_RoleUnLockAds: x2", shown);

        // Two more ads make three, which unlocks the skin and shows the select button.
        shown = Run("click btn_RoleUnLockAds", "wait 0.1", "click btn_RoleUnLockAds", "wait 0.1", "show");
        Assert.Equal(3, PlayerPrefs.GetInt("RoleskinSeeAdsTimes_1003"));
        OnlyUnLock(shown, null);
        Assert.Contains("[btn_RoleSelectSkin]", shown);
    }

    [Fact]
    public void TheSubscriptionSkinOpensTheNoAdsScreenAndIsUnlockedOnItsReturn()
    {
        // The test store will complete the next purchase of "no_ads".
        TestStore.PayNextPurchase("no_ads");
        string shown = Start("click btn_Skin", "click btn_RoleUp", "click btn_RoleUnLockNoAds", "show");
        Assert.Contains("[btn_Free]", shown);
        shown = Run("click btn_Free", "wait 0.1", "show");
        Assert.DoesNotContain("[btn_Free]", shown);
        Assert.Contains("lbl_RoleSkinName: Royal", shown);
        OnlyUnLock(shown, null);
        Assert.Contains("[btn_RoleSelectSkin]", shown);
    }

    [Fact]
    public void AChosenRoleIsSavedShownInTheMenuAndWornInTheNextRun()
    {
        // The flag is set directly so Falcon can be selected without buying it.
        PlayerPrefs.SetInt("RoleSkinUnLock1002", 1);
        string shown = Start("click btn_Skin", "click btn_RoleDown", "click btn_RoleSelectSkin", "show");
        Assert.Equal(1002, PlayerPrefs.GetInt("RoleSkin"));
        Assert.Contains("[btn_RoleUsing]", shown);
        Assert.DoesNotContain("btn_RoleSelectSkin", shown);

        // Back rebuilds the menu, whose preview now shows Role1002.
        Run("click btn_Back", "wait 0.1");
        Assert.NotNull(GameObject.Find("Role1002(Clone)"));
        Run("click btn_Start", "wait 0.5");
        // During the run, the craft's Skin child holds the chosen model.
        Transform skin = Gutil.FindChirdInParent("Skin", GameObject.Find("Player(Clone)").transform).transform;
        Assert.Equal("Role1002(Clone)", skin.GetChild(0).name);
    }

    [Fact]
    public void BulletSkinsWrapUnlockForCoinsAndTheBulletsTakeTheChoice()
    {
        // 300 coins is exactly the price of Flame, as the later balance of 0 shows.
        Pref(PrefsKey.Coin, 300);
        // From the starting bullet skin, Up goes to Frost and Down to Spark, then Flame.
        Assert.Contains("lbl_BulletSkinName: Frost", Start("click btn_Skin", "click btn_BulletUp", "show"));
        Assert.Contains("lbl_BulletSkinName: Spark", Run("click btn_BulletDown", "show"));
        string shown = Run("click btn_BulletDown", "show");
        Assert.Contains("lbl_BulletSkinName: Flame", shown);
        Assert.Contains("[btn_BulletUnLock]", shown);
        Assert.DoesNotContain("btn_BulletSelectSkin", shown);

        shown = Run("click btn_BulletUnLock", "click btn_BulletSelectSkin", "show");
        Assert.Equal(0, PlayerPrefs.GetInt("Coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("BulletSkinUnLock2"));
        Assert.Equal(2, PlayerPrefs.GetInt("BulletSkin"));
        Assert.Contains("[btn_BulletUsing]", shown);
        Assert.DoesNotContain("btn_BulletUnLock", shown);
        // Reads the bullet control's first child directly, whether or not it is active.
        Transform bullet = Singleton.Instance.m_GameMgr.m_BulletControl.transform.GetChild(0);
        Assert.Equal("Bullet2(Clone)", Gutil.FindChirdInParent("Skin", bullet).transform.GetChild(0).name);
    }

    [Fact]
    public void DraggingAPreviewTurnsItsCameraUntilTheDragEnds()
    {
        Start("click btn_Skin", "drag tex_RoleRender 10 5");
        CameraRotate role = Turner("Role1001(Clone)");
        CameraRotate bullet = Turner("Bullet1(Clone)");
        // A drag of (10, 5) on the role preview gives that camera mX 50 and mY 20.
        Assert.Equal(50, role.mX);
        Assert.Equal(20, role.mY);

        // After the role drag ends, dragging the bullet preview leaves the role camera's mX at 50.
        Run("enddrag tex_RoleRender", "drag tex_BulletRender 4 0", "enddrag tex_BulletRender");
        Assert.Equal(50, role.mX);
        Assert.Equal(8, bullet.mX);
    }

    [Fact]
    public void BackClosesTheScreenAndOpensANewMenu()
    {
        string shown = Start("click btn_Skin", "click btn_Back", "show");
        Assert.Contains("[btn_Skin]", shown);
        Assert.DoesNotContain("lbl_RoleSkinName", shown);
        // Back destroys the skin screen instead of hiding it.
        Assert.Null(GameObject.Find("SkinUI(Clone)"));
    }
}
