/*
 * Each frame, casts a ray straight down from this object and puts target at the hit point plus a
 * small offset, shrinking it with height; with no hit, target is hidden by zero scale.
 */
using UnityEngine;

public class GroundFollowEffect : MonoBehaviour
{
    public Transform target;
    float oldscale;
    private Vector3 offset = new Vector3(0f, 0.05f, -0.05f);

    void Start()
    {
        oldscale = target.localScale.x;
    }

    void Update()
    {
        RaycastHit hit;

        if (Physics.Raycast(transform.position, -Vector3.up, out hit)) {
            target.position = hit.point + offset;
            // Loses a fifth per unit of height, floored at half: with oldscale 1, a distance of 1
            // gives 0.8 and a distance of 3 gives 0.5.
            float scale = Mathf.Clamp(oldscale - hit.distance / 5,
                                    oldscale * .5f,
                                    oldscale);
            target.localScale = new Vector3(scale, scale, scale);

        } else {
            target.localScale = new Vector3(0, 0, 0);
        }
    }
}
