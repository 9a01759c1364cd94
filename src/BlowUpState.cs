/*
 * Handles an actor being blown up. Entry drops any carried bomb, clears effects for non-AI actors,
 * starts the IsBlowUp animation and stops movement. After 0.5 s, UpdateBlowUp is called every
 * frame until Exit restores animation and movement.
 */
using UnityEngine;
using DG.Tweening;

public class BlowUpState : ActorState
{
    private Actor _actor;

    private float time;

    public override ActorStateType StateType
    {
        get
        {
            return ActorStateType.BlowUp;
        }
    }
    public override void Enter(params object[] param)
    {
        // The first parameter must be the Actor; otherwise Update does nothing.
        _actor = param[0] as Actor;
        if (_actor)
        {
            if (_actor.isPickUp)
            {
                _actor.DropOutBomb();
            }

            if (!_actor._isAiPlayer)
            {
                _actor.LostAllEffect();
            }
            //播放动画
            _actor._animator.SetBool("IsBlowUp", true);
            _actor._isCanMoving = false;

            time = 0f;
        }
    }
    public override void Update()
    {
        if (_actor)
        {
            time += Time.deltaTime;

            if (time > 0.5f)
            {
                _actor.UpdateBlowUp();
            }
        }
    }
    public override void Exit()
    {
        _actor._animator.SetBool("IsBlowUp", false);
        _actor._isCanMoving = true;

        _actor = null;

        time = 0f;
    }
}
