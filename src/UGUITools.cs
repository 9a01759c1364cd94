using System;
using UnityEngine;

public static class UGUITools
{
    // Quaternion.Euler(0, y, 0) with y > 0 turns +z toward +x: clockwise seen from above (x right,
    // z up), and +x (transform.right, the way actors walk) goes to (cos y, -sin y). So both return the
    // clockwise turn from (a - centre) to (b - centre), in (-180, 180]: GetAngleMax in the world XZ
    // plane (AIActor: from +right it is the yaw whose right faces b, EludeAngle's range), GetAngleMin
    // in the UI plane (HandlePanel: from up to the stick; minus 90 it is the yaw whose right points
    // the pushed way when the camera looks along +z, i.e. CameraMove.Angle = 90).
    public static float GetAngleMax(Vector3 a, Vector3 centre, Vector3 b)
    {
        return Clockwise(a.x - centre.x, a.z - centre.z, b.x - centre.x, b.z - centre.z);
    }

    public static float GetAngleMin(Vector2 a, Vector2 centre, Vector2 b)
    {
        return Clockwise(a.x - centre.x, a.y - centre.y, b.x - centre.x, b.y - centre.y);
    }

    static float Clockwise(float ux, float uy, float vx, float vy)
    {
        return (float)(Math.Atan2(uy * vx - ux * vy, ux * vx + uy * vy) * 180.0 / Math.PI);
    }
}
