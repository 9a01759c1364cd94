using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine and a fresh profile for each test: the engine is reset, PlayerPrefs points at a
/// new file, and the statics that a restart of the game would clear are cleared.
/// </summary>
static class GameWorld
{
    public static void Fresh(string culture = "en-US", bool keepPrefs = false)
    {
        EngineHost.Reset();
        // A device's language: its strings and the way it writes numbers.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo(culture);
        if (!keepPrefs)
        {
            PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid() + ".json");
        }
        Restart();
        ConfigManager.Reset();
    }

    /// <summary>What a new process would see: the profile re-read from its file.</summary>
    public static void Restart()
    {
        PlayerPrefs.FilePath = PlayerPrefs.FilePath;
        SetStatic(typeof(GameArchives), "isInit", false);
        SetStatic(typeof(GameArchives), "_gamearchives", null);
        foreach (Type t in new[] { typeof(ActorManager), typeof(PoolManager), typeof(TimerManager) })
        {
            Type s = typeof(Singleton<>).MakeGenericType(t);
            SetStatic(s, "applicationIsQuitting", false);
            SetStatic(s, "_instance", null);
        }
        TimerManager.timerList.Clear();
        SetStatic(typeof(GameApplication), "_instance", null);
        SetStatic(typeof(HomePanel), "sIsAutoSignIn", false);
        GameArchives.s_play_timeCount = 0;
        GameArchives.IsProbationPlayer = GameArchives.IsProbationBomb = false;
        // Sound2D's statics as a new process has them (mute re-read from the profile, no sources).
        typeof(Sound2D).TypeInitializer.Invoke(null, null);
    }

    /// <summary>
    /// The player's start: the first scene (GameApplication), the loading scene, the game scene, and
    /// frames until the home screen has shown. signIn: let the sign-in calendar open by itself.
    /// </summary>
    public static void StartGame(bool signIn = false)
    {
        GameApplication.StartupScene = "GameScene";
        RemoteSettings.Values["isopen_signin"] = signIn;
        EngineHost.LoadFirstScene("Main");
        for (int i = 0; i < 300 && UnityEngine.Object.FindObjectOfType<HomePanel>() == null; i++)
        {
            EngineHost.Step();
        }
        EngineHost.Step();
    }

    public static void Tap(string path)
    {
        Assert.True(EventSystem.Tap(GameObject.Find(path)), path);
        EngineHost.Step();
    }

    public static T Get<T>(string path) where T : Component
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    public static string Text(string path)
    {
        return Get<Text>(path).text;
    }

    public static void SetStatic(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }
}
