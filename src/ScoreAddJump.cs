using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Has no behaviour, so attaching it changes nothing at runtime.
/// </summary>
public class ScoreAddJump : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
