/*
 * Adds tap feedback to a button. On start it subscribes to the pointer-down event of the required
 * UGUIEvent, for vibration, a click sound, or both, as the two flags choose. Each handler acts
 * only while the Button is interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UGUIEvent))]
public class ButtonEffect : MonoBehaviour
{
    public bool NeedVibrateEffect = false;
    public bool NeedSoundEffect = true;
    private Button btn;
    void Start()
    {
        UGUIEvent theEvent = gameObject.GetComponent<UGUIEvent>();
        btn = gameObject.GetComponent<Button>();
        // The flags are read once here, so changing them after Start does not add or remove any
        // handler.
        if (NeedVibrateEffect)
        {
            theEvent.onPointerDown += OnDownVibrateEffect;
        }
        if (NeedSoundEffect)
        {
            theEvent.onPointerDown += OnSoundEffect;
        }
    }

    void OnDownVibrateEffect(PointerEventData t)
    {
        if (btn.IsInteractable())
        {
            GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Heavy);
        }
    }
    void OnExitVibrateEffect(PointerEventData t)
    {
        if (btn.IsInteractable())
        {
            GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Heavy);
        }
    }
    void OnSoundEffect(PointerEventData t)
    {
        if (btn.IsInteractable())
        {
            SampleSound2D.PlayEffect("click");
        }
    }
}
