/*
 * Handles dragging on a UI element. On awake it finds the scene object named Canvas and subscribes
 * to drag begin, drag and drag end on the required UGUIEvent, logging each pointer position. Drag
 * start stores the press point converted into the local space of this object's parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(UGUIEvent))]

public class EasyTouch :EffectWidget {

    private Canvas TheCanvas;
    public RectTransform Rect_Area;
    public RectTransform Rect_Rocker;
    UGUIEvent sUGUIEvent;

    Vector2 StartPos;
    protected override void SuperOnStart()
    {
        
    }

    protected override void SuperOnAwake()
    {
        InitUI();
    }

    void InitUI()
    {
        TheCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        sUGUIEvent = gameObject.GetComponent<UGUIEvent>();
        sUGUIEvent.onBeginDrag += BeginDragUI;
        sUGUIEvent.onDrag += DragUI;
        sUGUIEvent.onEndDrag += EndDragUI;
    }
    void BeginDragUI(PointerEventData t)
    {
        Debug.LogError(t.position);
        StartPos = PositionConvert(transform, t.position);
    }
    void DragUI(PointerEventData t)
    {
        Debug.LogError(t.position);
    }
    void EndDragUI(PointerEventData t)
    {
        Debug.LogError(t.position);
    }

    public Vector2 PositionConvert(Transform tran,Vector2 pos)
    {
        Vector2 temp;
        // The parent's RectTransform is the reference rectangle, so this object needs a parent
        // with a RectTransform.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(tran.parent.GetComponent<RectTransform>(), pos , TheCanvas.worldCamera, out temp);
        return temp;
    }
}
