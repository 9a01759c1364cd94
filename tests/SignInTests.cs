/*
 * Tests the daily sign-in calendar and the trial offer on the home screen. StartGame(signIn: true)
 * lets the calendar open by itself. Tapping an entry's background sprite either signs in or shows
 * a tip, and the checks read gold, the GA-SignIn count and which sprites are shown. LockOnly
 * prepares a profile with one item locked and sets the play count so the coming home screen is the
 * third. The offer is expected there.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

// Jobs 8 and 9: the daily sign-in calendar and the trial offer.
public class SignInTests
{
    const string Cal = "Canvas/SignInPanel/lis/";

    public SignInTests()
    {
        GameWorld.Fresh();
    }

    static bool Shown(string path)
    {
        return GameObject.Find(path) != null;
    }

    static string Tip()
    {
        return Text("Canvas/TipsParent/PopupTipsPanel/Text");
    }

    // Every shop item unlocked but the one under key (null: none), on the third home screen.
    static void LockOnly(string key)
    {
        foreach (ShopTemplate t in ShopTemplate.Lis())
        {
            // Skins are flagged under the ModelName of the shop entry's ActorTemplate; effects are
            // flagged under the entry's own key.
            PlayerPrefs.SetInt(t.ItemType == 1 ? "UnClock-" + ActorTemplate.Tem(t.ModelName).ModelName : "UnClockEffect-" + t.ModelName, 1);
        }
        if (key != null) PlayerPrefs.DeleteKey(key);
        // With 2 already counted, the next StartGame's home screen is the third; the last test
        // sees the count reach 3.
        GameArchives.s_play_timeCount = 2;
    }

    [Fact]
    public void SigningTodayGrantsItsGoldAndTheAdGrantsTheNextEntrysGold()
    {
        // Tapping sp_bg_2 on the first entry signs today. It grants 50 gold, sets GA-SignIn to 1
        // and switches the next entry to its sp_bg_0 sprite.
        GameWorld.StartGame(signIn: true);
        Tap(Cal + "item_0/sp_bg_2");
        Assert.Equal("签到成功", Tip());
        Assert.Equal(50, GameArchives.GoldCount);
        Assert.Equal(1, PlayerPrefs.GetInt("GA-SignIn"));
        Assert.True(Shown(Cal + "item_0/sp_issignin"));
        Assert.True(Shown(Cal + "item_1/sp_bg_0"));
        // The ad adds the next entry's 60 gold on top of the 50.
        Tap("Canvas/SignInPanel/Btn_Ads");
        EngineHost.Run(0.5f);
        Assert.Equal(50 + 60, GameArchives.GoldCount);
        Tap("Canvas/SignInPanel/Btn_Close");
        Assert.True(Shown("Canvas/HomePanel"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TodayIsSignedOnceAndShowsSignedWhenReopened()
    {
        GameWorld.StartGame(signIn: true);
        Tap(Cal + "item_0/sp_bg_2");
        // Today's stamp ends in a second sign-in, which only tips.
        EngineHost.Run(1.6f);
        Assert.Equal("今天已经签到过了", Tip());
        // Tapping the entry's sp_bg_1 sprite also only tips, and the gold stays at 50.
        Tap(Cal + "item_0/sp_bg_1");
        Assert.Equal("今天已经签到过了", Tip());
        Assert.Equal(50, GameArchives.GoldCount);
        Tap("Canvas/SignInPanel/Btn_Close");
        Tap("Canvas/HomePanel/Btn_SignIn");
        EngineHost.Run(1.6f);
        Assert.True(Shown(Cal + "item_0/sp_issignin"));
        Assert.True(Shown(Cal + "item_1/sp_bg_0"));
        Assert.Equal(1, PlayerPrefs.GetInt("GA-SignIn"));
    }

    [Fact]
    public void ALaterDayWaitsAndTodaysStampSignsByItself()
    {
        GameWorld.StartGame(signIn: true);
        // Tapping tomorrow's entry first only tips and gives nothing. 1.6 s later today's entry
        // signs by itself with its 50 gold.
        Tap(Cal + "item_1/sp_bg_0");
        Assert.Equal("先签到之前的", Tip());
        Assert.Equal(0, GameArchives.GoldCount);
        EngineHost.Run(1.6f);
        Assert.Equal("签到成功", Tip());
        Assert.Equal(50, GameArchives.GoldCount);
    }

    [Fact]
    public void TheLastEntryUnlocksItsGiftAndTheCalendarWrapsToTheThirdWeek()
    {
        // A count of 20 puts the calendar on the last day of its third week, shown as item_6_1
        // instead of item_6.
        PlayerPrefs.SetInt("GA-SignIn", 20);
        GameWorld.StartGame(signIn: true);
        Assert.False(Shown(Cal + "item_6"));
        Assert.Equal("Effect 3", GameObject.Find(Cal + "item_6_1/tx_count_1").GetComponent<Text>().text);
        Tap(Cal + "item_6_1/sp_bg_2");
        Assert.Equal(340, GameArchives.GoldCount);
        Assert.True(GameArchives.IsUnclockEffect("3"));
        // The sign-in would make 21, but the count wraps back to 14, the start of the third week.
        // That entry gave 340 gold and effect 3.
        Assert.Equal(14, PlayerPrefs.GetInt("GA-SignIn"));
        // The next day the page is the third week again, whose first day gives the Pirate.
        PlayerPrefs.SetInt("GA-SignInDate", 0);
        Tap("Canvas/SignInPanel/Btn_Close");
        // With the sign-in date cleared, the calendar opens as a new day on the third week's first
        // entry, item_0_1. It gives 90 gold and the Pirate and moves the count to 15.
        Tap("Canvas/HomePanel/Btn_SignIn");
        Assert.False(Shown(Cal + "item_0"));
        Tap(Cal + "item_0_1/sp_bg_2");
        Assert.Equal(340 + 90, GameArchives.GoldCount);
        Assert.True(GameArchives.IsUnclockObj("Pirate"));
        Assert.Equal(15, PlayerPrefs.GetInt("GA-SignIn"));
    }

    [Fact]
    public void TheThirdHomeScreenOffersALockedSkinAndTheAdPutsItOn()
    {
        // Only Panda is locked, so Panda is the only possible offer. Its ad puts Panda on for the
        // round while the saved model stays 0.
        LockOnly("UnClock-Panda");
        GameWorld.StartGame();
        Tap("Canvas/ProbationPanel/Btn_Ads");
        EngineHost.Run(0.7f);
        Assert.False(Shown("Canvas/ProbationPanel"));
        Assert.True(GameArchives.IsProbationPlayer);
        Assert.Equal("Panda", GameArchives.PlayerProbationModelKey);
        Transform player = Object.FindObjectOfType<PlayerActor>().transform;
        Assert.True(player.Find("Panda").gameObject.activeSelf);
        Assert.False(player.Find("Boy").gameObject.activeSelf);
        // A trial: the saved choice stays.
        Assert.Equal(0, PlayerPrefs.GetInt("GA-PlayerModel"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnEffectTrialIsForTheBombsAndNoNeedGrantsNothing()
    {
        LockOnly("UnClockEffect-2");
        GameWorld.StartGame();
        Tap("Canvas/ProbationPanel/Btn_NoNeed");
        EngineHost.Run(0.5f);
        Assert.False(Shown("Canvas/ProbationPanel"));
        Assert.False(GameArchives.IsProbationBomb);
        // keepPrefs resets the engine and statics but keeps this profile, so effect 2 is still the
        // only locked item. Setting the count to 2 again makes the next home screen a third one.
        GameWorld.Fresh(keepPrefs: true);
        GameArchives.s_play_timeCount = 2;
        GameWorld.StartGame();
        Tap("Canvas/ProbationPanel/Btn_Ads");
        EngineHost.Run(0.5f);
        Assert.True(GameArchives.IsProbationBomb);
        Assert.Equal("2", GameArchives.BombProbationEffectKey);
        Assert.False(GameArchives.IsProbationPlayer);
    }

    [Fact]
    public void NoOfferBeforeTheThirdHomeScreenNorWhenNothingIsLocked()
    {
        GameWorld.StartGame();
        Assert.False(Shown("Canvas/ProbationPanel"));
        GameWorld.Fresh(keepPrefs: true);
        LockOnly(null);
        GameWorld.StartGame();
        // The count does reach 3, but with nothing locked there is nothing to offer.
        Assert.Equal(3, GameArchives.s_play_timeCount);
        Assert.False(Shown("Canvas/ProbationPanel"));
    }
}
