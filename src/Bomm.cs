/*
 * Runs a pooled bomb through its life with the state machine inherited from ObjectPool. None hides
 * it, Birth places it and plays a spawn animation, Standing waits, CountDown runs a timed
 * coroutine, and Explode plays sound and effects, applies the blast and sends it back to None. A
 * Player or AI collision while Standing, or another bomb's blast, reaches ActivationBomb, which
 * records the owner and sets the timer; landmines skip the countdown. PlayerBomm applies the blast
 * to everything in range and chain-activates nearby bombs. Each BommState subclass forwards Enter
 * to EnterCurState, and only Standing and CountDown forward Update to UpdateCurState.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Bomm : ObjectPool
{
    public string _effectName = "";

    public bool _isGuidance;

    public bool _isShop;

    public Vector3 BirthPos = Vector3.zero;

    public Rigidbody sRigidbody;

    public Transform sDownLeadEffect;

    public GameObject sPointLight;

    public bool _isGrounded;

    public float explosionForce = 5f; //爆炸力

    public float explosionRadius = 10f; //爆炸影响半径

    public float upwardsModifier = 1f; //系数

    /// <summary>
    /// Set once a landmine has been touched, so its arming animation plays only once; cleared when
    /// the bomb explodes.
    /// </summary>
    public bool IsActivation;

    public delegate void ED_Void_B_Int(bool b, int i);

    /// <summary>
    /// OnBombIsPickUpBomm and ED_OnBombExplode are one-shot: Explode invokes and then clears each,
    /// so listeners must be attached again after the pooled bomb is reused.
    /// </summary>
    public ED_Void OnBombIsPickUpBomm;

    /// <summary>
    /// Called with true and the owner's uid when the blast hits a player or AI, and with false once
    /// a +2 popup finishes its flight.
    /// </summary>
    public ED_Void_B_Int OnBombHitForPlayer;

    public ED_Void ED_OnBombExplode;

    public FracturedObject[] m_aFracturedObjects;

    /// <summary>
    /// -1 while idle, otherwise the last ActivationBomb type (1 touch, 2 blast); set back to -1
    /// after exploding.
    /// </summary>
    private int ActivationType = -1;

    /// <summary>
    /// Fuse length in seconds handed to BommCountDown; ActivationBomb overwrites it before each
    /// countdown.
    /// </summary>
    private float BombTime = 5f;

    public Actor ActivatePlayer;

    private string TouchPlayerName = "";

    public bool isPickUp;

    /// <summary>
    /// Remaining seconds, ticked down in UpdateCurState while _isCountDown is set, alongside the
    /// coroutine's own wait.
    /// </summary>
    public float CountDown = 0f;

    public bool _isCountDown = false;

    public float angel;

    /// <summary>
    /// Latches on the first Player or AI contact, so later collisions are ignored until None clears
    /// it.
    /// </summary>
    private bool IsTouch = false;

    /// <summary>
    /// Handle to the running countdown, so a re-activation can stop it before starting one with a
    /// new time.
    /// </summary>
    private Coroutine _countDownRoutine;

    /// <summary>
    /// Every state that TransState may target must be registered here, or the transition is skipped
    /// without notice.
    /// </summary>
    protected override void InitState()
    {
        _bommStateDic[BommStateType.None] = new NoneState();
        _bommStateDic[BommStateType.Birth] = new BirthState();
        _bommStateDic[BommStateType.CountDown] = new CountDownState();
        _bommStateDic[BommStateType.Explode] = new ExplodeState();
        _bommStateDic[BommStateType.HoldUp] = new HoldUpState();
        _bommStateDic[BommStateType.Standing] = new StandingState();
    }

    protected override void InitCurState()
    {
        _curState = _bommStateDic[BommStateType.None];
        _curState.Enter(this);
    }

    public override void EnterCurState()
    {
        switch (_bommState)
        {
            case BommStateType.None:
                // Clears ownership and the touch latch so the pooled bomb starts fresh on its next
                // spawn.
                ActivatePlayer = null;

                sPointLight.gameObject.SetActive(false);
                sDownLeadEffect.gameObject.SetActive(false);
                gameObject.SetActive(false);
                IsTouch = false;
                TouchPlayerName = "";

                break;
            case BommStateType.Birth:
                if (sRigidbody)
                {
                    sRigidbody.velocity = Vector3.zero;
                }
                // Velocity and rotation are reset so a reused body starts at rest and upright;
                // non-guided bombs drop from height 5 at a random x and z between -5 and 5.
                _transform.rotation = Quaternion.Euler(0f, 0f, 0f);
                if (_isGuidance)
                {
                    _transform.position = BirthPos;
                }
                else
                {
                    _transform.position = new Vector3(Random.Range(-5f, 5f), 5f, Random.Range(-5f, 5f));
                }
                gameObject.SetActive(true);
                if (_bommType == BommType.Landmine)
                {
                    _animator.Play("mine");
                }
                else
                {
                    _animator.Play("bomm_create");
                }
                // BirthOver is called by name after 0.35 seconds to move to Standing, so renaming
                // that method breaks this without an error.
                Invoke("BirthOver", 0.35f);
                break;
            case BommStateType.Standing:
                _animator.Play("None");
                break;
            case BommStateType.CountDown:
                // Coroutines can't start on an inactive GameObject, so a hidden bomb stays in
                // CountDown without a timer.
                if (!gameObject.activeSelf)
                    return;
                _countDownRoutine = StartCoroutine(BommCountDown(BombTime));
                break;
            case BommStateType.Explode:
                if (OnBombIsPickUpBomm != null)
                {
                    OnBombIsPickUpBomm();
                    OnBombIsPickUpBomm = null;
                }
                IsActivation = false;
                _isCountDown = false;
                // The explosion sound is chosen by the object's name, with one of two variants at
                // random; any other name plays no sound.
                if (gameObject.name == "Bomb_0")
                {
                    SampleSound2D.Play3DEffect(gameObject, Random.Range(0, 2) == 0 ? "boom00_1" : "boom00_2");
                }
                else if (gameObject.name == "Bomb_1")
                {
                    SampleSound2D.Play3DEffect(gameObject, Random.Range(0, 2) == 0 ? "boom01_1" : "boom01_2");
                }
                else if (gameObject.name == "Bomb_2")
                {
                    SampleSound2D.Play3DEffect(gameObject, Random.Range(0, 2) == 0 ? "boom02_1" : "boom02_2");
                }
                else if (gameObject.name == "Bomb_3")
                {
                    SampleSound2D.Play3DEffect(gameObject, Random.Range(0, 2) == 0 ? "boom03_1" : "boom03_2");
                }
                GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
                string efname = "";
                // Shop bombs use their preset effect, clear the shop flag and skip PlayerBomm, so
                // they apply no blast.
                if (_isShop)
                {
                    _isShop = false;
                    efname = _effectName;
                }
                else
                {
                    // The effect name is built as explosions/e_ plus the object name, an
                    // underscore and a key. A human-owned Bomb_1 with BombEffectKey 3 gives
                    // explosions/e_Bomb_1_3, while Bomb_2, Bomb_3 and AI-owned bombs use variant
                    // 0.
                    if (gameObject.name == "Bomb_2")
                    {
                        efname = "explosions/e_Bomb_2_0";
                    }
                    else if (gameObject.name == "Bomb_3")
                    {
                        efname = "explosions/e_Bomb_3_0";
                    }
                    else if (ActivatePlayer != null && ActivatePlayer._isAiPlayer)
                    {
                        efname = string.Concat(new object[]
                        {
                            "explosions/e_",
                            gameObject.name,
                            "_",
                            0
                        });
                    }
                    else if (GameArchives.IsProbationBomb)
                    {
                        efname = "explosions/e_" + gameObject.name + "_" + GameArchives.BombProbationEffectKey;
                    }
                    else
                    {
                        efname = "explosions/e_" + gameObject.name + "_" + GameArchives.BombEffectKey;
                    }
                    // The blast runs here, before TransState(None) below clears ActivatePlayer,
                    // because PlayerBomm credits hits to the owner.
                    PlayerBomm();
                }
                ParticleSystem ps = Singleton<PoolManager>.Instance.CreatePool(efname,
                    PoolType.Effect, null).GetComponent<ParticleSystem>();
                ps.Play();
                ps.transform.position = transform.position;
                Singleton<PoolManager>.Instance.RecyclePool(2f, ps.gameObject, false);

                // Recycling and the nested switch to None happen inside this Explode entry. None's
                // branch hides the object and nulls ActivatePlayer, and only afterwards are
                // ED_OnBombExplode and ActivationType handled.
                Singleton<PoolManager>.Instance.RecycleObj(gameObject);
                TransState(BommStateType.None);
                if (ED_OnBombExplode != null)
                {
                    ED_OnBombExplode();
                    ED_OnBombExplode = null;
                }
                ActivationType = -1;
                break;

            case BommStateType.HoldUp:
                break;

            default:
                return;
        }
    }

    private void BirthOver()
    {
        TransState(BommStateType.Standing);
    }

    public override void UpdateCurState()
    {
        // Runs only while Standing or CountDown, since only those states forward Update, so
        // grounding checks and the countdown tick pause in every other state.
        IsGrounded();
        if (Input.GetKeyDown("p"))
        {
            Vector3 force = Quaternion.AngleAxis(angel, Vector3.up) * new Vector3(1, 3, 0);
            sRigidbody.AddRelativeForce(force, ForceMode.Impulse);
        }
        if (Input.GetKeyDown("u"))
        {
            sRigidbody.useGravity = false;
            transform.DOMove(Camera.main.transform.position - new Vector3(0, 4.34f, -6), 1f);
        }

        if (_isCountDown)
        {
            // Not clamped at zero; ticking stops when Explode clears _isCountDown.
            CountDown -= Time.deltaTime;
        }
    }

    public override void ExitCurState()
    {
    }

    private void TimeDown()
    {
    }

    //碰撞检测
    private void OnCollisionEnter(Collision collisionInfo)
    {
        // Only a standing bomb reacts to touch; a bomb that is being born or already counting down
        // ignores collisions.
        if (_bommState != BommStateType.Standing)
        {
            return;
        }
        if (IsTouch)
        {
            return;
        }
        if (collisionInfo.gameObject.CompareTag("Player") || collisionInfo.gameObject.CompareTag("AI"))
        {
            IsTouch = true;
            TouchPlayerName = collisionInfo.gameObject.name;
            // A bomb that already has an owner records the touch but is not re-activated.
            if (!ActivatePlayer)
            {
                ActivationBomb(collisionInfo.gameObject.GetComponent<Actor>(), 1);
            }
        }
    }

    /// <summary>
    /// type 1 means touched and type 2 means caught in another blast. A touch makes the first
    /// non-null player the owner and scales the touch timer through bombTime; a null player leaves
    /// the scale at 1. A blast hands the bomb to the player given, or to none when it is null.
    /// </summary>
    public void ActivationBomb(Actor player, int type)
    {
        float timeScale = 1.0f;
        // For type 2, ActivatePlayer is assigned before the guard below, so a repeated blast still
        // changes the owner while leaving the timer alone.
        if (type == 2)
        {
            ActivatePlayer = player;
        }
        if (player != null)
        {
            if (ActivatePlayer == null)
            {
                ActivatePlayer = player;
                timeScale = player.bombTime;
            }
        }
        if (_bommType == BommType.Landmine)
        {
            // A landmine has no fuse: a blast detonates it at once, and a touch only arms it by
            // playing the mine animation once.
            if (type == 2)
            {
                TransState(BommStateType.Explode);
            }
            else if (!IsActivation)
            {
                IsActivation = true;
                _animator.Play("mineO");
            }
        }
        else
        {
            // A repeated touch is ignored and nothing overrides a blast, but a blast after a touch
            // replaces the fuse with BombTimesTrike.
            if (ActivationType == type || ActivationType == 2)
                return;
            ActivationType = type;
            if (type == 1)
            {
                // Example: BombTimeDown 5 and an owner bombTime of 0.8 give a 4-second fuse.
                BombTime = GameSetting.Instance.BombTimeDown * timeScale;
            }
            else if (type == 2)
            {
                BombTime = GameSetting.Instance.BombTimesTrike;
            }
            CountDown = BombTime;

            // When already counting down, the coroutine is restarted with the new time, because
            // TransState ignores a transition to the current state.
            if (_bommState == BommStateType.CountDown)
            {
                if (_countDownRoutine != null)
                {
                    StopCoroutine(_countDownRoutine);
                }
                _countDownRoutine = StartCoroutine(BommCountDown(BombTime));
                return;
            }
            TransState(BommStateType.CountDown);
        }
    }

    private void PlayerBomm()
    {
        Vector3 explosionPos = transform.position;
        // Every collider within explosionRadius is handled through its Rigidbody; colliders
        // without one and the bomb's own body are skipped.
        Collider[] collidersToMove = Physics.OverlapSphere(explosionPos, explosionRadius);

        var isHitPlayer = false;
        var isHitBom = false;
        foreach (var c in collidersToMove)
        {
            Rigidbody rb = c.GetComponent<Rigidbody>();

            if (rb && rb.gameObject != gameObject)
            {
                if (rb.tag == "Player")
                {
                    PlayerActor pa = rb.GetComponent<PlayerActor>();

                    // A Frozen bomb freezes actors instead of blowing them up, and it pushes no
                    // bodies anywhere in this loop.
                    if (_bommType == BommType.Frozen)
                    {
                        pa.Frozen();
                    }
                    else
                    {
                        pa.BlowUp(explosionForce, explosionPos, explosionRadius, upwardsModifier, ActivatePlayer);

                        // Five gold coins pop at the victim only when the bomb has an owner other
                        // than the victim.
                        if (ActivatePlayer != null && ActivatePlayer != pa)
                        {
                            int a = Random.Range(1, 5);
                            for (int i = 0; i < 5; i++)
                            {
                                Singleton<PoolManager>.Instance.CreatePool(
                                        "Gold/Gold", PoolType.Bomm, null).GetComponent<PopupGold>().Popup(pa.transform.position);
                            }
                        }
                    }

                    // An AI-owned blast reports the hit with the owner's uid; a human-owned blast
                    // that hits the player reports nothing here.
                    if (null != ActivatePlayer && ActivatePlayer._isAiPlayer)
                    {
                        if (OnBombHitForPlayer != null)
                        {
                            OnBombHitForPlayer(true, ActivatePlayer._uid);
                        }
                    }

                    GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Heavy);

                    isHitPlayer = true;
                }
                else if (rb.tag == "AI")
                {
                    AIActor aa = rb.GetComponent<AIActor>();

                    if (_bommType == BommType.Frozen)
                    {
                        aa.Frozen();
                    }
                    else
                    {
                        aa.BlowUp(explosionForce, explosionPos, explosionRadius, upwardsModifier, ActivatePlayer);

                        if (ActivatePlayer != null && aa != ActivatePlayer)
                        {
                            int a = Random.Range(1, 5);
                            for (int i = 0; i < 5; i++)
                            {
                                Singleton<PoolManager>.Instance.CreatePool(
                                        "Gold/Gold", PoolType.Bomm, null).GetComponent<PopupGold>().Popup(aa.transform.position);
                            }
                        }
                    }

                    // A human owner hitting an AI gets a +2 popup parented to the camera, which
                    // flies to local (0, 3, 6.6) over 1.5 seconds; the hit is reported true at
                    // once and false when the flight ends.
                    if (ActivatePlayer != null && !ActivatePlayer._isAiPlayer)
                    {
                        Transform tran = Singleton<PoolManager>.Instance.CreatePool(
                                        "levelup/+2", PoolType.Effect, null).transform;
                        tran.parent = Camera.main.transform;
                        tran.position = rb.transform.position;
                        // The uid is copied so the completion callback still reports this owner
                        // after ActivatePlayer is cleared on explosion.
                        int _uid = ActivatePlayer._uid;
                        if (OnBombHitForPlayer != null)
                        {
                            OnBombHitForPlayer(true, _uid);
                        }
                        tran.DOLocalMove(new Vector3(0f, 3f, 6.6f), 1.5f).OnComplete(delegate
                        {
                            if (OnBombHitForPlayer != null)
                            {
                                OnBombHitForPlayer(false, _uid);
                            }
                            SampleSound2D.PlayEffect("fraction");
                            Singleton<PoolManager>.Instance.RecycleObj(tran.gameObject);
                        }).SetEase(Ease.InSine);
                    }
                    else if (null != ActivatePlayer && ActivatePlayer._isAiPlayer)
                    {
                        if (OnBombHitForPlayer != null)
                        {
                            OnBombHitForPlayer(true, ActivatePlayer._uid);
                        }
                    }

                    isHitPlayer = true;
                }
                else if (rb.tag == "Bomb")
                {
                    Bomm bb = rb.GetComponent<Bomm>();

                    // Bombs being held are not pushed, and a Frozen blast pushes nothing, but the
                    // chaining below still applies.
                    if (!bb.isPickUp && _bommType != BommType.Frozen)
                    {
                        rb.AddExplosionForce(explosionForce, explosionPos, explosionRadius, upwardsModifier);
                    }

                    // Chaining: an unowned bomb takes this bomb's owner. An owned bomb is handed
                    // this bomb's human owner if there is one and otherwise becomes ownerless,
                    // except that it is left untouched when both owners are AI.
                    if (bb.ActivatePlayer != null)
                    {
                        if (ActivatePlayer == null)
                        {
                            bb.ActivationBomb(null, 2);
                        }
                        else if (!ActivatePlayer._isAiPlayer)
                        {
                            bb.ActivationBomb(ActivatePlayer, 2);
                        }
                        else if (!bb.ActivatePlayer._isAiPlayer)
                        {
                            bb.ActivationBomb(null, 2);
                        }
                    }
                    else
                    {
                        bb.ActivationBomb(ActivatePlayer, 2);
                    }

                    isHitBom = true;
                }
                else if (rb.tag == "Chunk" && _bommType != BommType.Frozen)
                {
                    rb.GetComponent<FracturedChunk>().Impact(explosionPos, 1, 1, false);
                }
                else if (rb.tag != "Gold" && _bommType != BommType.Frozen)
                {
                    rb.AddExplosionForce(explosionForce, explosionPos, explosionRadius, upwardsModifier);
                }
            }
        }

        // Bullet time starts only when one blast from a Player-tagged owner hits both an actor and
        // another bomb.
        if (isHitPlayer && isHitBom && ActivatePlayer != null && ActivatePlayer.tag == "Player")
        {
            GameApplication.Instance.BulletTime();
        }
    }

    private void IsGrounded()
    {
        // Grounded means moving slower than 0.5 with a 0.6-long downward ray hitting layer mask
        // 5888; a shop bomb explodes as soon as this holds.
        if (sRigidbody)
        {
            Vector3 currentV = sRigidbody.velocity;
            if (currentV.magnitude < 0.5f && Physics.Raycast(new Ray(transform.position, Vector3.down),
                     out RaycastHit hit, 0.6f, 5888))
            {
                if (_isShop)
                {
                    TransState(BommStateType.Explode);
                }
                _isGrounded = true;
            }
            else
                _isGrounded = false;
        }
        else
            _isGrounded = false;
    }

    IEnumerator BommCountDown(float dtime)
    {
        sDownLeadEffect.gameObject.SetActive(true);
        sPointLight.gameObject.SetActive(true);

        // The light animation starts at normalized time 1 - dtime/5: a 5-second fuse starts at 0,
        // and a 2-second fuse starts at 0.6.
        float d = 1.0f - dtime / 5.0f;
        _animator.Play("bomm_light", 0, d);
        _animator.speed = 1.0f;
        _isCountDown = true;

        // The ticking in UpdateCurState runs alongside; only this wait decides when Explode fires.
        yield return new WaitForSeconds(dtime);

        TransState(BommStateType.Explode);
    }
}

/// <summary>
/// A state receives its owner as the first argument of Enter; TransState passes the ObjectPool
/// itself.
/// </summary>
public abstract class BommState
{
    public abstract BommStateType StateType
    {
        get;
    }

    public abstract void Enter(params object[] param);

    public abstract void Update();

    public abstract void Exit();
}

public class NoneState : BommState
{
    ObjectPool _bomm;

    public override BommStateType StateType
    {
        get { return BommStateType.None; }
    }

    public override void Enter(params object[] param)
    {
        // param[0] must be the ObjectPool; any other value leaves the state inert until the next
        // Enter.
        _bomm = param[0] as ObjectPool;
        if (_bomm != null)
        {
            _bomm.EnterCurState();
        }
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
        _bomm = null;
    }
}

public class BirthState : BommState
{
    ObjectPool _bomm;

    public override BommStateType StateType
    {
        get { return BommStateType.Birth; }
    }

    public override void Enter(params object[] param)
    {
        _bomm = param[0] as ObjectPool;
        if (_bomm != null)
        {
            _bomm.EnterCurState();
        }
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
        _bomm = null;
    }
}

public class StandingState : BommState
{
    ObjectPool _bomm;

    public override BommStateType StateType
    {
        get { return BommStateType.Standing; }
    }

    public override void Enter(params object[] param)
    {
        _bomm = param[0] as ObjectPool;
        if (_bomm != null)
        {
            _bomm.EnterCurState();
        }
    }

    public override void Update()
    {
        if (_bomm != null)
        {
            _bomm.UpdateCurState();
        }
    }

    public override void Exit()
    {
        _bomm = null;
    }
}

public class HoldUpState : BommState
{
    ObjectPool _bomm;

    public override BommStateType StateType
    {
        get { return BommStateType.HoldUp; }
    }

    public override void Enter(params object[] param)
    {
        _bomm = param[0] as ObjectPool;
        if (_bomm != null)
        {
            _bomm.EnterCurState();
        }
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
        _bomm = null;
    }
}

public class CountDownState : BommState
{
    ObjectPool _bomm;

    public override BommStateType StateType
    {
        get { return BommStateType.CountDown; }
    }

    public override void Enter(params object[] param)
    {
        _bomm = param[0] as ObjectPool;
        if (_bomm != null)
        {
            _bomm.EnterCurState();
        }
    }

    public override void Update()
    {
        if (_bomm != null)
        {
            _bomm.UpdateCurState();
        }
    }

    public override void Exit()
    {
        _bomm = null;
    }
}

public class ExplodeState : BommState
{
    ObjectPool _bomm;

    public override BommStateType StateType
    {
        get { return BommStateType.Explode; }
    }

    public override void Enter(params object[] param)
    {
        _bomm = param[0] as ObjectPool;
        if (_bomm != null)
        {
            _bomm.EnterCurState();
        }
    }

    public override void Update()
    {
    }

    public override void Exit()
    {
        _bomm = null;
    }
}
