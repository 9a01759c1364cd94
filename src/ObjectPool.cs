/*
 * Base for pooled objects driven by a state machine keyed by BommStateType. Awake caches transform
 * and Animator and builds the states, and each frame Update forwards to the current state.
 * TransState exits the old state and enters the new one, doing nothing when no state is current,
 * the target is already current, or the target was never registered.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class ObjectPool : MonoBehaviour
{
    public Vector3 _pos;

    public Transform _transform;

    public BommType _bommType;

    [HideInInspector] public Animator _animator;
    public BommStateType _bommState;

    public Dictionary<BommStateType, BommState> _bommStateDic = new Dictionary<BommStateType, BommState>();

    public BommState _curState { get; set; }

    /// <summary>
    /// 初始状态
    /// </summary>
    protected abstract void InitState();

    /// <summary>
    /// 初始化当前状态
    /// </summary>
    protected abstract void InitCurState();

    /// <summary>
    /// 进入当前状态
    /// </summary>
    public abstract void EnterCurState();

    /// <summary>
    /// 当前状态时的更新
    /// </summary>
    public abstract void UpdateCurState();

    /// <summary>
    /// 退出当前状态
    /// </summary>
    public abstract void ExitCurState();

    private void Awake()
    {
        _transform = transform;


        _animator = GetComponent<Animator>();

        // InitState must run first because InitCurState reads the states it registers.
        InitState();

        InitCurState();

    }

    private void Update()
    {
        UpdateState();
    }

    public void UpdateState()
    {
        if (_curState != null)
        {
            _curState.Update();
        }
    }

    public void TransState(BommStateType stateType)
    {
        if (_curState == null)
        {
            return;
        }

        if (_curState.StateType == stateType)
        {
            return;
        }

        BommState bommState;

        if (_bommStateDic.TryGetValue(stateType, out bommState))
        {
            _curState.Exit();

            _curState = bommState;

            // _bommState is updated before Enter because a subclass's EnterCurState switches on
            // it.
            _bommState = _curState.StateType;

            _curState.Enter(this);
        }
    }
}
