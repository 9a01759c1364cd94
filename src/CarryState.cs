/*
 * Carry state: the actor can keep moving while holding a bomb, with the carry animation flag set
 * on entry and cleared on exit.
 */
using UnityEngine;

public class CarryState : ActorState
{
    private Actor _actor;

    public override ActorStateType StateType
    {
        get { return ActorStateType.Carry; }
    }

    public override void Enter(params object[] param)
    {
        // TransState passes the actor as the first parameter; any other value leaves the state
        // inert.
        _actor = param[0] as Actor;
        if (_actor != null)
        {
            _actor._isCanMoving = true;
            _actor.EnterCarryState();
            _actor._animator.SetBool("IsCarry", true);
        }
    }

    public override void Update()
    {
        if (_actor != null)
        {
            _actor.Move();
        }
    }

    /// <summary>
    /// Exit assumes Enter received an Actor, since it uses _actor without a null check.
    /// </summary>
    public override void Exit()
    {
        _actor._animator.SetBool("IsCarry", false);
        _actor.ExitCarryState();
        _actor = null;
    }
}
