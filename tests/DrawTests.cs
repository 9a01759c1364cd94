/*
 * Runs the lucky-draw panel end to end through the game world. The constructor resets the world
 * and fakes the ad service so a rewarded ad is ready and counts as watched. Each test sets the
 * gold balance in PlayerPrefs, starts the game, opens the panel from the home screen and taps
 * buttons by scene path. Time passes only by stepping the engine host. The asserts read the saved
 * archives, button interactability, panel text and sprites, and the clips heard while frames ran.
 */
using System;
using System.Collections.Generic;
using Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

// Job 7: the lucky draw.
public class DrawTests
{
    const string Draw = "Canvas/DrawPanel/";

    public DrawTests()
    {
        GameWorld.Fresh();
        // Clearing the show count here means the count checked later covers only the ads this test
        // shows.
        Ads.RewardedReady = Ads.RewardedWatched = true;
        Ads.RewardedShown = 0;
    }

    static void OpenDraw(int gold)
    {
        // The balance is written before StartGame, so the game starts with it; 500 leaves 300
        // after one draw at 200.
        PlayerPrefs.SetInt("GA-GoldCount", gold);
        GameWorld.StartGame();
        Tap("Canvas/HomePanel/Btn_Draw");
    }

    // Runs the frames and gives the clips the sound sources played meanwhile.
    static HashSet<string> RunHearing(float seconds)
    {
        var heard = new HashSet<string>();
        // Takes seconds * 60 steps, sampling the playing sources after each one, so a clip that
        // starts and stops within a single step is not recorded.
        for (int i = 0; i < seconds * 60; i++)
        {
            EngineHost.Step();
            foreach (AudioSource s in GameObject.Find("Sound2D").GetComponents<AudioSource>())
                if (s.isPlaying) heard.Add(s.clip.name);
        }
        return heard;
    }

    [Fact]
    public void AGoldDrawFromHomePlaysTheMachineAndGrantsThePrize()
    {
        OpenDraw(500);
        Tap(Draw + "btn_gold");
        // 500 - 200 = 300, and the gold is already taken at the tap, before any frame runs.
        Assert.Equal(300, GameArchives.GoldCount);
        Assert.False(Get<Button>(Draw + "btn_close").interactable);
        HashSet<string> heard = RunHearing(4f);
        // Superset takes the expected set first, so this checks that every clip heard is one of
        // these eight, not that all eight played.
        Assert.Superset(new HashSet<string> { "Wobble", "switch", "d1", "d2", "agg", "fraction", "rareGashapon", "Cheer" }, heard);
        // A new profile's first draw is the 1012 effect.
        Assert.Equal("New item unlocked!", Get<Text>("Canvas/GiftPanel/tx_title").text);
        Assert.Equal("icon_effect_1", Get<Image>("Canvas/GiftPanel/sp_icon").sprite.name);
        Assert.True(GameArchives.IsUnclockEffect("1"));
        EngineHost.Run(2f);
        // With 300 gold left, which covers another 200 draw, the gold button is usable again once
        // the machine finishes.
        Assert.True(Get<Button>(Draw + "btn_gold").interactable);
        Tap("Canvas/GiftPanel/Btn_Close");
        Tap(Draw + "btn_close");
        EngineHost.Run(0.5f);
        Assert.Null(GameObject.Find("Canvas/DrawPanel"));
        // The new-draw mark is still on the home button, since the remaining gold still covers a
        // draw.
        Assert.NotNull(GameObject.Find("Canvas/HomePanel/Btn_Draw/sp_drawNew"));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheGoldButtonTakes200AndIsOffBelowIt()
    {
        OpenDraw(200);
        Tap(Draw + "btn_gold");
        EngineHost.Run(6.5f);
        Assert.Equal(0, GameArchives.GoldCount);
        // At zero gold the ad draw stays available while the gold button turns off.
        Assert.True(Get<Button>(Draw + "btn_ads").interactable);
        Assert.False(Get<Button>(Draw + "btn_gold").interactable);
        // Taps the disabled gold button directly; the lottery total staying at one and the balance
        // at zero show that it started no second draw.
        EventSystem.Tap(GameObject.Find(Draw + "btn_gold"));
        EngineHost.Run(4f);
        Assert.Equal(1, PlayerPrefs.GetInt("LOTTERTY_TOTAL_TIMES_KEY"));
        Assert.Equal(0, GameArchives.GoldCount);
    }

    static GiftPanel Gift(string result)
    {
        // Builds the gift panel straight from a result string, without a draw, and runs 2.6
        // seconds of frames for it.
        GiftPanel gift = PanelManager.Create<GiftPanel>("UI/Prefabs/GiftPanel", GameObject.Find("Canvas"), p => p.lotteryResultString = result);
        EngineHost.Run(2.6f);
        return gift;
    }

    [Fact]
    public void GiftPanelCreditsACoinPrize()
    {
        GameWorld.StartGame();
        // The 150 in the middle of the result string is credited to the balance and shown in the
        // title as +150.
        GiftPanel gift = Gift("coin_150_2");
        Assert.Equal(150, GameArchives.GoldCount);
        Assert.Equal("+150", gift.transform.Find("tx_title").GetComponent<Text>().text);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void AnAdDrawHidesTheAdButtonUntilTheCooldownEnds()
    {
        OpenDraw(0);
        // An ad closed early draws nothing.
        Ads.RewardedWatched = false;
        Tap(Draw + "btn_ads");
        // An early-closed ad starts no cooldown.
        Assert.False(GameArchives.Inst.IsRewardVideoCD("draw"));
        Ads.RewardedWatched = true;
        Tap(Draw + "btn_ads");
        // Two shows are counted: the ad closed early and the one that was watched.
        Assert.Equal(2, Ads.RewardedShown);
        Assert.Null(GameObject.Find(Draw + "btn_ads"));
        // The countdown reads 02:xx or 03:xx.
        Assert.Matches("^0[23]:[0-5][0-9]$", Get<Text>(Draw + "mask/time").text);
        EngineHost.Run(7f);
        Assert.Equal("New item unlocked!", Get<Text>("Canvas/GiftPanel/tx_title").text);
        Tap("Canvas/GiftPanel/Btn_Close");
        Tap(Draw + "btn_close");
        EngineHost.Run(0.5f);
        // No gold and no ad: the draw mark is off, and the panel opens with the countdown.
        Assert.Null(GameObject.Find("Canvas/HomePanel/Btn_Draw/sp_drawNew"));
        Tap("Canvas/HomePanel/Btn_Draw");
        Assert.Null(GameObject.Find(Draw + "btn_ads"));
        // A cooldown whose end (wall-clock time, as the game keeps it) has passed brings the button back.
        PlayerPrefs.SetString("RewardVideoCD_draw", DateTime.Now.AddSeconds(-1).ToString());
        Tap(Draw + "btn_close");
        EngineHost.Run(0.5f);
        Tap("Canvas/HomePanel/Btn_Draw");
        EngineHost.Run(1.1f);
        Assert.True(Get<Button>(Draw + "btn_ads").interactable);
        Assert.Null(GameObject.Find(Draw + "mask"));
        Assert.Empty(EngineHost.Errors);
    }
}
