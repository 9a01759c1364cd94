/*
 * Spawns UI panels through the pool manager and can start an entry tween on them; it also wraps
 * scene loading by name. Create adds a new component of the requested EffectWidget type, passes it
 * to the caller's callback, then starts at most one animation chosen by CloseType.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PanelManager:MonoBehaviour
{

    public enum CloseType
    {
        None,
        CutScreen,
        MoveInForUp,
        MoveInForDown,
        MoveOutToDownAndDestroy,
        MoveOutToUpAndDestroy,
        FadeIn,
        Popup
    }
    public static T Create<T>(string path, GameObject parent, ED_1Param<T> callback = null, CloseType type = CloseType.None, float duration = 0.9f, Ease ease = Ease.InOutSine, ED_1Param<T> tweencallback = null,float delay = 0f) where T: EffectWidget
    {
        GameObject go = Singleton<PoolManager>.Instance.CreatePool(path, PoolType.UI, parent);
        T t = go.AddComponent<T>();
        // The callback runs before any tween starts, so setup done there is in place when the
        // animation begins.
        if (callback != null)
        {
            callback(t);
        }

        if (type == CloseType.CutScreen)
        {

            // CutScreen passes a fixed 0.6 as the last argument instead of the caller's delay.
            t.BlankCutScreenIn<T>(duration, ease, tweencallback, 0.6f);
        }

        if (type == CloseType.MoveInForUp)
        {

            t.MoveInForUp<T>(duration, ease, tweencallback,delay);
        }

        if (type == CloseType.MoveInForDown)
        {
            t.MoveInForDown<T>(duration, ease, tweencallback,delay);
        }

        if (type == CloseType.FadeIn)
        {
            t.FadeIn<T>(duration, ease, tweencallback,delay);
        }
        if (type == CloseType.Popup)
        {
            t.Popup<T>(duration, ease, tweencallback,delay);
        }
        // None and both MoveOut types match no branch, so the panel comes back without an
        // animation.
        return t;
    }
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
