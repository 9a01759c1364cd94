using UnityEngine;

/// <summary>
/// The main class of a scene. Its modes (SceneModeProxy components) are the states of Fsm:
/// AddMode registers one under an id, ChangeMode switches to it, and Update drives the current
/// mode. Subclasses overriding Update call base.Update().
/// </summary>
public class SceneBase : MonoBehaviour
{
    public MT.LiteFSMState Fsm { get; private set; } = new MT.LiteFSMState();

    public void AddMode<T>(int id, SceneModeProxy<T> mode) where T : SceneBase
    {
        mode.Main = (T)this;
        mode.Initialize();
        Fsm.AddState(id, mode.OnModeEnter, mode.OnModeUpdate, mode.OnModeExit);
    }

    public void ChangeMode(int id)
    {
        Fsm.ChangeState(id);
    }

    protected virtual void Update()
    {
        Fsm.Update();
    }
}
