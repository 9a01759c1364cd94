/*
 * Generic base for a scene mode bound to a SceneBase owner. Its FSM enter and exit hooks set
 * IsRunning, and subclasses override the hooks and the update.
 */
using UnityEngine;

public class SceneModeProxy <T> : MonoBehaviour where T : SceneBase
{
    public T Main
    {
        get;
        set;
    }

    public bool IsRunning
    {
        get;
        private set;
    }

    public virtual void Initialize()
    {
        IsRunning = false;
    }

    public virtual void OnModeEnter(MT.LiteFSMState fsm)
    {
        IsRunning = true;
    }

    public virtual void OnModeUpdate(MT.LiteFSMState fsm)
    {

    }

    public virtual void OnModeExit(MT.LiteFSMState fsm)
    {
        IsRunning = false;
    }
}
