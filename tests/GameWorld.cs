using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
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
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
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
    }

    public static void SetStatic(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }
}
