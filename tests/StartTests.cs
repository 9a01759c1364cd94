/*
 * Tests for the start to the home screen, sound, focus and pause, and the leaderboard. Each test
 * resets GameWorld and the recorded service state, then drives the game and reads back UI text,
 * audio sources, time, and the calls made to notifications, analytics, ads and the leaderboard.
 */
using System;
using System.Linq;
using Services;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

// Jobs 1, 10, 11 and 12: the start to the home screen, sound, focus and pause, the leaderboard.
public class StartTests
{
    /// <summary>
    /// Key into Social.BestScores, both for what AddExp reports and for the scores the tests load
    /// back.
    /// </summary>
    const string Board = "grp.BombPartyScore";

    /// <summary>
    /// xUnit builds a new instance for each test, so this reset runs before every one.
    /// </summary>
    public StartTests()
    {
        GameWorld.Fresh();
        // Drops any interval set by a test, so the next test falls back to the default 60 s
        // interval.
        RemoteSettings.Values.Remove("show_interstitial_ads_time");
        LocalNotifications.Scheduled.Clear();
        Analytics.SentEvents.Clear();
        Ads.InterstitialShown = 0;
        Social.BestScores.Clear();
    }

    // The Sound2D source playing the clip, or null.
    static AudioSource Playing(string clip)
    {
        // Only sources that are playing match, so a muted but playing source is still returned and
        // its mute flag can be checked.
        return GameObject.Find("Sound2D").GetComponents<AudioSource>().FirstOrDefault(s => s.isPlaying && s.clip.name == clip);
    }

