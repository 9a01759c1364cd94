/// <summary>
/// Looks up a SoundTemplate by key and copies its clip resource path into out parameters, plus the
/// loop flag, delay and volume in the full variant.
/// </summary>
public class Sound2DKey2AudioProxy  {

    public static void OnKey2Audio(string key, out string clipResName, out bool isLoop, out float delay, out float volume)
    {
        SoundTemplate t = SoundTemplate.Tem(key);

        clipResName = t.ClipPath;
        isLoop = t.IsLoop;
        delay = t.Delay;
        volume = t.volume;
    }

    public static void OnKey2AudioNoParam(string key, out string clipResName)
    {
        SoundTemplate t = SoundTemplate.Tem(key);
        clipResName = t.ClipPath;
    }


    
}
