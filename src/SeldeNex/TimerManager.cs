/*
 * Each Update fires every timer whose due time in milliseconds has passed, then schedules it
 * NInterval ms later; a negative interval counts as zero.
 */
using System;
using System.Collections.Generic;

namespace SeldeNex
{
    /// <summary>
    /// 定时器管理：每帧执行到期的定时器
    /// </summary>
    internal class TimerManager : Singleton<TimerManager>
    {
        private readonly List<AbsTimerData> _listTimers = new List<AbsTimerData>();

        public void Update()
        {
            ulong now = (ulong)(UnityEngine.Time.realtimeSinceStartup * 1000);
            // Looping over a copy lets a timer's action add or remove timers without breaking the
            // loop.
            foreach (AbsTimerData timer in _listTimers.ToArray())
            {
                if (timer.UnNextTick <= now)
                {
                    timer.UnNextTick = now + (ulong)Math.Max(0, timer.NInterval);
                    timer.DoAction();
                }
            }
        }

        public override void ResetVal()
        {
            _listTimers.Clear();
        }
    }
}