    [Fact]
    public void TheFirstSceneLeadsToTheHomeScreenWithTheProfilesGoldAndLevel()
    {
        PlayerPrefs.SetInt("GA-GoldCount", 350);
        PlayerPrefs.SetInt("GA-PlayerExp", 150);
        GameWorld.StartGame();
        Assert.Equal("GameScene", SceneManager.GetActiveScene().name);
        Assert.Equal("350", Text("Canvas/HomePanel/sp_top/GoldPanel/tx_gold"));
        Assert.Equal("Lv.2", Text("Canvas/HomePanel/tx_level"));
        Assert.Equal("150/250", Text("Canvas/HomePanel/sp_exp/tx_exp"));
        // The 2 compares to two decimal places, so a fill near 0.333 passes.
        Assert.Equal(1 / 3f, Get<Image>("Canvas/HomePanel/sp_exp").fillAmount, 2);
        Assert.NotNull(GameObject.Find("Canvas/HomePanel/Btn_Draw/sp_drawNew"));
        // The player's model stands on the stage under the camera.
        PlayerActor player = UnityEngine.Object.FindObjectOfType<PlayerActor>();
        Assert.Same(player.gameObject, Camera.main.GetComponent<CameraMove>().Target);
        Assert.True(Vector3.Distance(Vector3.zero, player.transform.position) < 0.1f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheBalanceFollowsTheGoldAndTheDrawMarkNeedsGoldOrAnAd()
    {
        GameWorld.StartGame();
        GameArchives.GoldCount = 120;
        // The label is read only after 1.5 s of engine time, so it needn't update the moment
        // GoldCount changes.
        EngineHost.Run(1.5f);
        Assert.Equal("120", Text("Canvas/HomePanel/sp_top/GoldPanel/tx_gold"));
        // Under 200 gold with the draw's ad cooling down there is no draw to make.
        GameArchives.Inst.SetRewardVideoCD("draw");
        // The mark is re-evaluated only when this is called, so it is called again after each gold
        // change.
        UnityEngine.Object.FindObjectOfType<HomePanel>().CheckGashaponNew();
        Assert.Null(GameObject.Find("Canvas/HomePanel/Btn_Draw/sp_drawNew"));
        // At 200 gold the mark shows even while the draw's ad is still cooling down.
        GameArchives.GoldCount = 200;
        UnityEngine.Object.FindObjectOfType<HomePanel>().CheckGashaponNew();
        Assert.NotNull(GameObject.Find("Canvas/HomePanel/Btn_Draw/sp_drawNew"));
    }

    [Fact]
    public void SoundsPlayTheirClipsByKeyAndMuteIsKeptAcrossARestart()
    {
        GameWorld.StartGame();
        Assert.True(Playing("bgm_home").loop);
        EventSystem.Tap(GameObject.Find("Canvas/HomePanel/Btn_Shop"));
        Assert.False(Playing("click").mute);
        Sound2D.IsSoundEffectMute = true;
        Sound2D.IsBackgroundMute = true;

        // The restart keeps PlayerPrefs, and the mute flags set just before are expected to come
        // back after it.
        GameWorld.Fresh(keepPrefs: true);
        GameWorld.StartGame();
        Assert.True(Playing("bgm_home").mute);
        EventSystem.Tap(GameObject.Find("Canvas/HomePanel/Btn_Shop"));
        Assert.True(Playing("click").mute);
    }

    [Fact]
    public void LosingFocusSchedulesTheRemindersAndPausesTime()
    {
        GameWorld.StartGame();
        EngineHost.SetFocus(false);
        // Assert.Equal on sequences checks order too, so the three reminders must be scheduled in
        // this order with their template texts.
        Assert.Equal(new[] { "notify:nextday", "notify:thirdday", "notify:fourthday" }.Select(k => MessageTemplate.Tem(k).text.text),
            LocalNotifications.Scheduled.Select(n => n.Text));
        Assert.Equal(0f, Time.timeScale);
        float time = Time.time;
        EngineHost.Run(1f);
        // With timeScale at 0, a second of engine time leaves Time.time unchanged.
        Assert.Equal(time, Time.time);
        // Single fails on zero or several matches, so losing focus must send exactly one
        // background event.
        var background = Analytics.SentEvents.Single(e => e.Key == "background").Value;
        Assert.Equal(0, background["type"]);

        EngineHost.SetFocus(true);
        Assert.Equal(1f, Time.timeScale);
        // Regaining focus cancels the reminders scheduled on losing it.
        Assert.Empty(LocalNotifications.Scheduled);
        // Back within 60 s of the last ad: none.
        Assert.Equal(0, Ads.InterstitialShown);
    }

    [Fact]
    public void AnInterstitialShowsOnReturnOnlyOnceItsIntervalHasPassed()
    {
        GameWorld.StartGame();
        EngineHost.SetFocus(false);
        // 61 s back is just past the 60 s default, so the return shows one ad.
        GameArchives.s_last_show_ads_time = DateTime.Now.AddSeconds(-61);
        EngineHost.SetFocus(true);
        Assert.Equal(1, Ads.InterstitialShown);
        Assert.Contains(Analytics.SentEvents, e => e.Key == "interstitial");
        // The interval comes from the remote settings.
        RemoteSettings.Values["show_interstitial_ads_time"] = 120;
        EngineHost.SetFocus(false);
        // Against the 120 s interval, 61 s is too short, so the count stays at 1.
        GameArchives.s_last_show_ads_time = DateTime.Now.AddSeconds(-61);
        EngineHost.SetFocus(true);
        Assert.Equal(1, Ads.InterstitialShown);
    }

    [Fact]
    public void ExperienceIsReportedAndALoadedScoreKeepsTheHigher()
    {
        // With no startup scene, the profile is set up by Init alone, without StartGame.
        GameApplication.StartupScene = "";
        GameArchives.Init();
        GameArchives.AddExp(150);
        Assert.Equal(150, Social.BestScores[Board].value);

        // A loaded score below the local experience leaves it.
        Social.BestScores[Board] = new Social.Score { leaderboardID = Board, value = 100 };
        GameArchives.GameCenterLoadScores(true);
        Assert.Equal(150, GameArchives.PlayerExp);

        // One above raises it, kept in the profile, and the level with it.
        Social.BestScores[Board] = new Social.Score { leaderboardID = Board, value = 1200 };
        GameArchives.GameCenterLoadScores(true);
        Assert.Equal(1200, GameArchives.PlayerExp);
        Assert.Equal(1200, PlayerPrefs.GetInt("GA-PlayerExp"));
        // The raised experience of 1200 makes the level 6.
        Assert.Equal(6, GameArchives.PlayerExpTemp.Level);
    }
}
