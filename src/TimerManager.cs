using System.Collections.Generic;
using UnityEngine;

public class TimerManager : MonoBehaviour
{
    public delegate void TimerManagerHandler(params object[] args);

    private class Timer
    {
        public float time;
        public float interval;
        public bool repeat;
        public TimerManagerHandler handler;
        public object[] args;
    }

    private static Dictionary<string, Timer> timers = new Dictionary<string, Timer>();

    public static void AddDelayTimer(string key, float seconds, TimerManagerHandler handler, params object[] args)
    {
        timers[key] = new Timer { time = seconds, interval = seconds, handler = handler, args = args };
    }

    public static void AddTimerRepeat(string key, float interval, TimerManagerHandler handler, params object[] args)
    {
        timers[key] = new Timer { time = interval, interval = interval, repeat = true, handler = handler, args = args };
    }

    public static void Destroy(string key)
    {
        timers.Remove(key);
    }

    public static void ClearTimerWithPrefix(string prefix)
    {
        foreach (string key in new List<string>(timers.Keys))
        {
            if (key.StartsWith(prefix))
            {
                timers.Remove(key);
            }
        }
    }

    public static bool IsHaveTimer(string key)
    {
        return timers.ContainsKey(key);
    }

    void Update()
    {
        foreach (string key in new List<string>(timers.Keys))
        {
            Timer timer;
            if (!timers.TryGetValue(key, out timer))
            {
                continue;
            }
            timer.time -= Time.deltaTime;
            if (timer.time > 0)
            {
                continue;
            }
            if (timer.repeat)
            {
                timer.time += timer.interval;
            }
            else
            {
                timers.Remove(key);
            }
            if (AsyncTrigger.IsTargetValid(timer.handler.Target))
            {
                timer.handler(timer.args);
            }
        }
    }
}
