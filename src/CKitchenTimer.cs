using UnityEngine;

/// <summary>
/// Counts frame time up to a wait value. STARTING until the first UpdateDeltaTime, then COUNTING,
/// DONE once the wait has elapsed, and HANDLED after DoOnce has taken the DONE step.
/// </summary>
public class CKitchenTimer
{
    public enum COUNTER_STATE
    {
        STARTING,
        COUNTING,
        DONE,
        HANDLED
    }

    private float _waitValue;
    private float _elapsedTime;

    public CKitchenTimer(float waitValue)
    {
        _waitValue = waitValue;
        Reset();
    }

    public COUNTER_STATE CurrentState { get; private set; }

    /// <summary>
    /// True once the wait has elapsed, also after DoOnce.
    /// </summary>
    public bool isDone
    {
        get { return CurrentState == COUNTER_STATE.DONE || CurrentState == COUNTER_STATE.HANDLED; }
    }

    public void OverideTimerToWaitValue(float waitValue)
    {
        _waitValue = waitValue;
    }

    public void UpdateDeltaTime()
    {
        _elapsedTime += Time.deltaTime;

        if (CurrentState == COUNTER_STATE.STARTING)
        {
            CurrentState = COUNTER_STATE.COUNTING;
        }

        if (CurrentState == COUNTER_STATE.COUNTING && _elapsedTime >= _waitValue)
        {
            CurrentState = COUNTER_STATE.DONE;
        }
    }

    public void DoOnce()
    {
        if (CurrentState == COUNTER_STATE.DONE)
        {
            CurrentState = COUNTER_STATE.HANDLED;
        }
    }

    public void Reset()
    {
        _elapsedTime = 0f;
        CurrentState = COUNTER_STATE.STARTING;
    }
}
