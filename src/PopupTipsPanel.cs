/*
 * Shows a text tip through one shared panel that is created on demand under Canvas/TipsParent.
 * Repeated calls reuse it, and its DestroyTips animation event destroys it and clears the shared
 * reference, so the next tip creates a new panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupTipsPanel : MonoBehaviour
{
    private Animator mAnimator;
    private static PopupTipsPanel mPopupTipsPanel;
    public static void PopupTips(string txt)
    {
        if(mPopupTipsPanel==null) mPopupTipsPanel = MTUtils.InstantiateDump("UI/Prefabs/PopupTipsPanel", GameObject.Find("Canvas/TipsParent")).AddComponent<PopupTipsPanel>();

        mPopupTipsPanel.SetText(txt);
    }

    private void Start()
    {
        this.gameObject.AddComponent<UGUIAnimationEvent>().SetCallBackEvent("DestroyTips", DestroyTips);
    }

    public void SetText(string txt)
    {
        mAnimator = mPopupTipsPanel.GetComponent<Animator>();
        mAnimator.Play("NoState");
        if (IsInvoking("OpenAnimator"))
        {
            CancelInvoke("OpenAnimator");
        }
        // Because any pending call is cancelled first, each new text restarts the 0.5-second wait
        // before the popup animation plays.
        Invoke("OpenAnimator", 0.5f);
        MTUtils.FindComponent<Text>(gameObject, "Text").text = txt;
    }

    private void OpenAnimator()
    {
        mAnimator.Play("popuptips");
    }


    public void DestroyTips()
    {
        mPopupTipsPanel = null;
        Destroy(this.gameObject);
    }
}
