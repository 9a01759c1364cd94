using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Goes to a scene through a loading scene. GotoScene loads the loading scene and leaves this
/// object (kept across loads) to load the target once the loading scene has run a frame.
/// </summary>
public class LoadingScene : MonoBehaviour
{
    private string mScene;
    private string mLoadingScene;
    private int mFrames;

    public static void GotoScene(string scene, string loadingScene)
    {
        LoadingScene loader = new GameObject("LoadingScene").AddComponent<LoadingScene>();
        loader.mScene = scene;
        loader.mLoadingScene = loadingScene;
        DontDestroyOnLoad(loader.gameObject);
        SceneManager.LoadScene(loadingScene);
    }

    void Update()
    {
        // The first frame in the loading scene lets it start (LoadingBlankScene frees resources).
        if (SceneManager.GetActiveScene().name != mLoadingScene || ++mFrames < 2)
        {
            return;
        }
        Destroy(gameObject);
        SceneManager.LoadScene(mScene);
    }
}
