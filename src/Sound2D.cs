/*
 * Plays 2D background music and sound effects loaded by resource name, through static calls that
 * add AudioSource components to the single instance's GameObject. Awake must run before any Play
 * call, since both play paths dereference that instance. Background music uses one lazily created
 * source with a DOTween fade-in. Each effect takes an idle source from a growing pool, gets an
 * increasing id mapped to that source, and Update drops ids whose source stopped. Both mute flags
 * persist in PlayerPrefs and are read from there once.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public sealed class Sound2D :MonoBehaviour{
	
    private static Sound2D _instance = null;//Sound2D的实例对象

    private static bool sFirstReadSoundEffectMute = true;//是否第一次读取音效静音状态
    private static bool sIsSoundEffectMute = false;//音效静音状态

    private static bool sFirstReadBackgroundMute = true;//是否第一次读取背景音乐静音状态
    private static bool sIsBackgroundMute = false;//背景音乐静音状态

    private static AudioSource sAudioBackgroundSource = null;//背景音乐音源

    private static string sLastClipResName = "";

    /// <summary>
    /// An id stays here only while its source plays; once Update or a stop call removes it, every
    /// id-based query treats the id as unknown.
    /// </summary>
    private static Dictionary<int, AudioSource> sAudioEffectSources = new Dictionary<int, AudioSource>();//音效音源(播放中的)
    /// <summary>
    /// The pool never shrinks, and a source is reused as soon as it is not playing.
    /// </summary>
    private static List<AudioSource> sAudioEffectSourceBuffer = new List<AudioSource>();//音效音源缓存(全部的,含播放中和未播放的)

    private static int sAutomaticId = 0;//自增的id种子

    /// <summary>
    /// Update collects finished keys first, because removing from a Dictionary while enumerating it
    /// throws InvalidOperationException.
    /// </summary>
    private List<int> mWaitRemoveList = new List<int>();//待移除的id列表

    void Awake() {
        // Setting the instance here is what lets the static methods reach a GameObject to attach
        // sources to.
        _instance = this;

        gameObject.AddComponent<AudioListener>();
    }

    /// <summary>
    /// 是否音效静音
    /// </summary>
    public static bool IsSoundEffectMute {
        get {
            // The first get loads the saved value, where a missing key gives 0 and so false. A set
            // before any get leaves the flag true, so that get reloads the value the setter just
            // saved, and the result stays the same.
            if (sFirstReadSoundEffectMute) {
                sIsSoundEffectMute = PlayerPrefs.GetInt("IsSoundEffectMute", 0) == 1;
                sFirstReadSoundEffectMute = false;
            }
            return sIsSoundEffectMute;
        }
        set {
            // The value is saved before the cache is updated, so it carries over to later
            // sessions.
            PlayerPrefs.SetInt("IsSoundEffectMute", value ? 1 : 0);

            sIsSoundEffectMute = value;
            //立刻对全部的音效音源起作用
            foreach (AudioSource source in sAudioEffectSourceBuffer) {
                source.mute = value;
            }
        }
    }

    /// <summary>
    /// 是否背景音乐静音
    /// </summary>
    public static bool IsBackgroundMute {
        get {
            if (sFirstReadBackgroundMute) {
                sIsBackgroundMute = PlayerPrefs.GetInt("IsBackgroundMute", 0) == 1;
                sFirstReadBackgroundMute = false;
            }
            return sIsBackgroundMute;
        }
        set {
            PlayerPrefs.SetInt("IsBackgroundMute", value ? 1 : 0);

            sIsBackgroundMute = value;
            //立刻对背景音乐的音源起作用
            if (sAudioBackgroundSource != null) {
                sAudioBackgroundSource.mute = value;
            }
        }
    }

    #region 背景音乐接口

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="clipResName">背景音乐的资源名字</param>
    /// <param name="volume">背景音乐音量,范围0~1，0是静音，1是最大音量</param>
    /// <param name="fadeInDuration">淡入的时长</param>
    public static void PlayBackground(string clipResName, float volume, float fadeInDuration) {
        //如果背景音乐的音源不存在,那么首先创建一个背景音乐的音源
        if (sAudioBackgroundSource == null) {
            // All fades and playback share this one source, so starting a new track replaces the
            // current one rather than mixing with it.
            sAudioBackgroundSource = _instance.gameObject.AddComponent<AudioSource>();
        }

        // The call does nothing when the same name is still playing; for example, a second
        // PlayBackground("a", 0.5f, 2) keeps the first playback and its fade, and ignores the new
        // volume.
        if (!(sAudioBackgroundSource.isPlaying && sLastClipResName == clipResName)) {
            sLastClipResName = clipResName;

            sAudioBackgroundSource.clip = Resources.Load<AudioClip>(sLastClipResName);
            sAudioBackgroundSource.loop = true;
            sAudioBackgroundSource.mute = IsBackgroundMute;
            // Volume starts at 0 so the tween below rises from silence to the target over
            // fadeInDuration.
            sAudioBackgroundSource.volume = 0;

            // Any earlier fade on this source is killed first so it cannot keep changing the
            // volume alongside the new one.
            DOTween.Kill(sAudioBackgroundSource);
            sAudioBackgroundSource.DOFade(volume, fadeInDuration);

            sAudioBackgroundSource.Play();
        }
    }

    /// <summary>
    /// 关闭背景音乐
    /// </summary>
    public static void StopBackground() {
        if (sAudioBackgroundSource != null) {
            if (sAudioBackgroundSource.isPlaying) {
                sAudioBackgroundSource.Stop();

                // With the name cleared, a later call with the same name cannot match it.
                sLastClipResName = "";
            }
        }
    }
    #endregion


    #region 音效接口

    void Update() {
        if (sAudioEffectSources.Count > 0) {
            //检测是不是有音效播放完毕
            foreach (KeyValuePair<int, AudioSource> kv in sAudioEffectSources) {
                // Effects whose source has stopped, whether they finished or were stopped outside
                // this class, are marked here.
                if (!kv.Value.isPlaying) {
                    mWaitRemoveList.Add(kv.Key);
                }
            }

            //将已经播放完的音效移除
            for (int i = 0; i < mWaitRemoveList.Count; i++) {
                sAudioEffectSources.Remove(mWaitRemoveList[i]);
            }

            mWaitRemoveList.Clear();
        }
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="clipResName">音效的资源名字</param>
    /// <returns>此音效的id</returns>
    public static int PlayEffect(string clipResName) {
        return PlayEffect(clipResName, false, 0, 1);
    }

    /// <summary>
    /// 播放音效(延迟播放)
    /// </summary>
    /// <param name="clipResName">音效的资源名字</param>
    /// <param name="delay">延迟时间(秒)</param>
    /// <returns>此音效的id</returns>
    public static int PlayEffect(string clipResName, float delay) {
        return PlayEffect(clipResName, false, delay, 1);
    }

    /// <summary>
    /// 播放音效
    /// </summary>
    /// <param name="clipResName">音效的资源名字</param>
    /// <param name="isLoop">音效是否循环播放</param>
    /// <param name="delay">延迟时间(秒)</param>
    /// <param name="volume">音量,范围0~1，0是静音，1是最大音量</param>
    /// <returns>此音效的id</returns>
    public static int PlayEffect(string clipResName, bool isLoop, float delay, float volume) {
        // The id advances before a source is chosen, so the first id handed out is 1.
        sAutomaticId++;

        //检测是否有空闲的音源
        AudioSource source = null;
        // The first idle source in pool order is taken, so the pool grows only when every source
        // is busy.
        foreach (AudioSource temp in sAudioEffectSourceBuffer) {
            if (!temp.isPlaying) {
                source = temp;
                break;
            }
        }

        //如果没有空闲的音源，那么创建一个新的音源
        if (source == null) {
            source = _instance.gameObject.AddComponent<AudioSource>();
            sAudioEffectSourceBuffer.Add(source);
        }

        sAudioEffectSources.Add(sAutomaticId, source);

        source.clip = Resources.Load<AudioClip>(clipResName);
        source.loop = isLoop;
        // New effects pick up the current mute setting; later changes reach them through the
        // IsSoundEffectMute setter.
        source.mute = IsSoundEffectMute;
        source.volume = volume;
        source.playOnAwake = false;
        // A zero or negative delay plays at once.
        if (delay > 0) {
            source.PlayDelayed(delay);
        } else {
            source.Play();
        }

        return sAutomaticId;
    }

    /// <summary>
    ///查询音效的进度
    /// </summary>
    /// <param name="id">音效的id，此id是方法PlayEffect的返回值id</param>
    /// <returns>返回音效的进度，单位为秒</returns>
    public static float GetEffectTime(int id) {
        AudioSource source = QueryEffect(id);
        // Unknown or pruned ids report 0 rather than failing.
        return source == null ? 0 : source.time;
    }

    /// <summary>
    /// 音效是否正在播放
    /// </summary>
    /// <param name="id">音效的id，此id是方法PlayEffect的返回值id</param>
    /// <returns>音效是否正在播放</returns>
    public static bool IsEffectPlaying(int id) {
        AudioSource source = QueryEffect(id);
        return source == null ? false : source.isPlaying;
    }

    /// <summary>
    /// 关闭一个音效
    /// </summary>
    /// <param name="id">音效的id</param>
    public static void StopEffect(int id) {
        // The source is stopped and unregistered but stays in the pool for reuse.
        if (sAudioEffectSources.ContainsKey(id)) {
            sAudioEffectSources[id].Stop();
            sAudioEffectSources.Remove(id);
        }
    }

    /// <summary>
    /// 关闭全部的音效
    /// </summary>
    public static void StopAllEffect() {
        foreach (KeyValuePair<int, AudioSource> kv in sAudioEffectSources) {
            kv.Value.Stop();
        }
        // Entries are cleared after the loop, because Stop does not touch the dictionary while it
        // is enumerated.
        sAudioEffectSources.Clear();
    }


    /// <summary>
    /// 查询某个音效系统中对应的音源
    /// </summary>
    /// <param name="id">音效的id，此id是方法PlayEffect的返回值id</param>
    /// <returns>返回某个音效系统中对应的音源</returns>
    public static AudioSource QueryEffect(int id) {
        // This returns null for ids never issued, stopped, or already pruned by Update.
        if (!sAudioEffectSources.ContainsKey(id)) {
            return null;
        }

        return sAudioEffectSources[id];
    }

    #endregion
}
