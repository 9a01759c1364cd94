/*
 * Drives an on-screen joystick that turns drags into a yaw rotation and shows a HUD marker over
 * the player. Pointer down places the base and the knob at the touch point, shows the HUD and
 * raises the start event. Each drag step raises OnMoveAngle, drags the base along to keep it
 * within maxDistance of the knob, and offsets the inner sprite. Drag end hides the HUD and raises
 * the end event. While a drag is active, FixedUpdate keeps the HUD over the player's screen
 * position.
 */
using MTProtocol;
using UnityEngine;
using UnityEngine.UI;

public class HandlePanel : EffectWidget
{
    [Header("发送当前的移动方向")]
    public ED_1Param<Quaternion> OnMoveAngle;

    [Header("摇杆归位的回调")]
    public ED_Void OnMoveEnd;

    [Header("摇杆拖动的回调")]
    public ED_Void OnMoveStart;

    public bool haveMaxDistance = true;
    [Label("最大移动范围")]
    public float maxDistance = 50;

    public PlayerActor sPlayerActor;

    RectTransform Rect_P_Rocker;
    RectTransform Rect_Rocker;
    Quaternion Player_Orientation;
    Vector3 moveEuler = Vector3.zero;
    RectTransform sCanvas,Rect_HUDUI, sp_hud;
    bool isDrag = false;
    float euler_y;

    protected override void SuperOnAwake()
    {
        GameArchives.t_page_table_now = 1;
        // Runs in awake so the drag handlers are subscribed before any pointer event can arrive.
        InitUI();
    }

    protected override void SuperOnStart()
    {
        
    }

    /// <summary>
    /// 初始化UGUI
    /// </summary>
    void InitUI()
    {
        Rect_P_Rocker = MTUtils.FindComponent<RectTransform>(gameObject, "p_rocker");
        Rect_Rocker = MTUtils.FindComponent<RectTransform>(gameObject, "rocker");
        UGUIDrag mUGUIDrag = MTUtils.FindComponent<UGUIDrag>(gameObject, "rocker");
        mUGUIDrag.Event_PointerDown += OnRockerPointerDown;
        mUGUIDrag.Event_Draging += OnRockerDraging;
        mUGUIDrag.Event_DragEnd += OnRockerDragEnd;


        sCanvas = GameObject.Find("Canvas").GetComponent<RectTransform>();
        Rect_HUDUI = MTUtils.FindComponent<RectTransform>(gameObject, "Rect_HUDUI");
        sp_hud = MTUtils.FindComponent<RectTransform>(gameObject, "sp_hud");

    }


    /// <summary>
    /// 摇杆按下
    /// </summary>
    void OnRockerPointerDown(RectTransform rect,Vector2 sv)
    {
        Rect_HUDUI.gameObject.SetActive(true);
        Rect_P_Rocker.anchoredPosition = sv;
        Rect_Rocker.anchoredPosition = sv;
        OnMoveStart?.Invoke();
        // Base and knob both sit at sv here, so the offset is (0,0) and the sprite starts centred.
        sp_hud.anchoredPosition = (Rect_Rocker.anchoredPosition - Rect_P_Rocker.anchoredPosition) * 0.5f;
        HUDFollow();
        isDrag = true;
    }

    /// <summary>
    /// 摇杆拖动
    /// </summary>
    void OnRockerDraging(RectTransform rect,Vector2 sv)
    {
        Vector2 old_pos = Rect_P_Rocker.anchoredPosition;
        // Passes a point one unit above the base, the base itself and the dragged rect's position;
        // the result becomes the yaw below.
        euler_y = UGUITools.GetAngleMin(Rect_P_Rocker.anchoredPosition + Vector2.up, Rect_P_Rocker.anchoredPosition, rect.anchoredPosition);
        // Only the y angle is set, so x and z of moveEuler stay zero and the rotation is a pure
        // turn about the vertical axis, offset by 90 degrees.
        moveEuler.y = euler_y - 90;
        Player_Orientation = Quaternion.Euler(moveEuler);
        OnMoveAngle?.Invoke(Player_Orientation);

       
        if (haveMaxDistance)
        {
            // With maxDistance 50, base (0,0) and knob (80,0): distance 80 > 50, so the base moves
            // to (80,0)-(50,0)=(30,0), trailing the knob at exactly 50.
            if (Vector2.Distance(old_pos, Rect_Rocker.anchoredPosition) > maxDistance)
                Rect_P_Rocker.anchoredPosition = Rect_Rocker.anchoredPosition - Vector2.ClampMagnitude(Rect_Rocker.anchoredPosition - old_pos, maxDistance);
        }

        // The factor is 0.7*2.5=1.75, so a knob 50 units from the base shifts the sprite 87.5
        // units.
        sp_hud.anchoredPosition = (Rect_Rocker.anchoredPosition - Rect_P_Rocker.anchoredPosition) * 0.7f * 2.5f;

    }

    /// <summary>
    /// 摇杆拖动停止
    /// </summary>
    void OnRockerDragEnd(RectTransform rect,Vector2 sv)
    {
        Rect_HUDUI.gameObject.SetActive(false);
        OnMoveEnd?.Invoke();
        isDrag = false;
    }


    void FixedUpdate()
    {
        // The HUD is hidden outside a drag, so it is not repositioned then.
        if (isDrag)
        {
            HUDFollow();
        }
    }
    Vector2 ObjPos;
    public void HUDFollow()
    {
        ObjPos = Camera.main.WorldToViewportPoint(sPlayerActor.Raycast_down.position);
        // Viewport coordinates run 0 to 1; on a 1920x1080 canvas, viewport (0.5,0.5) becomes
        // (960,540).
        ObjPos.x = sCanvas.sizeDelta.x * ObjPos.x;
        ObjPos.y = sCanvas.sizeDelta.y * ObjPos.y;
        Rect_HUDUI.GetComponent<RectTransform>().anchoredPosition = ObjPos;
    }


}
