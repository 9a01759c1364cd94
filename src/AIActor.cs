/*
 * Drives a computer-controlled actor with a timed decision loop and physics-based movement. After
 * a 3 s delay, AIBehaviorUpdate runs every 0.05 s. It reads the current state and either sets
 * PlayerAnger (the wanted yaw), changes state or throws. FixedUpdate then turns toward PlayerAnger
 * and pushes the rigidbody along the actor's right axis through Move, MoveTo and ManageSpeed. In
 * Move the actor heads for a standing bomb or steers away from nearby ones; in Carry it dodges,
 * chases a target and throws; in Idle it waits before moving again. The tick counters are fields
 * kept across calls, so each branch's timing depends on how many ticks have passed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIActor : Actor
{
    /// <summary>
    /// When set before start, SupperStart never schedules AIBehaviorUpdate, so the actor makes no
    /// decisions of its own.
    /// </summary>
    [HideInInspector]
    public bool _isGuidance=false;

    /// <summary>
    /// Set by GotoCenter; while true, AIBehaviorUpdate runs only the centre trip and clears this
    /// flag after two rounds.
    /// </summary>
    public bool IsGotoCenter=false;

    //难度等级
    //数值1执行技能 该值小换 大炸弹多 大就是执行技能小
    //伤害
    //躲避可能性
    public Vector3 GradeDifficulty;
    //执行技能 寻找攻击目标
    private Ray Ray_Find;
    private RaycastHit Hit_Find;
    private Actor AttackTager;
    //执行技能 找未剩余炸弹
    private Bomm FindBomb;
    /// <summary>
    /// mf_Type is redrawn every mf_AllExecuteCount Move ticks; mf_AllExecuteCount starts at 0, so
    /// the first Move tick draws both.
    /// </summary>
    private int mf_Type;
    private int mf_AllExecuteCount;
    private int mf_ExecuteCount=0;

    //躲避
    public int PlayerUid;
    /// <summary>
    /// A dodge decision runs once every mf_AllEludeCount + 1 ticks; starting at 0 makes the first
    /// Move tick decide.
    /// </summary>
    private int mf_AllEludeCount;
    private int mf_EludeCount=0;

    //携带物体
    private int mf_CycleIndex=0;
    private int mf_AllWalkCount=2;
    private int mf_WalkType=-1;
    private int mf_WalkIndex=0;

    /// <summary>
    /// Shared by the Idle branch and the Idle wait of the centre trip, so both count on the same
    /// field.
    /// </summary>
    private int mf_IdelIndex=0;

    //猜拳
    private int mf_GotoCenter=0;
    private int mf_GotoIndex=0;
    private Transform CenterTram;

    /// <summary>
    /// Loads model 0 and registers the five states that TransState can switch to.
    /// </summary>
    protected override void InitState()
    {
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
        if(!_isGuidance)
        {
            // A 3 s delay, then 20 decisions per second.
            InvokeRepeating("AIBehaviorUpdate", 3f, 0.05f);
        }
    }
    public void GotoCenter(Transform tran)
    {
        CenterTram=tran;
        IsGotoCenter=true;
    }
    private void AIBehaviorUpdate()
    {
        //猜拳流程
        if(IsGotoCenter)
        {
            // Centre trip: an Idle actor first waits 11 ticks and switches to Move. After that,
            // every 11th tick raises mf_GotoIndex; the first round aims at CenterTram and the
            // second clears IsGotoCenter, so the heading is held for about 11 ticks (0.55 s).
            if(_curState.StateType==ActorStateType.Idle)
            {
              if(mf_IdelIndex<10)
            {
                mf_IdelIndex+=1;
                return;
            }
            else
            {
                mf_IdelIndex=0;
                TransState(ActorStateType.Move);
            } 
            }
            else
            {
                 if(mf_GotoCenter<10)
            {
                mf_GotoCenter+=1;
                return;
            }
            else
            {
                mf_GotoCenter=0;
                mf_GotoIndex+=1;

                if(mf_GotoIndex>=2)
                {
                    IsGotoCenter=false;
                    mf_GotoIndex=0;
                    return;
                }

                MoveToFindBomb(CenterTram);
            }
            }

            return;
        }

        if(_curState.StateType==ActorStateType.Move)
        {
            if(mf_ExecuteCount<mf_AllExecuteCount)
            {
                mf_ExecuteCount+=1;
            }
            else
            {
                mf_ExecuteCount=0;
                // Integer Random.Range excludes the maximum, so the count is 20-39 and mf_Type is
                // 0-99.
                mf_AllExecuteCount=Random.Range(20, 40);
                mf_Type=Random.Range(0, 100);
            }

            // Bomb seeking re-aims every tick; with no standing, grounded bomb within 6 units, a
            // new random heading is drawn on each tick instead.
            if(mf_Type<=GradeDifficulty.x)
            {
                //开始寻找备用炸弹
                if(FindBomb!=null&&FindBomb.gameObject.activeSelf&&FindBomb._bommState==BommStateType.Standing)
                {
                    MoveToFindBomb(FindBomb.transform);
                }
                else
                {
                   FindBomb=null;
                FindBomb=FindIdleBomb();
                if(FindBomb!=null)
                {
                    MoveToFindBomb(FindBomb.transform);
                }
                else
                {
                    PlayerAnger = Quaternion.Euler(0, Random.Range(-180, 180), 0);
                } 
                }
                
            }
            //躲避
            else
            {
                //次数计算
                if(mf_EludeCount<mf_AllEludeCount)
                {
                    mf_EludeCount+=1;
                }
                else
                {
                    mf_EludeCount=0;
                    mf_AllEludeCount=Random.Range(5, 15);
                    

                    // With roughly (z+1)% chance, SuicideMove is tried first and EludeSomething
                    // only if it finds nothing. A true result from EludeSomething means no nearby
                    // bomb or no clear heading, so a random heading is used.
                    if(Random.Range(0, 100)<=GradeDifficulty.z)
                    {
                        //如果自杀执行成功则不执行后面
                        if(!SuicideMove())
                        {
                            //执行逃逸
                            if(EludeSomething())
                            {
                                PlayerAnger = Quaternion.Euler(0, Random.Range(-180, 180), 0);
                            }
                        }

                        
                    }
                    else
                    {
                        if(EludeSomething())
                            {
                                PlayerAnger = Quaternion.Euler(0, Random.Range(-180, 180), 0);
                            }
                    }

                    
                }

                

            }
        }
       else if(_curState.StateType==ActorStateType.Carry)
        {
            // Every third tick mf_WalkIndex advances: indexes 1-2 dodge, 3 runs at an actor within
            // range GradeDifficulty.y, and 4 throws. The first two ticks have mf_WalkType -1 and
            // do nothing, so a throw comes 12 ticks (0.6 s) after this branch starts counting.
            if(mf_CycleIndex<mf_AllWalkCount)
            {
                mf_CycleIndex+=1;
            }
            else
            {
                mf_CycleIndex=0;
                mf_WalkIndex+=1;
                if(mf_WalkIndex<3)
                {
                    mf_WalkType=0;
                }
                if(mf_WalkIndex==3)
                {
                    mf_WalkType=1;
                }
                else if(mf_WalkIndex==4)
                {
                    mf_WalkType=2;
                }
                
            }

            if(mf_WalkType==1)
            {
                AttackTager=Singleton<ActorManager>.Instance.GetRangeActor(_uid,GradeDifficulty.y);
                if(AttackTager!=null)
                {
                    MoveToFindBomb(AttackTager.transform);
                }
                else
                {
                    if(EludeSomething())
                            {
                                PlayerAnger = Quaternion.Euler(0, Random.Range(-180, 180), 0);
                            }
                }
            }
            else if(mf_WalkType==2)
            {
                // Counters are reset so the next pickup restarts the sequence; the state becomes
                // Idle before ThrowPickup is called.
                mf_WalkType=-1;
                mf_WalkIndex=0;
                TransState( ActorStateType.Idle);
                ThrowPickup();
            }
            else if(mf_WalkType==0)
            {
                if(EludeSomething())
                            {
                                PlayerAnger = Quaternion.Euler(0, Random.Range(-180, 180), 0);
                            }
            }
        }
       else if(_curState.StateType==ActorStateType.Idle)
        {
            // Idle lasts 11 ticks (about 0.55 s) before switching to Move.
            if(mf_IdelIndex<10)
            {
                mf_IdelIndex+=1;
                return;
            }
            else
            {
                mf_IdelIndex=0;
                TransState(ActorStateType.Move);
            }
            
        }
   
    }

    //自杀
    private bool SuicideMove()
    {
        // Looks within 5 units on layer 8 and heads for the first bomb with at most 2 s left whose
        // ActivatePlayer has uid PlayerUid, returning true; otherwise it returns false. Each
        // collider found is expected to carry a Bomm.
        Collider[] collidersArry=Physics.OverlapSphere(transform.position,5f,1<<8);

        Vector3 pos=transform.position;

        foreach(Collider co in collidersArry)
        {
            Bomm bomm=co.GetComponent<Bomm>();

            if(bomm==AttackTager)
            continue;

            if(bomm.CountDown<=2f)
            {
                if( bomm.ActivatePlayer&&bomm.ActivatePlayer._uid==PlayerUid)
                {
                    MoveToFindBomb(bomm.transform);
                    return true;
                }
                else
                {
                    continue;
                }
                
            }
        }

        return false;
    }

    /// <summary>
    /// Returns false once it has set a heading clear of every nearby bomb, and true when the caller
    /// should pick a random heading instead.
    /// </summary>
    private bool EludeSomething()
    {
        //创建一个判定列表
        List<EludeAngle> AllElodeAngle=new List<EludeAngle>();
        //获取周围存在的炸弹
        Collider[] collidersArry=Physics.OverlapSphere(transform.position,3f,1<<8);

        Vector3 pos=transform.position;

        //先将附近的炸弹全部计算角度加入列表
        foreach(Collider co in collidersArry)
        {
            if(co.GetComponent<Bomm>()==AttackTager)
            continue;

            // Matching heights keeps the measured angle in the horizontal plane.
            pos.y=co.transform.position.y;
            // Each bomb within 3 units becomes a blocked sector of 60-89 degrees on either side of
            // its direction.
            float angle=UGUITools.GetAngleMax(pos+Vector3.right,pos,co.transform.position);
            AllElodeAngle.Add(new EludeAngle(angle));
        }

        // No bombs nearby, so nothing is blocked and the caller picks freely.
        if(AllElodeAngle.Count==0)
        {
            return true;
        }

        //寻找一个逃离角度
        //判断是否已经完成逃离命令
        bool isHeadingFound=false;
        //遍历次数
        int indexCount=0;
        //是否可以走这个方向
        bool isWalk=true;
        // Up to 40 random whole-degree headings in -180..179 are tried, and the first one outside
        // every sector is used.
        while(!isHeadingFound&&indexCount<40)
        {
            //生成一个随机角度
            float angle=Random.Range(-180, 180);
            for(int i=0;i<AllElodeAngle.Count;i++)
            {
                //生成的角度在角度列表之中 那么不能走这个方向
                // A sector across the plus or minus 180 boundary has Min > Max and holds the angles
                // above Min or at most Max.
                EludeAngle elude=AllElodeAngle[i];
                // With Min 90 and Max -150, angle 170 is blocked by Min<angle, -160 by angle<=Max,
                // and 0 passes both tests.
                if(elude.MinAngle<=elude.MaxAngle ? (elude.MinAngle<angle&&angle<=elude.MaxAngle) : (elude.MinAngle<angle||angle<=elude.MaxAngle))
                {
                    //出现危险 需要转移
                    isWalk=false;
                    //直接停止循环
                    break;
                    
                }
            }

            //如果可以走 那么就执行移动
            if(isWalk)
            {
                isHeadingFound=true;

                PlayerAnger = Quaternion.Euler(0, angle, 0);
                return false;
            }
            else
            {
                //进入下一个循环前重置
                isWalk=true;
            }

            indexCount++;
        }

        // All 40 tries fell inside a sector.
        return true;
    }

    //朝向炸弹移动
    private void MoveToFindBomb(Transform tager)
    {
        Vector3 pos=transform.position;
        pos.y=tager.transform.position.y;

        // Measured from pos plus right, as in EludeSomething: the yaw whose right (the way the
        // actor walks) faces the target.
        float angle=UGUITools.GetAngleMax(pos+Vector3.right,pos,tager.position);

        PlayerAnger=Quaternion.Euler(0, angle, 0);
    }

    //找到默认状态的炸弹
    private Bomm FindIdleBomb()
    {

        List<EludeAngle> AllElodeAngle=new List<EludeAngle>();
        //获取周围存在的炸弹
        Collider[] collidersArry=Physics.OverlapSphere(transform.position,6f,1<<8);

        Vector3 pos=transform.position;

        // Picks the nearest Standing, grounded bomb within 6 units, or null; the 999 start is
        // above any distance found here.
        float min=999;
       Bomm bomb=null;

        foreach(Collider co in collidersArry)
        {
            Bomm bomm=co.GetComponent<Bomm>();
            if(bomm._bommState==BommStateType.Standing&&bomm._isGrounded)
            {
                float dis=Vector3.Distance(transform.position,co.transform.position);
                if(dis<min)
                {
                    min=dis;
                    bomb=bomm;
                }
            }
        }

       return bomb;
    }

    private void FixedUpdate()
    {
        //控制角度变化

       if(IsFrozen)
       return;

        if(_curState.StateType==ActorStateType.Move||_curState.StateType==ActorStateType.Carry)
        {
           
            // In FixedUpdate Time.deltaTime is the fixed step; at 0.02 s, each step closes 20% of
            // the remaining turn.
            transform.rotation=Quaternion.Lerp(transform.rotation,PlayerAnger,Time.deltaTime*10);

            // AddAccel scales accel as a fraction: accel 4 with AddAccel 0.5 gives 6. The speed
            // cap also grows by movingObjSpeed's magnitude.
            MoveTo(moveDirection,accel+accel*AddAccel,0.1f,true);

            ManageSpeed(decel,maxSpeed+movingObjSpeed.magnitude,true);
        }
    }
    bool MoveIsGrounded()
    {
        // Grounded means the 0.2-radius sphere at Raycast_down touches layer 10 or 12.
        if(Physics.CheckSphere(Raycast_down.position,0.2f,1<<10|1<<12))
         {
             return true;
         }

         return false;
    }

     public bool MoveTo(Vector3 destination,float acceleration, float stopDistance, bool ignoreY)
    {
        if(!MoveIsGrounded())
        {
            // Off the ground, horizontal velocity is zeroed and fall speed kept.
            sRigidbody.velocity=new Vector3(0,sRigidbody.velocity.y,0);
            return false;
        }
        Vector3 dir = destination - transform.position;
        if (ignoreY)
        {
            dir.y = 0;
        }
        DistanceToTarget = dir.magnitude;
        // Within stopDistance the velocity is left untouched.
        if (DistanceToTarget <= stopDistance)
            return true;

        // acceleration is used directly as horizontal speed: dir (3,0,4) with 2 gives (1.2, vy,
        // 1.6).
        Vector3  newVelocity= dir.normalized * acceleration;
        newVelocity.y = sRigidbody.velocity.y;
        sRigidbody.velocity=newVelocity;

        return false;
    }


    /// <summary>
    /// Each call removes deceleration*dt of the horizontal speed as a velocity change, and removes
    /// it again while the full velocity still exceeds maxSpeed. For example, speed 10 with
    /// deceleration 5 and dt 0.02 loses 1 per step, or 2 above the cap.
    /// </summary>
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
    // The target point sits Speed units along transform.right, so MoveTo keeps pushing the actor
    // rightward while Speed exceeds its 0.1 stop distance.
    direction = transform.right * Speed;


        moveDirection = (transform.position + direction);
    }

    private void EndMoveCallBack()
    {
       
        TransState(ActorStateType.Idle);
    }

    private void OnDestroy()
    {
  
    }

    private  class EludeAngle
    {
        //最大角度和最小角度
       public  float MaxAngle;
       public  float MinAngle;
        /// <summary>
        /// Example of the wrap: an angle of 150 with a spread of 60 gives Min 90 and Max -150, the
        /// sector from 90 through 180 to -150.
        /// </summary>
        public EludeAngle(float angle)
        {
            // Integer Random.Range gives a spread of 60-89 degrees.
            float spreadAngle=Random.Range(60,90);

            if(angle>=0)
            {
                //正数  例如80  增幅60
                if(angle+spreadAngle>180)
                {
                   //超出界限
                    MinAngle=angle-spreadAngle;
                    // Equals angle+spread-360, wrapping the upper edge past 180 onto the negative
                    // side.
                    MaxAngle=-180-(180-(angle+spreadAngle));
                }
                else
                {
                    //小于界限
                    MinAngle=angle-spreadAngle;
                    MaxAngle=angle+spreadAngle;
                }
            }
            else//负数
            {
                if(angle-spreadAngle<-180)
                {
                  //超出界限
                    MinAngle=180-(-180-(angle-spreadAngle));
                    MaxAngle=angle+spreadAngle;
                }
                else
                {
                    MinAngle=angle-spreadAngle;
                    MaxAngle=angle+spreadAngle;
                }
                
            }
        }
    }
}
