using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One-shot timers in game time. Every singleton's Update walks timerList, so a timer counts each
/// frame once only, and the list changes only in LateUpdate, never inside that walk.
/// </summary>
public class TimerManager : Singleton<TimerManager>
{
    public static List<IAnimatable> timerList = new List<IAnimatable>();

    //本帧新加的定时器, LateUpdate 时加入 timerList
    private static List<Timer> sAddList = new List<Timer>();

    private class Timer : IAnimatable
    {
        public Handler handler;
        public float delay;//毫秒
        public float elapsed;
        public bool isDone;
        private int mLastFrame = -1;

        public void AdvanceTime()
        {
            if (isDone || mLastFrame == Time.frameCount)
            {
                return;
            }
            mLastFrame = Time.frameCount;
            elapsed += Time.deltaTime * 1000f;
            if (elapsed >= delay)
            {
                isDone = true;
                handler();
            }
        }
    }

    private void Awake()
    {
        // Timers belong to the manager: a new one starts empty.
        timerList.Clear();
        sAddList.Clear();
    }

    /// <summary>
    /// Runs handler once after milliseconds of game time, counted from the next frame.
    /// </summary>
    public void DoOnce(int milliseconds, Handler handler)
    {
        sAddList.Add(new Timer { handler = handler, delay = milliseconds });
    }

    /// <summary>
    /// Drops the pending timers of handler (same method and target).
    /// </summary>
    public void ClearTimer(Handler handler)
    {
        foreach (IAnimatable item in timerList)
        {
            Timer timer = item as Timer;
            if (timer != null && timer.handler == handler)
            {
                timer.isDone = true;
            }
        }
        sAddList.RemoveAll(t => t.handler == handler);
    }

    private void LateUpdate()
    {
        timerList.RemoveAll(t => t is Timer && ((Timer)t).isDone);
        timerList.AddRange(sAddList);
        sAddList.Clear();
    }
}
