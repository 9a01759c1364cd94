/*
 * Fetches its ColliderMessage on Awake and declares an empty 2D collider handler.
 */
using UnityEngine;

public class DestroyBorder : MonoBehaviour
{

    void Awake()
    {
        ColliderMessage _Message = gameObject.GetComponent<ColliderMessage>();
    }
    void OnColliderMessageEnter(Collider2D other,ColliderMessage sender)
    {
    }
}
