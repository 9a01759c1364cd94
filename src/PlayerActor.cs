/*
 * Player-controlled actor driven by joystick callbacks. It loads the saved model and colour
 * indices, registers the same five states as the AI and starts in Idle. HandleMoveAngle stores the
 * stick heading in PlayerAnger and, once the game has started, switches into Move when allowed;
 * HandleMoveEnd returns to Idle or throws a carried bomb. While _isCanMoving is set, FixedUpdate
 * applies PlayerAnger to the rigidbody and drives it along its right axis through MoveTo.
 */
using UnityEngine;

public class PlayerActor : Actor
{
    public GameObject _LookAtPos;

    public GameObject _Gunsight;

    public bool _isStartGame;
    protected override void InitState()
    {
        Model_Index=GameArchives.PlayerModel;
        Color_Index=GameArchives.PlayerColor;

        bool isunclock;
        ChangeModel(0, out isunclock);
        _actorStateDic[ActorStateType.Idle]=new IdleState();
        _actorStateDic[ActorStateType.Move] = new MoveState();
        _actorStateDic[ActorStateType.Carry] = new CarryState();
        _actorStateDic[ActorStateType.BlowUp] = new BlowUpState();
        _actorStateDic[ActorStateType.Frozen] = new FrozenState();

    }

    protected override void InitCurState()
    {
        _curState = _actorStateDic[ActorStateType.Idle];
        _curState.Enter(this);
    }

    protected override void SupperStart()
    {
       
    }

      private void FixedUpdate()
    {
        if(IsFrozen)
       return;
        
       if(_curState==null)
        return;
        
       
       if(_isCanMoving)
        {
             //控制角度变化
            sRigidbody.MoveRotation(PlayerAnger);

            MoveTo(moveDirection,accel+accel*AddAccel,0.1f,true);
        }
    }

    bool MoveIsGrounded()
    {
        // A 0.5 radius, wider than the AI's 0.2.
        if(Physics.CheckSphere(Raycast_down.position,0.5f,1<<10|1<<12))
         {
             return true;
         }

         return false;
    }

    public bool MoveTo(Vector3 destination,float acceleration, float stopDistance, bool ignoreY)
    {
        if(!MoveIsGrounded())
        {
            sRigidbody.velocity=new Vector3(0,sRigidbody.velocity.y,0);
            return false;
        }
        Vector3 dir = destination - transform.position;
        if (ignoreY)
        {
            dir.y = 0;
        }
        DistanceToTarget = dir.magnitude;
        if (DistanceToTarget <= stopDistance)
            return true;

        // As in AIActor, acceleration is used directly as horizontal speed.
        Vector3  newVelocity= dir.normalized * acceleration;
        newVelocity.y = sRigidbody.velocity.y;
        sRigidbody.velocity=newVelocity;

        return false;
    }

    public void ManageSpeed(float deceleration,float maxSpeed,bool ignoreY)
    {
        currentSpeed = sRigidbody.velocity;
        if (ignoreY)
        {
            currentSpeed.y = 0;
        }
        if (currentSpeed.magnitude > 0)
        {
            //减速需要不断运动
            sRigidbody.AddForce(currentSpeed * -1 * deceleration * Time.deltaTime, ForceMode.VelocityChange);

            //重置最高走速
            if (sRigidbody.velocity.magnitude > maxSpeed)
            {
                sRigidbody.AddForce(currentSpeed * -1 * deceleration * Time.deltaTime, ForceMode.VelocityChange);

            }
        }
    }
    public override void Move()
    {
        base.Move();
        var x = Input.GetAxisRaw("Horizontal");
       var y = Input.GetAxisRaw("Vertical");

        direction = transform.right * Speed;
        moveDirection = (transform.position + direction);
    }
    /// <summary>
    /// Before the game starts, the body only turns in place; afterwards Move is entered only when
    /// not blown up, carrying or frozen.
    /// </summary>
    public void HandleMoveAngle(Quaternion rotation)
    {
        //如果开始游戏
        if(_isStartGame)
        {
            //如果不是在爆炸
            if(_curState.StateType!=ActorStateType.BlowUp)
            {
                //如果没有携带炸弹
                if(!isPickUp)
                {
                    //如果没有被冰冻
                    if(!IsFrozen)
                    {
                         //时候没有在行走状态
                        if(_curState.StateType!=ActorStateType.Move)
                        {
                            //切换行走装态
                            TransState(ActorStateType.Move);
                        }
                    }
                  
                }
                     
            }
            
        }
        else
        {
            //不开始游戏直接切换角色方向
            transform.rotation=rotation;
        }
        
        //这个方法还是会在开启了摇杆之后不断执行 摇杆离开时也会调用
        PlayerAnger = rotation;
    }

    /// <summary>
    /// Releasing the stick while carrying throws only when not frozen; a frozen carrier keeps the
    /// bomb and stays in Carry.
    /// </summary>
    public void HandleMoveEnd()
    {
       if(_curState.StateType == ActorStateType.Move)
       {
        TransState(ActorStateType.Idle);
       }
       //在携带状态的时候松开摇杆
       else if(_curState.StateType==ActorStateType.Carry)
       {
            if(isPickUp&&!IsFrozen)
            {
             ThrowPickup();
            TransState(ActorStateType.Idle);
            }
       }
    }

    public override void EnterMove()
    {
        base.EnterMove();
    }

    public override void ExitMove()
    {
        base.ExitMove();
    }

    public override void EnterCarryState()
    {
        base.EnterCarryState();
        // The gunsight is shown only while in Carry.
        _Gunsight.SetActive(true);
    }

    public override void ExitCarryState()
    {
        base.ExitCarryState();
        _Gunsight.SetActive(false);
    }
    private void OnDestroy()
    {
  
    }
}
