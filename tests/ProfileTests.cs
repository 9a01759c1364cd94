/*
 * Checks the game's tables and its saved profile without loading any scene. Each test gets a fresh
 * engine and a new profile file from GameWorld.Fresh, then calls GameArchives and the template
 * lookups directly. A Restart followed by Init stands in for a new launch reading the same file.
 * Anything checked after that pair must therefore come back from PlayerPrefs, not from memory.
 */
using UnityEngine;
using Xunit;

// Jobs 2 and 3: the tables and the profile kept across restarts.
public class ProfileTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from its own profile file in
    /// the en-US culture.
    /// </summary>
    public ProfileTests()
    {
        GameWorld.Fresh();
        // No scene to go to: the services are used without the start.
        GameApplication.StartupScene = "";
    }

    [Fact]
    public void ChineseStringsArePickedOnlyForChineseAndNumbersReadAlikeEverywhere()
    {
        // The English text is kept for comparison: French must fall back to it, while Chinese must
        // give a different text.
        string english = StringTemplate.Tem("@1034").text;
        GameWorld.Fresh("zh-CN");
        string chinese = StringTemplate.Tem("@1034").text;
        Assert.NotEqual(english, chinese);
        Assert.Equal("chinese", MTUtils.GetLanguage());
        GameWorld.Fresh("fr-FR");
        Assert.Equal(english, StringTemplate.Tem("@1034").text);
        // A comma-decimal language still reads the tables' dot decimals.
        Assert.Equal(-8.5f, MapTemplate.Tem("Map_02").CamareOffectZ);
        Assert.Equal(0.5f, ActorTemplate.Tem("101").MoveSpeed);
        Assert.Equal(0.8f, SoundTemplate.Tem("gold").volume);
    }

    [Fact]
    public void FirstLaunchUnlocksTheDefaultsAndCountsOneLoginDay()
    {
        // On an empty profile, Init writes unlock flags for the defaults only. Map_00, Boy, 101_0
        // and effect 0 read 1, while Map_02 and Panda read 0. The first launch counts one login
        // day.
        GameArchives.Init();
        Assert.Equal(1, PlayerPrefs.GetInt("UnClock-Map_00"));
        Assert.Equal(0, PlayerPrefs.GetInt("UnClock-Map_02"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnClock-Boy"));
        Assert.Equal(0, PlayerPrefs.GetInt("UnClock-Panda"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnClock-101_0"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnClockEffect-0"));
        Assert.Equal(1, GameArchives.LoginTimes);
        // A second launch on the same day is not another login day.
        GameWorld.Restart();
        GameArchives.Init();
        Assert.Equal(1, GameArchives.LoginTimes);
        // A launch on a later day is.
        PlayerPrefs.SetString("GA-LastLoginDate", "2000-1-1");
        GameWorld.Restart();
        GameArchives.Init();
        Assert.Equal(2, GameArchives.LoginTimes);
    }

    [Fact]
    public void AddExpAcrossTwoLevelsGrantsBothGifts()
    {
        GameArchives.Init();
        // At 450 exp the player is level 4. Adding 550 makes 1000 and level 6, so AddExp returns
        // 2, the levels gained, and the gifts of both levels are unlocked. One more point returns
        // 0.
        GameArchives.AddExp(450);
        Assert.Equal(4, GameArchives.PlayerExpTemp.Level);
        Assert.Equal(2, GameArchives.AddExp(550));
        Assert.Equal(6, GameArchives.PlayerExpTemp.Level);
        Assert.Equal(1, PlayerPrefs.GetInt("UnClock-Ninja"));
        Assert.Equal(1, PlayerPrefs.GetInt("UnClock-Map_02"));
        Assert.Equal(1000, PlayerPrefs.GetInt("GA-PlayerExp"));
        Assert.Equal(0, GameArchives.AddExp(1));
    }

    [Fact]
    public void ExpBracketAndProgressAtTheEdges()
    {
        GameArchives.Init();
        // Setting PlayerExp directly tests the bracket lookup. At 99 the player is still level 1,
        // and 100 starts level 2 with zero progress. At 175 the test expects exactly half of level
        // 2's bracket.
        GameArchives.PlayerExp = 0;
        Assert.Equal(1, GameArchives.GetExpTemp().Level);
        Assert.Equal(0f, GameArchives.GetExpProgress());
        GameArchives.PlayerExp = 99;
        Assert.Equal(1, GameArchives.GetExpTemp().Level);
        GameArchives.PlayerExp = 100;
        Assert.Equal(2, GameArchives.GetExpTemp().Level);
        Assert.Equal(0f, GameArchives.GetExpProgress());
        GameArchives.PlayerExp = 175;
        Assert.Equal(0.5f, GameArchives.GetExpProgress(), 3);
        // The last bracket is the cap: full progress from the second-to-last MaxExp on.
        GameArchives.PlayerExp = 9200;
        // From 9200 on, the level stays 15 even at 200000, and progress is pinned at 1.
        Assert.Equal(15, GameArchives.GetExpTemp().Level);
        Assert.Equal(1f, GameArchives.GetExpProgress());
        GameArchives.PlayerExp = 200000;
        Assert.Equal(15, GameArchives.GetExpTemp().Level);
    }

    [Fact]
    public void ChoicesAndGoldAreKeptAcrossARestart()
    {
        GameArchives.Init();
        // Each choice is saved through its setter. After Restart the in-memory copies are zeroed
        // by hand, so only the profile file can restore them in Init.
        GameArchives.SetSelectModel(2, "103");
        GameArchives.SetSelectColor(1);
        GameArchives.SetSelectBombEffect("2");
        GameArchives.AddGold(150, 0);
        GameArchives.PlayerName = "Bomber";
        // A new process starts with none of this in memory.
        GameWorld.Restart();
        GameArchives.PlayerModel = 0;
        GameArchives.PlayerColor = 0;
        GameArchives.BombEffectKey = "0";
        // sGoldCount is not public, so it is cleared by reflection, the same way GameWorld clears
        // its statics.
        GameWorld.SetStatic(typeof(GameArchives), "sGoldCount", 0);
        GameArchives.Init();
        Assert.Equal(2, GameArchives.PlayerModel);
        Assert.Equal(1, GameArchives.PlayerColor);
        Assert.Equal("2", GameArchives.BombEffectKey);
        Assert.Equal(150, GameArchives.GoldCount);
        Assert.Equal("Bomber", GameArchives.PlayerName);
    }
}
