/*
 * Keeps the camera at a set height above a target and a horizontal distance from it, placed around
 * the target by a yaw angle. Reach snaps it into place and aims it, and FixedUpdate then
 * recomputes the spot each physics step, either jumping there or easing toward it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class CameraMove : MonoBehaviour
{
    public Vector3 TargetOffset = Vector3.zero;

    public Camera GameCamera;
    public GameObject Target;

    public float MinHeight;

    public float Height = 8.0f;
    public float MaxHeight = 10.0f;

    public float MinDistance;
    public float Distance = 12.0f;
    public float MaxDistance = 12.0f;

    public float Angle = 0.0f;

    protected Vector3 mLastTargetPos = Vector3.zero;

    /// <summary>
    /// Bits 0, 2 and 4 are set, which selects layers 0, 2 and 4.
    /// </summary>
    public LayerMask BoundaryLayer = 1 | 1 << 2 | 1 << 4;

    public bool OpenSmooth = true;
    public float SmoothFactor = 1.0f;

    public bool StartOpenSmooth = false;

    void Start()
    {
        Reach();
    }

    public void Reach()
    {
        if (!Target)
            return;

        // The offset is applied in the target's local space, so it follows the target's rotation
        // and scale, while FixedUpdate adds it in world space.
        var TargetPos = Target.transform.localToWorldMatrix.MultiplyPoint(TargetOffset);

        var CameraPos = TargetPos + new Vector3(0, Height, 0);
        // Angle turns the horizontal offset about Y: with the target at the origin, Height 8,
        // Distance 12 and Angle 90, the camera lands at (0, 8, -12).
        CameraPos += Quaternion.Euler(0, Angle, 0) * new Vector3(Distance, 0, 0);

        transform.position = CameraPos;
        transform.LookAt(TargetPos, Vector3.up);

        mLastTargetPos = TargetPos;
    }
    private float _heigth;

    private List<Renderer> mLis_Renderer = new List<Renderer>();
    void FixedUpdate()
    {
        if (!Target)
            return;

        var TargetPos = Target.transform.position + TargetOffset;

        _heigth = Mathf.Clamp(Height, MinHeight, MaxHeight);

        // The clamp is written back into Distance, but Height keeps its value and only the clamped
        // copy is used.
        Distance = Mathf.Clamp(Distance, MinDistance, MaxDistance);

        var CameraPos = TargetPos + new Vector3(0, _heigth, 0);
        CameraPos += Quaternion.Euler(0, Angle, 0) * new Vector3(Distance, 0, 0);

        // Without smoothing the rotation is not updated here, so the camera keeps the direction
        // Reach gave it.
        if(!StartOpenSmooth)
        {
            transform.position = CameraPos;
            mLastTargetPos = TargetPos;
            
        }
        else
        {
            transform.position = OpenSmooth
                                            ? Vector3.Lerp(transform.position, CameraPos, Time.deltaTime * SmoothFactor)
                                            : CameraPos;
            mLastTargetPos = OpenSmooth ? Vector3.Lerp(mLastTargetPos, TargetPos, Time.deltaTime * SmoothFactor) : TargetPos;
            transform.LookAt(mLastTargetPos, Vector3.up);
        }
    }
}
