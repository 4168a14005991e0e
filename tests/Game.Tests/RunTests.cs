/*
 * Drives whole game runs with the GameTest command scripts (click, wait, touch, move, down and up,
 * show, and the rest) and checks the live GameMgr, the scene hierarchy and the saved PlayerPrefs.
 * Each test sets prefs first and often seeds Unity's Random so walls and pickups come out the
 * same. It then calls Start with the opening commands and Run for later ones, and searches the
 * text both return for the shown UI and the logged sounds, ads and vibration. The static helpers
 * read the scene again on every call: Doors, Held and Block build on one another to reach a single
 * block of the first wall.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunTests : GameTest
{
    /// <summary>
    /// Looked up on every access rather than cached, so it returns whichever GameMgr the singleton
    /// holds at that moment.
    /// </summary>
    private static GameMgr Gm { get { return Singleton.Instance.m_GameMgr; } }

    /// <summary>
    /// Enumerating a Transform yields only its direct children. Filtering on activeSelf drops
    /// objects that have been switched off, such as recycled bullets or broken blocks. ToList takes
    /// a snapshot, so later scene changes do not alter a list already returned.
    /// </summary>
    private static List<Transform> Children(Transform parent)
    {
        return parent.Cast<Transform>().Where(t => t.gameObject.activeSelf).ToList();
    }

    private static List<Transform> Bullets() { return Children(Gm.m_BulletControl.transform); }

    /// <summary>
    /// True while any active direct child of the GameMgr carries the small bomb's clone name.
    /// </summary>
    private static bool Bomb() { return Children(Gm.transform).Any(t => t.name == "SmallBomb(Clone)"); }

    // The doors on the field, nearest first; what the nearest holds; one of its blocks.
    private static List<Transform> Doors()
    {
        // Doors at x 100 or beyond are left out. Sorting by world z ascending puts the lowest z at
        // index 0.
        return Children(Gm.m_EnemyControl.transform).Where(t => t.name == "EnemyDoor(Clone)" && t.position.x < 100).OrderBy(t => t.position.z).ToList();
    }

    /// <summary>
    /// Active children of the first door's first child. It throws when Doors returns an empty list,
    /// so it needs at least one wall on the field.
    /// </summary>
    private static List<Transform> Held() { return Children(Doors()[0].GetChild(0)); }

    private static Enemy Block(float x, float y)
    {
        // Matches on local position within 0.01, so x and y are in the holder's space. It returns
        // null once the block is deactivated, which the bomb test relies on.
        return Held().Select(t => t.GetComponent<Enemy>()).FirstOrDefault(e => Vector3.Distance(e.transform.localPosition, new Vector3(x, y, 0)) < 0.01f);
    }

    private static void AssertPlayerAt(float x, float y)
    {
        // Compares world positions with z held at -5 and a tolerance of 0.001.
        Assert.True(Vector3.Distance(new Vector3(x, y, -5), Gm.m_Player.transform.position) < 0.001f);
    }

    [Fact]
    public void StartsARunThatFliesShootsAndKeepsTheRecords()
    {
        Pref(PrefsKey.RoleSkin, 1002);
        Pref(PrefsKey.BulletSkin, 2);
        Pref(PrefsKey.BulletPower, 2);
        Random.InitState(1);
        // Four seconds into the run, "show" dumps the visible UI. The start button being absent
        // shows that the menu has closed.
        string shown = Start("click btn_Start", "wait 4", "show");
        Assert.DoesNotContain("[btn_Start]", shown);
        Assert.Equal(GameState.Gaming, Gm.m_GameState);
        AssertPlayerAt(0, 0.1f);
        Assert.Equal("Role1002(Clone)", Gm.m_Player.transform.GetChild(0).GetChild(0).name);
        // The first wall came from z 50; after 52.5 units a second one came at z 100.
        Assert.InRange(Doors()[1].position.z, 90, 100);
        Assert.All(Bullets(), b => Assert.Equal("Bullet2(Clone)", b.GetChild(0).GetChild(0).name));
        // 60 units in 4 seconds is 15 a second, the same figure as the scene speed checked below.
        Assert.Contains("lbl_Distance: 60.0M", shown);
        // The record label and the HighDistance pref equal this run's distance, so this run set
        // the record.
        Assert.Contains("lbl_DistanceNew: 最高分:60.0M", shown);
        Assert.Equal(Gm.m_Distance, PlayerPrefs.GetFloat("HighDistance"));
        // The label shows the score with no decimals (f0), while HighScore stores it cast to int.
        Assert.Contains("lbl_Coin: " + Gm.m_Score.ToString("f0"), shown);
        Assert.Equal((int)Gm.m_Score, PlayerPrefs.GetInt("HighScore"));
        Assert.True(Gm.m_Score >= 2);
        // With no armor bought, the run starts with a single life.
        Assert.Contains("lbl_Life: 1", shown);
        Assert.Equal(15, Find<SceneLoop>("Scene").speed);
        // The camera sits behind the craft, whose z is -5.
        Assert.True(GameObject.Find("SceneCamera").transform.position.z < -5);
    }

    [Fact]
    public void BulletsWearBlocksDownAndBreakThem()
    {
        Pref(PrefsKey.BulletPower, 2);
        // Vibration is turned off, so a block breaking must log no "Vibrate" line.
        Pref(PrefsKey.MobelShake, 0);
        Random.InitState(1);
        Start("click btn_Start");
        Enemy block = Block(-0.9f, 0.5f);
        // The block's hp is read before any bullet can reach it.
        float hp = block.m_HpNum;
        Run("wait 1.27");
        // Power 1.5 off the number, half of it scored.
        Assert.Equal(hp - 1.5f, block.m_HpNum, 3);
        // The block's label shows the remaining hp truncated to a whole number.
        Assert.Equal(((int)(hp - 1.5f)).ToString(), block.GetComponentInChildren<TextMesh>().text);
        Assert.Equal(0.75f, Gm.m_Score);
        // The bullet that hit went back to the pool: none flies on past the wall.
        Assert.All(Bullets(), b => Assert.True(b.position.z < block.transform.position.z));
        // Another half second of fire takes the block to zero, and it is deactivated rather than
        // destroyed.
        string output = Run("wait 0.5");
        Assert.False(block.gameObject.activeSelf);
        Assert.Contains("Sound BreakEnemy", output);
        Assert.DoesNotContain("Vibrate", output);
        Run("wait 2");
        // With the wall gone, no active bullet is beyond local z 30.
        Assert.All(Bullets(), b => Assert.True(b.localPosition.z <= 30));
    }

    [Fact]
    public void BlocksNeverSpawnBelowOne()
    {
        // Level 0 upgrades make the hp formula negative.
        Pref(PrefsKey.BulletSpeed, 0);
        Pref(PrefsKey.BulletPower, 0);
        Random.InitState(1);
        Start("click btn_Start");
        // The first wall holds 12 blocks, and each is clamped to 1 hp.
        Assert.Equal(12, Held().Count);
        Assert.All(Held(), t => Assert.Equal(1, t.GetComponent<Enemy>().m_HpNum));
    }

    [Fact]
    public void HitsSpendTheShieldThenTheArmorThenTheLastLife()
    {
        Pref(PrefsKey.WeaponId, 5);
        Pref(PrefsKey.Armor, 1);
        Pref(PrefsKey.BulletPower, 5);
        Random.InitState(12);
        // The equipped weapon is used 0.01 s into the run. Afterwards the game runs at speed 3 and
        // the life label reads 4.
        Start("click btn_Start", "wait 0.01", "click btn_UseItem");
        Assert.Equal(3, Gm.m_GameSpeed);
        Assert.Equal("4", Find<Text>("lbl_Life").text);
        Run("wait 1.5");
        Assert.Equal("3", Find<Text>("lbl_Life").text);
        Run("wait 2");
        Assert.Equal("2", Find<Text>("lbl_Life").text);
        // The second hit drops the game speed back to 1 and removes the Armor child from the
        // craft.
        Assert.Equal(1, Gm.m_GameSpeed);
        Assert.DoesNotContain(Children(Gm.m_Player.transform), t => t.name == "Armor(Clone)");
        Run("wait 3");
        Assert.Equal("1", Find<Text>("lbl_Life").text);
        // Using up the armor clears the saved Armor pref to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("Armor"));
        // The last hit is an obstacle's.
        string output = Run("wait 1.5");
        Assert.Contains("Player(Clone)", output);
        Assert.Contains("Sound GameFaild", output);
        Assert.Equal(GameState.Result, Gm.m_GameState);
        // The result screen appears only after a delay: it is absent right after the fatal hit and
        // present one second later.
        Assert.Null(GameObject.Find("ResultUI(Clone)"));
        Run("wait 1");
        Assert.NotNull(GameObject.Find("ResultUI(Clone)"));
    }

    [Fact]
    public void DraggingSteersTheCraftInsideItsBounds()
    {
        // The drag starts at (500, 500) and moves 250 and 200 screen pixels. A rightward move
        // tilts the craft to a z angle between 345 and 360.
        Start("click btn_Start", "wait 0.1", "touch 500 500", "move 750 700");
        AssertPlayerAt(2.5f, 2.2f);
        Assert.InRange(Gm.m_Player.transform.localEulerAngles.z, 345, 360);
        // Dragging to (100, 100) stops the craft at x -3.
        Run("move 100 100", "wait 0.5");
        // Skin 1001 keeps the craft 0.2 above the floor.
        AssertPlayerAt(-3, 0.2f);
        Assert.InRange(Gm.m_Player.transform.localEulerAngles.z, 0.1f, 15);
        // Dragging to (1500, 1500) stops it at the top corner (3, 5). One second after release the
        // tilt has settled back to 0.
        Run("move 1500 1500", "release", "wait 1");
        AssertPlayerAt(3, 5);
        Assert.Equal(0, Gm.m_Player.transform.localEulerAngles.z, 3);
    }

    [Fact]
    public void HoldingShootRunsTheGameFourTimesAsFast()
    {
        Start("click btn_Start", "wait 1");
        float distance = Gm.m_Distance;
        Run("down btn_Shoot", "wait 0.5");
        // Holding shoot covers 31 units in 0.5 s against 7.75 without it: 31 / 7.75 = 4. The scene
        // speed of 60 is 4 × 15.
        Assert.Equal(31, Gm.m_Distance - distance, 2);
        Assert.Equal(60, Find<SceneLoop>("Scene").speed);
        Assert.Contains(Children(Gm.m_Player.transform), t => t.name == "GameSpeedUp(Clone)");
        distance = Gm.m_Distance;
        Run("up btn_Shoot", "wait 0.5");
        Assert.Equal(7.75f, Gm.m_Distance - distance, 2);
        Assert.Equal(15, Find<SceneLoop>("Scene").speed);
    }

    [Fact]
    public void APickupSwitchesTheFireUntilItsContinueTimeEnds()
    {
        Random.InitState(1);
        // With seed 1, 13.7 s is when the scattering pickup is on the field.
        Start("click btn_Start", "wait 13.7");
        // Seed 1 brings a scattering pickup at x -2, y 0.78: steer onto it.
        Transform item = GameObject.Find("ScatteringLine(Clone)").transform;
        // The drag moves 200 pixels left and 58 up, holds for 0.4 s so the craft can cross the
        // pickup, then moves back and releases.
        Run("touch 500 500", "move 300 558", "wait 0.4", "move 500 500", "release");
        Assert.Equal(BulletType.ScatteringLine, Gm.m_BulletControl.m_BulletType);
        // A collected pickup is moved out to x 10000 rather than destroyed.
        Assert.Equal(10000, item.localPosition.x);
        Run("wait 0.2");
        // A volley fans out: its bullets turned +5 and -5 degrees fly apart on x.
        Assert.Contains(Bullets(), r => System.Math.Abs(r.localEulerAngles.y - 5) < 0.01f && Bullets().Any(l =>
            System.Math.Abs(l.localEulerAngles.y - 355) < 0.01f && System.Math.Abs(l.localPosition.z - r.localPosition.z) < 0.01f && r.localPosition.x - l.localPosition.x > 0.4f));
        // The fire is still scattering 4.6 s after the pickup and back to Line by 4.9 s, so its
        // continue time ends between the two.
        Run("wait 4.4");
        Assert.Equal(BulletType.ScatteringLine, Gm.m_BulletControl.m_BulletType);
        Run("wait 0.3");
        Assert.Equal(BulletType.Line, Gm.m_BulletControl.m_BulletType);
    }

    [Fact]
    public void TheWeaponButtonFiresABombThenWaitsForItsCooldown()
    {
        Pref(PrefsKey.CoolUp, 2);
        Pref(PrefsKey.BulletPower, 5);
        Random.InitState(1);
        // The second click comes 1 s after the first bomb, while the weapon is still cooling down,
        // and the button is shown as off.
        string shown = Start("click btn_Start", "wait 0.01", "click btn_UseItem", "wait 1", "click btn_UseItem", "show");
        Assert.Contains("[btn_UseItem] off", shown);
        // CoolTime 8 x (1 - 0.2) leaves 6.4 - 1 seconds.
        Assert.Equal(5.4f / 6.4f, Find<Image>("spr_ItemCd").fillAmount, 1);
        Assert.True(Bomb());
        // The combined hp of two blocks that the bomb destroys.
        float hp = Block(-0.9f, 0.5f).m_HpNum + Block(1.2f, 0.5f).m_HpNum;
        float score = Gm.m_Score;
        string output = Run("wait 1.5");
        Assert.False(Bomb());
        Assert.Null(Block(-0.9f, 0.5f));
        Assert.Null(Block(1.2f, 0.5f));
        Assert.Contains("Vibrate", output);
        // The score rises by at least half of the destroyed hp, the same half rate that bullet
        // hits score.
        Assert.True(Gm.m_Score - score >= hp / 2);
        // 1 + 1.5 + 3.8 = 6.3 s have passed since the first bomb, still inside 6.4, so the button
        // stays off. After 0.2 s more the total is 6.5 and it shows without "off".
        Assert.Contains("[btn_UseItem] off", Run("wait 3.8", "show"));
        Assert.Contains("[btn_UseItem]\n", Run("wait 0.2", "show"));
    }

    [Fact]
    public void TheLaserWearsDownTheBlockAheadEachFrame()
    {
        Pref(PrefsKey.WeaponId, 4);
        Pref(PrefsKey.BulletPower, 5);
        Random.InitState(1);
        Start("click btn_Start", "wait 0.01");
        Enemy block = Block(-0.9f, 0.5f);
        float hp = block.m_HpNum;
        string output = Run("click btn_UseItem", "wait 0.5");
        Assert.Contains(Children(Gm.m_Player.transform), t => t.name == "Laser(Clone)");
        // Half a second of laser logs its sound exactly once, at volume 1.
        Assert.Single(output.Split('\n'), l => l == "Sound Laser at volume 1");
        // Power 3 off the block and 1.5 scored in each of the 31 frames.
        Assert.Equal(hp - 93, block.m_HpNum, 2);
        // 31 frames × 1.5 = 46.5.
        Assert.Equal(46.5f, Gm.m_Score);
    }

    [Fact]
    public void TheShockWaveClearsTheOldestWallOrObstacle()
    {
        Pref(PrefsKey.WeaponId, 6);
        Pref(PrefsKey.CoolUp, 5);
        Random.InitState(1);
        Start("click btn_Start", "wait 0.01", "click btn_UseItem", "wait 0.4");
        // Within 0.4 s of the shock wave the first wall holds no active blocks, and the score
        // rises to 6.
        Assert.Empty(Held());
        Assert.Equal(6, Gm.m_Score);
        // Later the oldest door holds an obstacle.
        Run("wait 14.2");
        Assert.Equal("ObstacleEnemy9(Clone)", Doors()[0].GetComponentInChildren<EnemyObstacle>().name);
        Run("click btn_UseItem", "wait 0.4");
        // A second use of the weapon removes the obstacle from the scene.
        Assert.Null(GameObject.Find("ObstacleEnemy9(Clone)"));
    }

    [Fact]
    public void PauseFreezesTheRunUntilContinueRestartOrMain()
    {
        Random.InitState(1);
        // The pause comes 1 s after the bomb is used, so a bomb is still in flight when the run
        // freezes.
        string shown = Start("click btn_Start", "wait 0.01", "click btn_UseItem", "wait 1", "click btn_Pause", "show");
        Assert.Contains("[btn_Continue]", shown);
        Assert.Equal(GameState.Pasue, Gm.m_GameState);
        Transform door = Doors()[0];
        Transform bomb = Children(Gm.transform).Single(t => t.name == "SmallBomb(Clone)");
        // Snapshot of distance, item timer, door z and bomb z, taken so they can be compared after
        // a second of paused time.
        float[] before = { Gm.m_Distance, Gm.m_GameItemTimer, door.position.z, bomb.position.z };
        // Neither time nor a drag may move anything while paused, and the craft stays at x 0.
        Run("wait 1", "touch 500 500", "move 700 500", "release");
        Assert.Equal(before, new[] { Gm.m_Distance, Gm.m_GameItemTimer, door.position.z, bomb.position.z });
        Assert.Equal(0, Gm.m_Player.transform.position.x);
        shown = Run("click btn_Continue", "wait 0.5", "show");
        Assert.DoesNotContain("[btn_Continue]", shown);
        // Half a second after Continue adds more than 7 units: 15 × 0.5 = 7.5.
        Assert.True(Gm.m_Distance > before[0] + 7);
        // Restart from pause resets the distance to below 1 and places the first wall at z 50
        // again.
        Run("click btn_Pause", "click btn_Restart");
        Assert.Equal(GameState.Gaming, Gm.m_GameState);
        Assert.True(Gm.m_Distance < 1);
        Assert.Equal(50, Doors()[0].position.z, 1);
        // Main from pause returns to the menu with no pause button and leaves the game state at
        // Begin.
        shown = Run("click btn_Pause", "click btn_Main", "show");
        Assert.Contains("[btn_Start]", shown);
        Assert.DoesNotContain("[btn_Pause]", shown);
        Assert.Equal(GameState.Begin, Gm.m_GameState);
    }
}
