using UnityEngine;

/// <summary>
/// The maker's application layer; MTApplicationImp hands its calls on to the services.
/// </summary>
public class MTApplication : MonoBehaviour
{
    //震动强度
    public enum TapticImpactType
    {
        Light,
        Heavy,
    }
}
