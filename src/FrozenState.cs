/*
 * Freezes an actor: Enter locks movement, calls EnterFrozen and stops the animator, Update
 * forwards to UpdateFrozen, and Exit calls ExitFrozen and restores animator speed 1 and movement.
 */
using UnityEngine;

public class FrozenState : ActorState
{
    private Actor _actor;

    public override ActorStateType StateType
    {
        get
        {
            return ActorStateType.Frozen;
        }
    }
    public override void Enter(params object[] param)
    {
        // The first parameter must be the Actor.
        _actor = param[0] as Actor;
        if (_actor)
        {
            _actor._isCanMoving=false;
            _actor.EnterFrozen();
            //执行动画，停住
            _actor._animator.speed=0;
        }
    }
    public override void Update()
    {
        if (_actor)
        {
            _actor.UpdateFrozen();
        }
    }
    public override void Exit()
    {
        if (_actor)
        {
            _actor.ExitFrozen();

            _actor._animator.speed=1;
            _actor._isCanMoving = true;

            _actor = null;


        }

    }
}
