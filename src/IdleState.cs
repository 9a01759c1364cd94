/*
 * Idle state: entering it blocks player control and zeroes the rigidbody's velocity, and nothing
 * runs per tick.
 */
using UnityEngine;

public class IdleState : ActorState
{
    private Actor _actor;

    public override ActorStateType StateType
    {
        get { return ActorStateType.Idle; }
    }

    public override void Enter(params object[] param)
    {
        _actor = param[0] as Actor;
        if (_actor != null)
        {
            // Movement input is blocked here; only Move and Carry turn it back on.
            _actor._isCanMoving = false;
            _actor.StopMove();
        }
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
        _actor = null;
    }
}
