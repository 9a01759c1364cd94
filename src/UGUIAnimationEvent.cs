using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands an animation clip's events to callbacks registered by name. Each clip event calls
/// OnAnimationEvent with the event's name as its string parameter.
/// </summary>
public class UGUIAnimationEvent : MonoBehaviour
{
    private Dictionary<string, ED_Void> Dic_CallBack = new Dictionary<string, ED_Void>();

    public void SetCallBackEvent(string eventName, ED_Void callback)
    {
        Dic_CallBack[eventName] = callback;
    }

    public void OnAnimationEvent(string eventName)
    {
        ED_Void callback;
        if (enabled && Dic_CallBack.TryGetValue(eventName, out callback))
        {
            callback();
        }
    }
}
