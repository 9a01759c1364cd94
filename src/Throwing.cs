/*
 * Component holding a private isPickUp flag and an empty Start, with no behaviour.
 */
using UnityEngine;

public class Throwing : MonoBehaviour
{
    private bool isPickUp = false;
    
    void Start()
    {

    }
}
