/*
 * Defines a physics-driven character and the state machine that runs it; each ActorState works on
 * the Actor it receives in Enter. Awake builds one body record per actor template, then the
 * subclass registers its states and picks the first one. TransState swaps the active state, and
 * UpdateState runs it each tick. Bomb blasts push the rigidbody and raise Hp, freezing sets a
 * timer that returns the actor to Idle, and carrying joins a bomb to the actor with a FixedJoint
 * until it is thrown, dropped or explodes. Model and color selection switch which child Animator
 * is active and copy its template values onto the movement fields.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

//角色状态
public enum ActorStateType
{
    Idle,//静止
    Move,//移动
    IdleAnger,//空闲愤怒状态
    Carry,//搬运状态
    BlowUp,//爆炸状态
    Frozen,//冰冻状态
    Count
}

//方向
public enum Direction
{
    [Header("right")]right,
    [Header("left")]left,
}

/// <summary>
/// Subclasses must implement InitState, InitCurState and SupperStart; the state machine and the
/// body list depend on the Awake and Start order below.
/// </summary>
public abstract class Actor :MonoBehaviour
{
    #region GetSetAttribute

    //定义状态变化
    public ActorState _curState { get; set; }

    //各种状态Action容器
    public Dictionary<ActorStateType, ActorState> _actorStateDic = new Dictionary<ActorStateType, ActorState>();

    //基础持有属性

    #region 需要组件表现 初始化

    public bool _debug;//debug

    public int _uid;//角色uid
    public string _name;//角色名称
    public string _flag;//角色国旗
    public bool _isCanMoving;//是否可以操作
    public bool _isGameEnd;//本局游戏是否结束
    public bool _isAiPlayer;//是否是ai

    /// <summary>
    /// Hp here grows as the actor takes hits: BlowUp adds it to the push force and scales the
    /// vertical lift with it.
    /// </summary>
    [HideInInspector] public Quaternion PlayerAnger;//角色愤怒比值
    [HideInInspector] public float DistanceToTarget;
    [HideInInspector] public float bombTime;//角色捡起炸弹的时长 用于表现数值表现
    [HideInInspector] public Vector3 direction;
    [HideInInspector] public Vector3 moveDirection;
    [HideInInspector] public Vector3 movingObjSpeed;
    [HideInInspector] public Vector3 currentSpeed;//当前的速度

    //角色状态
    protected abstract void InitState();

    protected abstract void InitCurState();

    protected abstract void SupperStart();

    public ActorStateType _stateType;

    public Direction _direction;//角色移动方向


    #endregion

    //组件集合
    [HideInInspector] public Animator _animator;//角色动画组件
    /// <summary>
    /// Public for the Inspector, but Start overwrites it with the Rigidbody found on this
    /// GameObject.
    /// </summary>
    public Rigidbody sRigidbody;//角色刚体
    public Transform HUD_Pos;
    public Transform Raycast_top;
    public Transform Raycast_down;
    public Transform Crown;//角色皇冠
    public Transform Ice;//角色冰块
    public Transform CrownPos;//皇冠点
    public Transform CarryPos;//捡起炸弹的点
    /// <summary>
    /// Bomb being carried right now; set by LiftPickup and cleared by every release path.
    /// </summary>
    private Bomm CarryBomb;//捡起炸弹物体身上的脚本
    private Vector3 holdPos;//炸弹位置
    /// <summary>
    /// Interpolation and constraints the bomb had before pickup, restored when it is released.
    /// </summary>
    private RigidbodyInterpolation objectDefInterpolation;
    private RigidbodyConstraints objectConstraints;

    private float minMass;

    public ParticleSystem[] _Smooks;//裸辫特效

    /// <summary>
    /// Grows through UpdateHp; each call adds to it, and the HUD shows the new value.
    /// </summary>
    public int Hp;

    private HUDPanel sUGUIHUD;

    private Transform _transform;

    //事件
    public Actor ActivatePlayer;
    [HideInInspector] public ED_Void_Go_I ED_OnPlayerBeInjured;
    [HideInInspector] public ED_Void ED_OnFirstPickUpBomb;
    
    //设置是否冰冻状态
    public bool IsFrozen;

    [HideInInspector] public ED_1Param<Actor> ED_OnDeath;

    /// <summary>
    /// One entry per ActorTemplate, in template order; Model_Index indexes this list.
    /// </summary>
    private List<BodyData> lis_BodyData = new List<BodyData>();
    private List<Animator> _lis_Animator = new List<Animator>();
    [HideInInspector] public int Model_Index;
    [HideInInspector] public int Color_Index;

    /// <summary>
    /// Seconds left frozen; Frozen resets it to 3 and UpdateFrozen counts it down.
    /// </summary>
    public float FrozenTime;//冰冻剩余时间
    /// <summary>
    /// Time spent frozen so far; the ice block only appears once this reaches 0.2 seconds.
    /// </summary>
    private float oldTime;//冰冻已持续时间
    /// <summary>
    /// Makes UpdateBlowUp stop the landing smoke only once per fall.
    /// </summary>
    private bool isfaling;//是否正在下落
    public bool isPickUp;//是否正在搬运炸弹


    #endregion


    #region 编辑器

    [HideInInspector] public float Speed = 0.12f;//移动速度
    [HideInInspector] public float maxSpeed = 0.3f;//最大速度
    public float accel = 20f;//加速度
    public float AddAccel = 20f;

    [HideInInspector] public float decel = 100f;//减速度

    public Vector3 throwForce = new Vector3(3, 4, 0);//角色扔出炸弹的力

    //裸辫表现 -1/2/0/1代表不同的形态
    public int SmookEffectLevel = -1;
    public int MaxSmookEffectLevel = -1;


    #endregion

    /// <summary>
    /// Binds a model's Animator to its template and to the material swaps each color option
    /// applies.
    /// </summary>
    private class BodyData
    {
        public class ColorData
        {
            public string ObjName;
            public int Index;
            public Material sMaterial;

            public ColorData(string name, int index, Material material)
            {
                ObjName = name;
                Index = index;
                sMaterial = material;
            }
        }
       
        public string ActorTempKey;
        public string BodyName;
        public Animator sAnimator;
        public ActorTemplate ActorTemp;
        public List<ColorTemplate> Lis_ColorTemp = new List<ColorTemplate>();
        public Dictionary<int, List<ColorData>> Dic_ColorData = new Dictionary<int, List<ColorData>>();

        /// <summary>
        /// colorTemps is a comma-separated list of color template keys; key i becomes
        /// Dic_ColorData[i]. A list with one entry or fewer leaves both color collections empty.
        /// </summary>
        public BodyData(string key, string bodyname, Animator animator, string colorTemps)
        {
            ActorTempKey = key;
            ActorTemp = ActorTemplate.Tem(key);
            BodyName = bodyname;
            sAnimator = animator;
            string[] arry = colorTemps.Split(',');
            if (arry.Length <= 1)
            {
                return;
            }
            
            
            for (int i = 0; i < arry.Length; i++)
            {
                var colorTemp = ColorTemplate.Tem(arry[i]);
                Lis_ColorTemp.Add(colorTemp);

                List<ColorData> lisColorData = new List<ColorData>();
                // ColorData is read as name, slot, material triples separated by '&', so
                // "Body&1&Red" gives one ColorData for "Body", material slot 1, with the pooled
                // material named "Red".
                string[] arryI = colorTemp.ColorData.Split('&');
               
                for (int j = 0; j < arryI.Length;)
                {
                    var objName = arryI[j];
                    j++;
                    var index = int.Parse(arryI[j]);
                    j++;
                    var material = PoolManager.Instance.GetSelectMaterial(arryI[j]);
                    j++;
                    lisColorData.Add(new ColorData(objName, index,material));
                }

                Dic_ColorData.Add(i, lisColorData);
            }
        }
    }

    #region base_funcation

    
    /// <summary>
    /// Body records must exist before states are built, since later model and color calls index
    /// lis_BodyData.
    /// </summary>
    private void Awake()
    {
        _transform = this.transform;
        List<ActorTemplate> actorTemps = ActorTemplate.Lis();
       
        for (int i = 0; i < actorTemps.Count; i++)
        {
            // The model's Animator is looked up by the template's ModelName among this object's
            // children.
            BodyData bodyData = new BodyData(actorTemps[i].key, actorTemps[i].ModelName, MTUtils.FindComponent<Animator>(gameObject, actorTemps[i].ModelName), actorTemps[i].ColorTemp);
            lis_BodyData.Add(bodyData);
        }

        // InitState must fill _actorStateDic before InitCurState chooses the starting state.
        InitState();
        InitCurState();
    }

    private void Start()
    {
        // Rigidbody is fetched in Start, so code that runs during Awake cannot use sRigidbody.
        sRigidbody = gameObject.GetComponent<Rigidbody>();
        SupperStart();
    }

    /// <summary>
    /// Swaps states only when the game is still running, a current state exists, the target differs
    /// from it and the target is registered; the old state exits before the new one enters with
    /// this actor as its parameter.
    /// </summary>
    public void TransState(ActorStateType stateType)
    {
        if (_isGameEnd)
        {
            return;
        }

        if (_curState == null)
        {
            return;
        }

        if (_curState.StateType == stateType)
        {
            return;
        }

        //在状态字典中查询是否有stateType这个key，如果有，切换到相应的状态
        ActorState state;
        if (_actorStateDic.TryGetValue(stateType, out state))
        {
            _curState.Exit();
            _curState = state;
            // Keeps the public _stateType mirror in sync, since other checks read it instead of
            // _curState.
            _stateType = _curState.StateType;
            _curState.Enter(this);
        }
    }

    /// <summary>
    /// Runs the active state's per-tick logic; expected to be called from the subclass's update
    /// loop.
    /// </summary>
    public void UpdateState()
    {
        if (_curState != null)
        {
            _curState.Update();
        }
    }

    /// <summary>
    /// Reuses an existing HUD instead of creating a second one; a new HUD gets this actor's name,
    /// flag and anchor and starts from the current Hp.
    /// </summary>
    public void CreateHUDPanel()
    {
        if (sUGUIHUD)
        {
            sUGUIHUD.gameObject.SetActive(true);
            return;
        }

        //创建角色HUD
        sUGUIHUD = PanelManager
            .Create<HUDPanel>("UI/Prefabs/HUDPanel", GameObject.Find("Canvas"), panel =>
            {
                panel.isPlayer = !_isAiPlayer;
                panel.PlayerName = _name;
                panel.PlayerFlag = _flag;
                panel.Tager = HUD_Pos;
            }, PanelManager.CloseType.None, 0.9f, Ease.InOutSine, null, 0f);
        sUGUIHUD.UpdateImage(Hp);

        // A HUD built for an inactive actor is hidden right away so it does not float over
        // nothing.
        if (!gameObject.activeSelf)
        {
            HideHUD();
        }
    }

    public void HideHUD()
    {
        if (sUGUIHUD)
        {
            sUGUIHUD.gameObject.SetActive(false);
        }
    }

    public void ShowHUD()
    {
        if (sUGUIHUD)
        {
            sUGUIHUD.gameObject.SetActive(true);
        }
    }

    #endregion

    #region 移动状态方法

    //Move状态方法
    public virtual void EnterMove()
    {
    }

    public virtual void Move()
    {
    }

    public virtual void ExitMove()
    {
    }

    #endregion


    #region 搬运物品

    //Carry状态方法
    public virtual void EnterCarryState()
    {
    }

    public virtual void ExitCarryState()
    {
    }

    // 停止移动
    public void StopMove()
    {
        sRigidbody.velocity = Vector3.zero;
    }

    /// <summary>
    /// 角色死亡，隐藏HUD并通知死亡事件
    /// </summary>
    public void PlayerDeath()
    {
        HideHUD();
        ED_OnDeath?.Invoke(this);
    }

    #endregion

    #region 冰冻状态

    /// <summary>
    /// Each hit adds 10 Hp and restarts the 3-second timer; only the first hit changes state, so
    /// repeated hits extend the freeze instead of re-entering it.
    /// </summary>
    public void Frozen()
    {
        UpdateHp(10);
        if (_stateType == ActorStateType.Frozen)
        {
            FrozenTime = 3;
        }
        else
        {
            //刚进入冰冻状态
            FrozenTime = 3;
            TransState(ActorStateType.Frozen);
        }
    }

    

    public void EnterFrozen()
    {
        IsFrozen = true;
    }

    /// <summary>
    /// Called every tick while frozen; on expiry it resets oldTime and moves to Idle, and that
    /// transition runs ExitFrozen.
    /// </summary>
    public void UpdateFrozen()
    {
        //解冻
        FrozenTime -= Time.deltaTime;
        oldTime += Time.deltaTime;
        if (FrozenTime <= 0)
        {
            //重置状态
            oldTime = 0;
            TransState(ActorStateType.Idle);
        }
        else
        {
            if (oldTime >= 0.2f && !Ice.gameObject.activeSelf)
            {
                Ice.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Plays the shatter sound and a pooled particle effect returned to the pool after 2 seconds,
    /// then hides the ice and clears the frozen flags.
    /// </summary>
    public void ExitFrozen()
    {
        SampleSound2D.Play3DEffect(gameObject, "ice");
        //生成特效
        ParticleSystem go = PoolManager.Instance.CreatePool("ice/icePRT", PoolType.Effect).GetComponent<ParticleSystem>();
        go.Play();
        go.transform.position = transform.position;
        PoolManager.Instance.RecyclePool(2f, go.gameObject);

        Ice.gameObject.SetActive(false);
        IsFrozen = false;
        oldTime = 0;
    }

    #endregion


    #region 冰冻、爆炸状态

    /// <summary>
    /// 角色被炸后的状态
    /// </summary>
    /// <param name="explosionForce">炸弹爆炸力</param>
    /// <param name="explosionPos">炸弹爆炸位置</param>
    /// <param name="explosionRadius">炸弹爆炸的范围</param>
    /// <param name="upwardsModifier">炸弹向上爆炸的力</param>
    /// <param name="activatePlayer">引爆炸弹的角色</param>
    public void BlowUp(float explosionForce, Vector3 explosionPos, float explosionRadius, float upwardsModifier,
        Actor activatePlayer)
    {
        // Cancels a pending stand-up so a new blast during landing keeps the actor in BlowUp.
        if (IsInvoking("StandEnd"))
        {
            CancelInvoke("StandEnd");
        }

        // Velocity is cleared only on the first blast; a blast while already flying adds to the
        // current motion.
        if (_stateType != ActorStateType.BlowUp)
        {
            sRigidbody.velocity = Vector3.zero;
        }

        ActivatePlayer = activatePlayer;
        // Stops any pending clear so this blast's credit is not erased mid-flight.
        Singleton<TimerManager>.Instance.ClearTimer(CleanActivatePlayer);
        TransState(ActorStateType.BlowUp);
        float distance = Vector3.Distance(explosionPos, transform.position);
        // With force 10, radius 1.8, distance 0.9 and Hp 20: 7 + Lerp(0, 3, 0.5) = 8.5, plus 20,
        // gives 28.5. Distances past the radius give a negative Lerp parameter, which Mathf.Lerp
        // clamps to 0.
        float xz_Force = explosionForce * 0.7f + Mathf.Lerp(0, explosionForce * 0.3f, 1 - distance / explosionRadius) + Hp;
        // Same example: 5 + 10 * (20 / 200) = 6 of extra lift, applied as a second blast with no
        // upward modifier.
        float y_Force = 5 + explosionForce * (Hp / 200f);
        sRigidbody.AddExplosionForce(xz_Force, explosionPos, 0,
            upwardsModifier);
        sRigidbody.AddExplosionForce(y_Force, explosionPos, 0,
            0);
        
        ED_OnPlayerBeInjured?.Invoke(ActivatePlayer.gameObject, Hp);
        // Damage depends on the exact radius passed in: 1.8 gives a flat 15, while 1.9 and 3 give
        // 50, 30 or 20 by distance band; any other radius adds no Hp.
        if (explosionRadius == 1.8f)
        {
            UpdateHp(15);
        }
        else if (explosionRadius == 1.9f)
        {
            if (distance < 0.6f)
            {
                UpdateHp(50);
            }
            else if (distance >= 0.6f && distance < 1.3f)
            {
                UpdateHp(30);
            }
            else if (distance >= 1.3f)
            {
                UpdateHp(20);
            }
        }
        else if (explosionRadius == 3f)
        {
            if (distance < 0.5f)
            {
                UpdateHp(50);
            }
            else if (distance >= 0.5f && distance < 2f)
            {
                UpdateHp(30);
            }
            else if (distance >= 2f)
            {
                UpdateHp(20);
            }
        }


        // Actors above 66 Hp trail smoke parented to them; UpdateBlowUp stops it once they start
        // falling, and the pool takes it back after 5 seconds.
        if (Hp > 66)
        {
            ParticleSystem go = PoolManager.Instance.CreatePool("leve/smook02", PoolType.Effect).GetComponent<ParticleSystem>();
            go.Play();
            go.transform.SetParent(transform);
            go.transform.localPosition = new Vector3(0, 0.5f, 0);
            PoolManager.Instance.RecyclePool(5f, go.gameObject);
        }

        isfaling = false;
    }

    

    //清除引用
    private void CleanActivatePlayer()
    {
        ActivatePlayer = null;
    }

    /// <summary>
    /// 角色被炸飞状态方法
    /// </summary>
    public void UpdateBlowUp()
    {
        //角色通过判断向下的速率并且高度实现落地关闭烟雾
        if (sRigidbody.velocity.y < 0)
        {
            if (Hp > 66)
            {
                if (!isfaling)
                {
                    isfaling = true;
                    var go = MTUtils.FindComponent<ParticleSystem>(gameObject, "leve/smook02");

                    if (go)
                    {
                        //关闭特效
                        go.Stop();
                    }
                }
            }
          
        }
        
        //如果速率为0并且接触地面，则调整为站立状态
        if (sRigidbody.velocity.y <= 0.001f && IsGrounded() && !IsInvoking("StandEnd"))
        {
            _animator.Play("Stand");
            Invoke("StandEnd", 0.2f);
            isfaling = false;
        }
    }

    /// <summary>
    /// 站立动画播放完毕方法
    /// </summary>
    private void StandEnd()
    {
        //确保进入的时候，CleanActivatePlayer回调被清空
        Singleton<TimerManager>.Instance.ClearTimer(CleanActivatePlayer);
        //延迟1000后回调CleanActivatePlayer,为了防止的万一，因为底下可能出现多次调用TransState进入静止的情况
        Singleton<TimerManager>.Instance.DoOnce(1000, CleanActivatePlayer);

        TransState(ActorStateType.Idle);
    }

    /// <summary>
    /// 检测角色是否接触到地面
    /// </summary>
    /// <returns></returns>
    private bool IsGrounded()
    {
        if (sRigidbody.velocity.magnitude < 0.5f)
        {
            if (Physics.CheckSphere(Raycast_down.position, .2f, 5120))
            {
                return true;
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    #endregion


    #region 搬运炸弹状态

    /// <summary>
    /// Runs every physics step for each overlapping trigger, so each branch is guarded by its flags
    /// to avoid acting twice.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        // Pickup happens only while moving empty-handed, and only for a bomb nobody holds.
        if (!isPickUp && _stateType == ActorStateType.Move)
        {
           
            if (other.CompareTag("Bomb"))
            {
                var bomb = other.GetComponent<Bomm>();
                
                
                //如果物体是Bomb，并且炸弹没有被捡起，则捡起炸弹
                if (!bomb.isPickUp  )
                {
                    LiftPickup(bomb);
                }
            }
        }


        //扔地事件
        if (isPickUp)
        {
            if (other.CompareTag("AI")|| other.CompareTag("Player"))
            {

               RandomThrowPickup();
            }
        }

        //捡起金币
        if (other.CompareTag("Gold"))
        {
            var goldAttr = other.GetComponent<PopupGold>();
            if (!goldAttr.IsRecycle)
            {
                if (_isAiPlayer)
                {
                    if (goldAttr.RecycleObj())
                    {
                        ParticleSystem go = PoolManager.Instance.CreatePool("gold/gold", PoolType.Effect).GetComponent<ParticleSystem>();
                        go.transform.parent = transform;
                        go.transform.localPosition = new Vector3(0, 1f, 0);
                        go.Play();
                        PoolManager.Instance.RecyclePool(5f, go.gameObject, true);
                    }
                }
                else
                {
                    if (goldAttr.PickupGold())
                    {
                        ParticleSystem go = PoolManager.Instance.CreatePool("gold/gold", PoolType.Effect).GetComponent<ParticleSystem>();
                        go.transform.parent = transform;
                        go.transform.localPosition = new Vector3(0, 1f, 0);
                        go.Play();
                        PoolManager.Instance.RecyclePool(5f, go.gameObject, true);

                        ParticleSystem goldHead = PoolManager.Instance.CreatePool("gold/goldHead", PoolType.Effect).GetComponent<ParticleSystem>();
                        goldHead.transform.parent = transform;
                        goldHead.transform.localPosition = new Vector3(0, 1f, 0);
                        goldHead.Play();
                        PoolManager.Instance.RecyclePool(5f, goldHead.gameObject, true);
                    }
                }
            }
           
        }
    }

    /// <summary>
    /// 捡起炸弹
    /// </summary>
    /// <param name="other"></param>
    private void LiftPickup(Bomm other)
    {
        CarryBomb = other;
        if (!CarryBomb._isGrounded)
        {
            return;
        }

        if (!_isAiPlayer)
        {
            GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
        }
        
        if (CarryBomb.IsActivation)
        {
            CarryBomb.TransState(BommStateType.Explode);
        }
        else
        {
            // Activates the bomb with this actor as owner, flags both sides as carrying and
            // subscribes BombBomm so an explosion in hand releases it.
            CarryBomb.ActivationBomb(this,1);
            //进入搬运状态
            CarryBomb.isPickUp = true;
            isPickUp = true;
            CarryBomb.OnBombIsPickUpBomm += BombBomm;

            TransState(ActorStateType.Carry);
            
            CarryBomb.transform.position = CarryPos.position;
            holdPos = CarryPos.position;
            // Saves the bomb's physics settings before overriding them, since every release path
            // restores these values.
            objectDefInterpolation = CarryBomb.sRigidbody.interpolation;
            objectConstraints = CarryBomb.sRigidbody.constraints;
            CarryBomb.sRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            CarryBomb.sRigidbody.constraints = RigidbodyConstraints.None;

            CarryBomb.transform.position = holdPos;
            CarryBomb.transform.rotation = transform.rotation;
            // Mass 0 while jointed, so the carried bomb does not weigh the actor down; release
            // paths set it back to 1.
            CarryBomb.sRigidbody.mass = 0;
            AddJoint();
            // The first-pickup listener fires once and is then cleared, so later pickups do not
            // raise it again.
            ED_OnFirstPickUpBomb?.Invoke();
            ED_OnFirstPickUpBomb = null;
        }
    }

    FixedJoint joint ;

    /// <summary>
    /// Fixes the bomb to the actor's rigidbody; the joint lives on the bomb and is destroyed by
    /// every release path.
    /// </summary>
    void AddJoint()
    {
        if (CarryBomb)
        {
            joint = CarryBomb.gameObject.AddComponent<FixedJoint>();
            joint.enableCollision = true;
            joint.connectedBody = sRigidbody; //连接到持有者身上
        }
        
    }

    /// <summary>
    /// Throws with throwForce turned by a random yaw from -120 to 119 degrees (integer Random.Range
    /// excludes the upper bound), then credits this actor as the bomb's activator.
    /// </summary>
    public void RandomThrowPickup()
    {
        if (CarryBomb)
        {
            joint.connectedBody = null;
            Destroy(joint);
            
            CarryBomb.isPickUp = false;
            CarryBomb.sRigidbody.interpolation = objectDefInterpolation;
            CarryBomb.sRigidbody.constraints = objectConstraints;
            CarryBomb.sRigidbody.velocity = Vector3.zero;
            CarryBomb.sRigidbody.mass = 1;
            CarryBomb.sRigidbody.velocity =
                Quaternion.AngleAxis(UnityEngine.Random.Range(-120, 120), Vector3.up) *
                throwForce;
            CarryBomb.OnBombIsPickUpBomm -= BombBomm;
            CarryBomb.ActivatePlayer = this;
            CarryBomb = null;
            isPickUp = false;
        }
    }

    /// <summary>
    /// 扔出炸弹
    /// </summary>
    public void ThrowPickup()
    {
        if (CarryBomb)
        {
            if (joint )
            {
                joint.connectedBody = null;
                Destroy(joint);    
            }
            
            CarryBomb.isPickUp = false;
            CarryBomb.sRigidbody.interpolation = objectDefInterpolation;
            CarryBomb.sRigidbody.constraints = objectConstraints;

            CarryBomb.sRigidbody.mass = 1;

            CarryBomb.sRigidbody.velocity =
                Quaternion.AngleAxis(transform.eulerAngles.y, Vector3.up) * throwForce;
            CarryBomb.OnBombIsPickUpBomm -= BombBomm;
            CarryBomb.ActivatePlayer = this;
            CarryBomb = null;
            isPickUp = false;
        }
    }

    /// <summary>
    /// Releases with no added velocity and passes on the actor credited with this one's last blast,
    /// not this actor.
    /// </summary>
    public void DropOutBomb()
    {
        joint.connectedBody = null;
        Destroy(joint);
        CarryBomb.isPickUp = false;
        CarryBomb.sRigidbody.interpolation = objectDefInterpolation;
        CarryBomb.sRigidbody.constraints = objectConstraints;
        CarryBomb.sRigidbody.mass = 1;
        CarryBomb.OnBombIsPickUpBomm -= BombBomm;
        CarryBomb.ActivatePlayer = ActivatePlayer;
        CarryBomb = null;
        isPickUp = false;
    }

    /// <summary>
    /// 搬运中的炸弹爆炸时调用的方法
    /// </summary>
    public void BombBomm()
    {
        joint.connectedBody = null;
        Destroy(joint);
        CarryBomb.isPickUp = false;
        CarryBomb.sRigidbody.interpolation = objectDefInterpolation;
        CarryBomb.sRigidbody.constraints = objectConstraints;
        CarryBomb.sRigidbody.mass = 1;
        CarryBomb = null;
        isPickUp = false;
    }

    #endregion
    
    #region 选择模型

    /// <summary>
    /// Activates the model whose body name matches and hides the rest, moves the crown onto that
    /// model's "crown_pos_" point and returns a copy of its color templates. An unknown name hides
    /// every model and returns an empty list.
    /// </summary>
    public List<ColorTemplate> ChangeModel(string bodyname,out bool isunclock,bool needEvent =true)
    {
        isunclock = false;
        
        List<ColorTemplate> list = new List<ColorTemplate>();
        
      for (int i = 0; i < lis_BodyData.Count; i++)
        {
            
            if (bodyname ==lis_BodyData[i].BodyName )
            {
                Model_Index = i;
                lis_BodyData[i].sAnimator.gameObject.SetActive(true);
                UpdateAcotrAttr(lis_BodyData[i].ActorTemp);
                _animator = lis_BodyData[i].sAnimator;
                Crown.parent = MTUtils.FindGameObjectByNameInAllChildren(_animator.gameObject, "crown_pos_" + i)
                    .transform;
                Crown.transform.localScale = Vector3.one;
                Crown.transform.localPosition = Vector3.zero;
                isunclock = GameArchives.IsUnclockObj(lis_BodyData[i].BodyName);
                // A player's choice is saved only for an unlocked model, and only when needEvent
                // is true.
                if (!_isAiPlayer & isunclock && needEvent)
                {
                    GameArchives.SetSelectModel(Model_Index, lis_BodyData[i].ActorTempKey);
                }

                list = new List<ColorTemplate>(lis_BodyData[i].Lis_ColorTemp);
            }
            else
            {
                lis_BodyData[i].sAnimator.gameObject.SetActive(false);

            }
        }
        return list;
    }
    /// <summary>
    /// Steps through models by offset with wrap-around: with 4 models and index 3, an offset of +1
    /// gives 4, which wraps to 0.
    /// </summary>
    public List<ColorTemplate> ChangeModel(int offect,out bool isunclock)
    {
        isunclock = false;
        List<ColorTemplate> list = new List<ColorTemplate>();
        // The wrap handles one step past either end; an offset that lands two or more past the end
        // also resets to 0 or to the last index.
        Model_Index += offect;
        if (Model_Index >= lis_BodyData.Count)
        {
            Model_Index = 0;
        }else if (Model_Index < 0)
        {
            Model_Index = lis_BodyData.Count-1;
        }
      for (int i = 0; i < lis_BodyData.Count; i++)
        {
            
            if (Model_Index==i )
            {
                lis_BodyData[i].sAnimator.gameObject.SetActive(true);
                UpdateAcotrAttr(lis_BodyData[i].ActorTemp);
                _animator = lis_BodyData[i].sAnimator;
                Crown.parent = MTUtils.FindGameObjectByNameInAllChildren(_animator.gameObject, "crown_pos_" + i)
                    .transform;
                Crown.transform.localScale = Vector3.one;
                Crown.transform.localPosition = Vector3.zero;
                isunclock = GameArchives.IsUnclockObj(lis_BodyData[i].BodyName);
                if (!_isAiPlayer & isunclock)
                {
                    GameArchives.SetSelectModel(Model_Index, lis_BodyData[i].ActorTempKey);
                }

                list = new List<ColorTemplate>(lis_BodyData[i].Lis_ColorTemp);
            }
            else
            {
                lis_BodyData[i].sAnimator.gameObject.SetActive(false);

            }
        }
        return list;
    }

    /// <summary>
    /// Selects by absolute index; an out-of-range index falls back to 0 if too high, or to the last
    /// model if negative.
    /// </summary>
    public List<ColorTemplate> ChangeModel(out bool isunclock,int index)
    {
        isunclock = false;
        List<ColorTemplate> list = new List<ColorTemplate>();
        Model_Index = index;
        if (Model_Index >= lis_BodyData.Count)
        {
            Model_Index = 0;
        }else if (Model_Index < 0)
        {
            Model_Index = lis_BodyData.Count-1;
        }
      for (int i = 0; i < lis_BodyData.Count; i++)
        {
            
            if (Model_Index==i )
            {
                lis_BodyData[i].sAnimator.gameObject.SetActive(true);
                UpdateAcotrAttr(lis_BodyData[i].ActorTemp);
                _animator = lis_BodyData[i].sAnimator;
                Crown.parent = MTUtils.FindGameObjectByNameInAllChildren(_animator.gameObject, "crown_pos_" + i)
                    .transform;
                Crown.transform.localScale = Vector3.one;
                Crown.transform.localPosition = Vector3.zero;
                isunclock = GameArchives.IsUnclockObj(lis_BodyData[i].BodyName);
                if (!_isAiPlayer & isunclock)
                {
                    GameArchives.SetSelectModel(Model_Index, lis_BodyData[i].ActorTempKey);
                }

                list = new List<ColorTemplate>(lis_BodyData[i].Lis_ColorTemp);
            }
            else
            {
                lis_BodyData[i].sAnimator.gameObject.SetActive(false);

            }
        }
        return list;
    }
    #endregion

    #region 设置模型颜色通过索引

    /// <summary>
    /// Applies color option index to the current model, using option 0 when the index is not found,
    /// and saves the choice for players.
    /// </summary>
    public void ChangeColor(int index)
    {
        var dic = lis_BodyData[Model_Index].Dic_ColorData;

        List<BodyData.ColorData> list = new List<BodyData.ColorData>();
        if (dic.ContainsKey(index))
        {
            list = dic[index];
            if (!_isAiPlayer)
            {
                GameArchives.SetSelectColor(index);
            }
        }
        else
        {
            list = dic[0];
            if (!_isAiPlayer)
            {
                GameArchives.SetSelectColor(0);
            }
        }
        for (int i = 0; i < list.Count; i++)
        {
            MeshRenderer renderer =
                MTUtils.FindComponent<MeshRenderer>(_animator.gameObject, list[i].ObjName);
            if (renderer)
            {
                // Unity returns a copy of the materials array, so the slot must be changed in a
                // new array and then assigned back.
                Material[] mats = new Material[renderer.materials.Length];
                for (int j = 0; j < renderer.materials.Length; j++)
                {
                    mats[j] = renderer.materials[j];
                }

                mats[list[i].Index] = list[i].sMaterial;
                renderer.materials = mats;
            }
            else
            {
                // Models with skinned meshes are handled the same way when no MeshRenderer has
                // that name.
                SkinnedMeshRenderer  skinned = MTUtils.FindComponent<SkinnedMeshRenderer>(_animator.gameObject, list[i].ObjName);
                if (skinned)
                {
                    Material[] mats = new Material[skinned.materials.Length];
                    for (int j = 0; j < skinned.materials.Length; j++)
                    {
                        mats[j] = skinned.materials[j];
                    }

                    mats[list[i].Index] = list[i].sMaterial;
                    skinned.materials = mats;
                }
            }
        }
    }

    

    /// <summary>
    /// 角色数值
    /// </summary>
    private void UpdateAcotrAttr(ActorTemplate actorTemp)
    {
        //更新玩家属性
        if (_isAiPlayer)
        {
            sRigidbody.mass = 0.4f;
            minMass = 0.1f;

            bombTime = 0.5f;
            throwForce.x = GameSetting.Instance.ThrowForce.x * 0.4f;
            accel = GameSetting.Instance.PlayerAccel * 0.3f;
            AddAccel = 0;
        }
        else
        {
            sRigidbody.mass = actorTemp.Mass;
            minMass = actorTemp.MinMass;
            
            
            accel = actorTemp.MoveSpeed * GameSetting.Instance.PlayerAccel;
            throwForce.x = GameSetting.Instance.ThrowForce.x * actorTemp.BombDistance;
            bombTime = actorTemp.BombTime;
            AddAccel = 0;
        }
    }

    #endregion

    #region 角色裸辫表现


    /// <summary>
    /// 赤脚
    /// </summary>
    public void LostAllEffect()
    {
        SmookEffectLevel = -1;
        AddAccel = 0;
        SmookEffectUp();
    }

    /// <summary>
    /// 光脚丫
    /// </summary>
    public void SmookEffectUp()
    {
        if (SmookEffectLevel < _Smooks.Length)
        {
            SmookEffectLevel += 1;

            if (MaxSmookEffectLevel < SmookEffectLevel)
            {
                MaxSmookEffectLevel = SmookEffectLevel;
            }

            for (int i = 0; i < _Smooks.Length; i++)
            {
                _Smooks[i].gameObject.SetActive(i == SmookEffectLevel);
            }

            if (SmookEffectLevel > 0)
            {
                AddAccel = GameSetting.Instance.PlayerMaxAccel;
            }
        }
    }

    #endregion

    #region hp

    /// <summary>
    /// Takes a change, not a new total: UpdateHp(15) raises Hp by 15 and refreshes the HUD if one
    /// exists.
    /// </summary>
    public void UpdateHp(int hp)
    {
        Hp += hp;
        if (sUGUIHUD)
        {
            sUGUIHUD.UpdateImage(Hp);
        }
    }

    /// <summary>
    /// 设置玩家50血量用于新手引导
    /// </summary>
    private void UpdateGuideHp()
    {
        Hp = 50;
    }

    public int GetHp()
    {
        return Hp;
    }

    #endregion
   
}
