/*
 * Forwards the pointer-down and drag callbacks that the event system delivers to this object on to
 * assignable delegates. The event data is passed through unchanged, and an unset delegate makes
 * the call do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises the pointer and drag events the event system delivers to this object.
/// </summary>
public class UGUIEvent : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// These are public fields rather than events, so assigning one with = replaces any earlier
    /// handler.
    /// </summary>
    public ED_1Param<PointerEventData> onPointerDown;
    public ED_1Param<PointerEventData> onBeginDrag;
    public ED_1Param<PointerEventData> onDrag;
    public ED_1Param<PointerEventData> onEndDrag;

    public void OnPointerDown(PointerEventData eventData)
    {
        onPointerDown?.Invoke(eventData);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        onBeginDrag?.Invoke(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        onDrag?.Invoke(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        onEndDrag?.Invoke(eventData);
    }
}
