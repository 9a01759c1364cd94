using UnityEngine;

/// <summary>
/// Plays sounds by key: OnKey2Audio maps the key to its clip, loop, delay and volume (set by
/// GameApplication to Sound2DKey2AudioProxy), and Sound2D plays it. Sound2D's one instance is
/// made here when missing.
/// </summary>
public class SampleSound2D
{
    public delegate void EventKey2AudioInfo(string key, out string clipResName, out bool isLoop, out float delay, out float volume);

    public delegate void EventKey2AudioInfoNoParam(string key, out string clipResName);

    public static EventKey2AudioInfo OnKey2Audio;

    public static EventKey2AudioInfoNoParam OnKey2AudioNoParam;

    private static Sound2D sSound2D;

    public static int PlayEffect(string key)
    {
        string clipResName;
        bool isLoop;
        float delay;
        float volume;
        OnKey2Audio(key, out clipResName, out isLoop, out delay, out volume);
        CheckSound2D();
        return Sound2D.PlayEffect(clipResName, isLoop, delay, volume);
    }

    // Sound2D has 2D sources only, so a sound at an object plays like any effect.
    public static int Play3DEffect(GameObject go, string key)
    {
        return PlayEffect(key);
    }

    //背景音乐(如地图的 BGMKey)
    public static void PlayBackground(string key, float volume = 1f, float fadeInDuration = 1f)
    {
        string clipResName;
        OnKey2AudioNoParam(key, out clipResName);
        CheckSound2D();
        Sound2D.PlayBackground(clipResName, volume, fadeInDuration);
    }

    private static void CheckSound2D()
    {
        if (sSound2D == null)
        {
            sSound2D = (Sound2D)Object.FindObjectOfType(typeof(Sound2D));
        }
        if (sSound2D == null)
        {
            GameObject go = new GameObject("Sound2D");
            Object.DontDestroyOnLoad(go);
            sSound2D = go.AddComponent<Sound2D>();
        }
    }
}
