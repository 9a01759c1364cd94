using UnityEngine;

/// <summary>
/// Shares UnityEngine.CharacterController's name; unqualified references here mean this class.
/// </summary>
public class CharacterController : MonoBehaviour
{
    public enum CharacterState
    {
        Idle,
        Run,
        Sprint,
        BlowUp,
        Carry,
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
