/*
 * On Start, unloads loaded assets with no remaining references and forces a garbage collection.
 */
using UnityEngine;


public class LoadingBlankScene : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        Debug.Log("Loading Blank Scene: release resources.");
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }
}
