/*
 * Checks launch into the main menu with its saved coins and previews, the menu scenery's loop
 * along -z, and EventMgr dispatch when a listener removes itself during a call.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void StartsToTheMainMenuWithTheSavedCoinsAndThePreviews()
    {
        Pref(PrefsKey.Coin, 1500);
        string shown = Start("show");
        foreach (string button in new[] { "btn_Setting", "btn_Start", "btn_Attribute", "btn_Skin", "btn_Weapon", "btn_HighScore" })
        {
            Assert.Contains("[" + button + "]", shown);
        }
        // 1500 coins are written in short form as "1.5K".
        Assert.Contains("lbl_Coin: 1.5K", shown);
        Assert.NotNull(Find<RawImage>("tex_Skin").texture);
        Assert.NotNull(Find<RawImage>("tex_Weapon").texture);
        Assert.NotNull(GameObject.Find("Role1001(Clone)"));
        Assert.NotNull(GameObject.Find("SmallBomb(Clone)"));
    }

    [Fact]
    public void TheSceneryScrollsAlongMinusZOnTheMenuAndSnapsBackPastLoopPos()
    {
        Start("wait 1");
        float first = GameObject.Find("Scene").transform.localPosition.z;
        Run("wait 1");
        float second = GameObject.Find("Scene").transform.localPosition.z;
        // After 1 s and 2 s the scene sits near z -5 and -10, about 5 units a second. By 4.5 s it
        // is back between -4 and -1, so it has wrapped.
        Assert.InRange(first, -6, -4);
        Assert.InRange(second, -11, -9);
        Run("wait 2.5");
        Assert.InRange(GameObject.Find("Scene").transform.localPosition.z, -4, -1);
    }

    [Fact]
    public void AListenerRemovingItselfDoesNotStopTheOthers()
    {
        var events = new EventMgr();
        int heard = 0;
        EventMgr.EventCallBack first = null;
        // The first listener removes itself while the event is being dispatched. The second must
        // still hear both dispatches, so heard reaches 2.
        first = (id, param) => events.RemoveEvent(EventName.UpdateCoin, first);
        events.AddEvent(EventName.UpdateCoin, first);
        events.AddEvent(EventName.UpdateCoin, (id, param) => heard += id == (int)EventName.UpdateCoin ? 1 : 0);
        events.DisEvent(EventName.UpdateCoin, null);
        events.DisEvent(EventName.UpdateCoin, null);
        Assert.Equal(2, heard);
    }
}
