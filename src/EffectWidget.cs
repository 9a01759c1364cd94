/*
 * Base class for UI panels that animate themselves in and out with DOTween. Awake caches the
 * scene's Canvas rect, this object's CanvasGroup (adding one if it is absent) and the CutScreen
 * group. It then centres the panel and calls the subclass hook, and Start calls the second hook.
 * Every entry animation turns raycasts off first, turns them back on when it completes, and then
 * passes the panel, cast to T, to the callback. Exit animations leave raycasts off and destroy the
 * object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Effectを表すWidget
/// </summary>
public abstract class EffectWidget : MonoBehaviour
{
    /// <summary>
    /// Its sizeDelta.y is the distance used to park the panel one full canvas height above or below
    /// the centre.
    /// </summary>
    private RectTransform mCanvasRect;
    private CanvasGroup mCanvasGroup;
    /// <summary>
    /// Overlay found through the canvas, faded by the BlankCutScreen methods to cover this panel's
    /// entry or exit.
    /// </summary>
    private CanvasGroup mCutScreen;

    void Awake()
    {
        // Looked up by the name Canvas, so an object with exactly that name must exist before
        // Awake, or the GetComponent and FindComponent calls here throw.
        mCanvasRect = GameObject.Find("Canvas").GetComponent<RectTransform>();
        mCanvasGroup = gameObject.GetComponent<CanvasGroup>();
        mCutScreen = mCanvasRect.gameObject.FindComponent<CanvasGroup>("CutScreen");
        
        if(mCanvasGroup == null){
            mCanvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
        
        // Centres the panel in its parent before the subclass setup runs.
        gameObject.transform.localPosition = new Vector2(0,0);
        SuperOnAwake();
    }

    void Start()
    {
        SuperOnStart();
    }

    #region Override
    protected abstract void SuperOnAwake();
    protected abstract void SuperOnStart();
    #endregion

    #region UI Function
    /// <summary>
    /// 指定した座標にEffectをおく。Moveの前処理に使う。
    /// </summary>
    /// <param name="StartPos">   
    /// 座標は以下のとおり。
    ///     ↑ 1
    ///    0 ｷ -1 ↓
    /// </param>
    public void PlaceToSide(int StartPos = 0)
    {
        // The offset is a whole canvas height: with a 1920-high canvas, 1 gives y = 1920, -1 gives
        // y = -1920, and 0 gives the centre.
        gameObject.transform.localPosition = new Vector2(0, StartPos * mCanvasRect.sizeDelta.y);
    }

    /// <summary> Effect中にタッチされないようにブロックをする。 </summary>
    public void SetBlocksRaycasts(bool isOpen)
    {
        mCanvasGroup.blocksRaycasts = isOpen;
    }

    /// <summary> 下からちゃぽーんで登場 </summary>
    public void MoveInForUp<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T:EffectWidget
    {
        PlaceToSide(1);

        SetBlocksRaycasts(false);

        // Kills tweens tied to this CanvasGroup, so a new move or fade replaces one still running
        // instead of competing with it.
        mCanvasGroup.DOKill(false);

        gameObject.transform.DOLocalMove(new Vector2(0, 0), duration)
            .SetEase(ease)
            .OnComplete(() =>
            {
                SetBlocksRaycasts(true);
                // If the panel is not a T, the as-cast passes null to the callback.
                callback?.Invoke(this as T);
            })
            .SetId(mCanvasGroup)
            .SetDelay(delay);
    }

    /// <summary> フェードイン。リザルトが相当する </summary>
    public void FadeIn<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T:EffectWidget
    {
        SetBlocksRaycasts(false);

        // Alpha is forced to 0 first, so the fade always starts from invisible even if an earlier
        // fade was cut off.
        mCanvasGroup.alpha = 0f;

        mCanvasGroup.DOKill(false);

        // SetUpdate(true) runs this fade on unscaled time, so it still completes while
        // Time.timeScale is 0.
        DOTween.To(()=> mCanvasGroup.alpha, (a)=> mCanvasGroup.alpha = a, 1f, duration)
            .SetEase(ease)
            .SetId(mCanvasGroup)
            .SetUpdate(true)
            .OnComplete(() =>
            {
                SetBlocksRaycasts(true);
                callback?.Invoke(this as T);
            })
            .SetDelay(delay);
    }

    /// <summary> 上からちゃぽーんで登場 </summary>
    public void MoveInForDown<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget
    {
        PlaceToSide(-1);

        SetBlocksRaycasts(false);

        mCanvasGroup.DOKill(false);

        gameObject.transform.DOLocalMove(new Vector2(0, 0), duration)
            .SetEase(ease)
            .OnComplete(()=> { 
                SetBlocksRaycasts(true);
                callback?.Invoke(this as T);
            })
            .SetId(mCanvasGroup)
            .SetDelay(delay);
    }

    /// <summary> 上にふわーんで消えて消滅→Destroy </summary>
    public void MoveOutToUpAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0f)
    {
        SetBlocksRaycasts(false);

        mCanvasGroup.DOKill(false);

        // Keeps x and moves to plus one canvas height, taking the panel off the top edge.
        gameObject.transform.DOLocalMove(new Vector2(gameObject.transform.localPosition.x, mCanvasRect.sizeDelta.y), duration)
            .SetEase(ease)
            .OnComplete(() =>
            {
                callback?.Invoke();
                // The callback runs before Destroy, so it can still use the panel; Unity applies
                // the destruction at the end of the frame.
                Destroy(gameObject);
            })
            .SetId(mCanvasGroup)
            .SetDelay(delay);
    }

    public void MoveOutToDownAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.InOutSine, float delay = 0f)
    {
        SetBlocksRaycasts(false);

        mCanvasGroup.DOKill(false);

        // Mirrors the upward exit, with a target y of minus one canvas height.
        gameObject.transform.DOLocalMove(new Vector2(gameObject.transform.localPosition.x, -mCanvasRect.sizeDelta.y), duration)
            .SetEase(ease)
            .OnComplete(() =>
            {
                callback?.Invoke();
                Destroy(gameObject);
            })
            .SetId(mCanvasGroup)
            .SetDelay(delay);
    }

    /// <summary> すぐに削除する </summary>
    public void DirectDestroy()
    {
        // Unity's null check skips Destroy when the object is already destroyed.
        if (gameObject) Destroy(gameObject);
    }

    /// <summary> フェードアウト→Destroy </summary>
    public void FadeOutAndDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.Linear)
    {
        SetBlocksRaycasts(false);

        // Starts from fully opaque, whatever the current alpha is.
        mCanvasGroup.alpha = 1f;

        mCanvasGroup.DOKill(false);

        DOTween.To(() => mCanvasGroup.alpha, (a) => mCanvasGroup.alpha = a, 0f, duration)
            .SetEase(ease)
            .SetId(mCanvasGroup)
            .OnComplete(() =>
            {
                callback?.Invoke();
                if (gameObject) Destroy(gameObject);
                mCanvasGroup.gameObject.SetActive(true);
            });
    }

    /// <summary>黒い画像の下でフェードアウトしながら削除する </summary>
    public void BlankCutScreenDestroy(ED_Void callback = null, float duration = 0.3f, Ease ease = Ease.Linear, float delay = 0f)
    {
        SetBlocksRaycasts(false);

        // The overlay starts transparent and active, then fades to opaque over this panel before
        // the panel is destroyed.
        mCutScreen.alpha = 0f;
        mCutScreen.gameObject.SetActive(true);

        // These tweens use the GameObject as their id, so this kills earlier cut-screen fades of
        // this panel but not the moves and fades tied to the CanvasGroup.
        DOTween.Kill(gameObject, false);

        DOTween.To(() => mCutScreen.alpha, (a) => mCutScreen.alpha = a, 1f, duration)
            .SetEase(ease)
            .SetId(gameObject)
            .SetDelay(delay)
            .OnComplete(() =>
            {
                callback?.Invoke();
                if (gameObject) Destroy(gameObject);
            });
    }

    /// <summary> 黒い画像をフェードアウトさせて登場する </summary>
    public void BlankCutScreenIn<T>(float duration = 0.3f, Ease ease = Ease.InOutSine, ED_1Param<T> callback = null, float delay = 0f) where T : EffectWidget
    {
        SetBlocksRaycasts(false);

         // Starts opaque and fades to 0; the overlay is deactivated only once it is fully
         // transparent.
         mCutScreen.alpha = 1f;

        DOTween.Kill(gameObject, false);

        DOTween.To(() => mCutScreen.alpha, (a) => mCutScreen.alpha = a, 0f, duration)
            .SetEase(ease)
            .SetId(gameObject)
            .SetDelay(delay)
            .OnComplete(() =>
            {
                mCutScreen.gameObject.SetActive(false);
                SetBlocksRaycasts(true);

                callback?.Invoke(this as T);
            });
    }

    public void Popup<T>(float duration=0.06f, Ease ease=Ease.InOutSine, ED_1Param<T> callback=null, float delay=0f) where T : EffectWidget
    {
        // Scale starts at 1.1, grows to 1.2 in 0.07 s, then settles to 1 in 0.1 s; raycasts come
        // back only after the second step.
        gameObject.transform.localScale = Vector3.one * 1.1f;
        SetBlocksRaycasts(false);
        mCanvasGroup.DOKill(false);

        gameObject.transform.DOScale(Vector3.one * 1.2f, 0.07f)
            .SetEase(ease)
            .OnComplete(() =>
            {
                transform.gameObject.transform.DOScale(Vector3.one, 0.1f)
                    .SetEase(ease)
                    .OnComplete(()=>{
                        SetBlocksRaycasts(true);
                        callback?.Invoke(this as T);
                    });
            })
            .SetId(mCanvasGroup)
            .SetDelay(delay);
    }
    #endregion
}
