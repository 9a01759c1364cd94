/*
 * Drives the shop from a started game. OpenShop sets the gold, taps the home screen's shop button
 * and waits a second for the panel. The tests then tap item buttons and check PlayerPrefs and the
 * panel's labels. The constructor empties the static new-unlock lists so that "new" marks from
 * another test cannot show up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

// Job 6: the shop.
public class ShopTests
{
    const string Shop = "Canvas/ShopPanel/";
    const string Actors = Shop + "ActorContent/";

    public ShopTests()
    {
        GameWorld.Fresh();
        GameArchives.newUnlockItemList.Clear();
        GameArchives.newUnlockActorList.Clear();
        GameArchives.newUnlockEffectList.Clear();
    }

    static void OpenShop(int gold)
    {
        GameArchives.GoldCount = gold;
        Tap("Canvas/HomePanel/Btn_Shop");
        EngineHost.Run(1f);
    }

    [Fact]
    public void BuyingASkinWithEnoughGoldUnlocksItTakesThePriceAndWearsIt()
    {
        GameWorld.StartGame();
        // 1000 gold minus the 400 left means Actor_1 costs 600. That is why 599 gold in the next
        // test is one short.
        OpenShop(1000);
        // Select shows the skin's stats, here a move of 40 out of 100, without buying it.
        Tap(Actors + "Actor_1/Btn_Select");
        Assert.Equal("40/100", Text(Shop + "attribute/tx_move"));
        Tap(Actors + "Actor_1/Btn_Buy");
        Assert.Equal(400, PlayerPrefs.GetInt("GA-GoldCount"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnClock-Panda"));
        Assert.Equal(1, PlayerPrefs.GetInt("GA-PlayerModel"));
        // Two of six skins are owned after the purchase: the default Boy and Panda.
        Assert.Equal("2/6", Text(Shop + "tx_actor"));
        Assert.NotNull(GameObject.Find(Actors + "Actor_1/sp_inuse"));
        Assert.Null(GameObject.Find(Actors + "Actor_1/Btn_Buy"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TooLittleGoldShowsTheTipAndChangesNothing()
    {
        GameWorld.StartGame();
        OpenShop(599);
        Tap(Actors + "Actor_1/Btn_Buy");
        // The tip is string @1034 from the table, the same one ProfileTests compares across
        // cultures.
        Assert.Equal(StringTemplate.Tem("@1034").text, Text("Canvas/TipsParent/PopupTipsPanel/Text"));
        Assert.Equal(599, PlayerPrefs.GetInt("GA-GoldCount"));
        Assert.False(GameArchives.IsUnclockObj("Panda"));
        Assert.Equal(0, PlayerPrefs.GetInt("GA-PlayerModel"));
        Assert.NotNull(GameObject.Find(Actors + "Actor_1/sp_lock"));
    }

    [Fact]
    public void UseWearsAnOwnedSkinOrKeepsAnOwnedEffectForFree()
    {
        GameWorld.StartGame();
        // Type 3 with a key unlocks a skin and type 4 an effect, the same pairs used in
        // UnclockObjectives strings.
        GameArchives.ShopUnclock("3", "Robot");
        GameArchives.ShopUnclock("4", "2");
        OpenShop(0);
        // Actor_1 is still locked, so it has no Use button, and the fresh unlock marks the actor
        // tab as new.
        Assert.Null(GameObject.Find(Actors + "Actor_1/Btn_Use"));
        Assert.NotNull(GameObject.Find(Shop + "Btn_Actor/new_Actor"));
        // Viewing the new skin takes its "new" marks away.
        Tap(Actors + "Actor_2/Btn_Select");
        Assert.Null(GameObject.Find(Shop + "Btn_Actor/new_Actor"));
        Assert.Null(GameObject.Find(Actors + "Actor_2/sp_new"));
        Tap(Actors + "Actor_2/Btn_Use");
        Assert.Equal(2, PlayerPrefs.GetInt("GA-PlayerModel"));
        Tap(Shop + "Btn_Effect");
        Tap(Shop + "EffectContent/Effect_2/Btn_Use");
        Assert.Equal("2", PlayerPrefs.GetString("GA-BombEffectKey"));
        Assert.NotNull(GameObject.Find(Shop + "EffectContent/Effect_2/sp_inuse"));
        // Using items already owned costs nothing, so gold stays at 0.
        Assert.Equal(0, GameArchives.GoldCount);
    }

    [Fact]
    public void TheUnlockedCountAndBarFollowTheFlags()
    {
        GameWorld.StartGame();
        // The string lists type and key pairs: Ninja and Alien as skins. With Boy that makes 3 of
        // 6, so the bar is half filled.
        GameArchives.UnclockObjectives("icon_actor_ninja", "3,Ninja,3,Alien");
        OpenShop(0);
        Assert.Equal("3/6", Text(Shop + "tx_actor"));
        Assert.Equal(0.5f, GameObject.Find(Shop + "slider_actor").GetComponent<Image>().fillAmount, 3);
    }

    [Fact]
    public void UnlockFlagsOfAGiftAreReadBackAfterARestart()
    {
        GameApplication.StartupScene = "";
        GameArchives.Init();
        // The pairs unlock skin Ninja and effect 2. After Restart and Init both read back as
        // unlocked, while Robot and effect 3 stay locked.
        GameArchives.UnclockObjectives("icon_effect_2", "3,Ninja,4,2");
        GameWorld.Restart();
        GameArchives.Init();
        Assert.True(GameArchives.IsUnclockObj("Ninja") && GameArchives.IsUnclockEffect("2"));
        Assert.False(GameArchives.IsUnclockObj("Robot") || GameArchives.IsUnclockEffect("3"));
    }
}
