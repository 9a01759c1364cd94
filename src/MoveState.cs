/*
 * Move state: it allows control, sets the run animation flag and calls the actor's Move each tick
 * until exit clears the flag.
 */
using UnityEngine;

public class MoveState : ActorState
{
    private Actor _actor;

    public override ActorStateType StateType
    {
        get { return ActorStateType.Move; }
    }

    public override void Enter(params object[] param)
    {
        _actor = param[0] as Actor;
        if (_actor != null)
        {
            _actor._isCanMoving = true;
            _actor.EnterMove();
            _actor._animator.SetBool("IsRun", true);
        }
    }

    public override void Update()
    {
        if (_actor != null)
        {
            // Movement itself lives in the actor's virtual Move, which subclasses override.
            _actor.Move();
        }
    }

    public override void Exit()
    {
        _actor._animator.SetBool("IsRun", false);
        _actor.ExitMove();
        _actor = null;
    }
}
