using UnityEngine;

/// <summary>
/// The game scene's main class. Its modes are the home screen and a round; the player's actor is
/// made once and stays across them.
/// </summary>
public class GameScene : SceneBase
{
    public enum ModeType
    {
        Home,
        Round,
    }

    public PlayerActor sPlayerActor;

    private void Awake()
    {
        // The profile is loaded (first launch unlocks, login days) before any panel reads it.
        GameArchives.Init();
        sPlayerActor = Singleton<ActorManager>.Instance.CreateActor(0).GetComponent<PlayerActor>();
        AddMode((int)ModeType.Home, gameObject.AddComponent<HomeMode>());
        AddMode((int)ModeType.Round, gameObject.AddComponent<RoundMode>());
    }

    private void Start()
    {
        ChangeMode((int)ModeType.Home);
    }
}
