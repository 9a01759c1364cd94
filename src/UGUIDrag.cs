using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A draggable stick: the rect follows the pointer, and each event passes the rect and the pointer
/// as a point in the parent's space (where the rect's anchoredPosition lives, anchors at the
/// parent's pivot).
/// </summary>
public class UGUIDrag : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public event ED_2Param<RectTransform, Vector2> Event_PointerDown;
    public event ED_2Param<RectTransform, Vector2> Event_Draging;
    // Raised on release, so a press without a drag ends too.
    public event ED_2Param<RectTransform, Vector2> Event_DragEnd;

    RectTransform mRect;

    void Awake()
    {
        mRect = GetComponent<RectTransform>();
    }

    Vector2 ToParent(PointerEventData eventData)
    {
        Vector2 point;
        // Screen pixels to the parent's local point; null camera for the overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(mRect.parent.GetComponent<RectTransform>(), eventData.position, null, out point);
        return point;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Event_PointerDown?.Invoke(mRect, ToParent(eventData));
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 point = ToParent(eventData);
        mRect.anchoredPosition = point;
        Event_Draging?.Invoke(mRect, point);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        Event_DragEnd?.Invoke(mRect, ToParent(eventData));
    }
}
