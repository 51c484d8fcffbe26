using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timed callbacks run from this object's own Update. Run repeats, RunOnce fires once; both are
/// removed with Unschedule (by the same method) or UnscheduleAll.
/// </summary>
public class Scheduler : MonoSingleton<Scheduler>
{
    class Task
    {
        public Action action;
        public float left;          // seconds until the next call
        public float interval;      // 0 = every frame
        public bool once;
        public bool ignoreTimeScale;
    }

    private List<Task> _tasks = new List<Task>();

    /// <summary>
    /// Calls action after delay, then every interval seconds.
    /// </summary>
    public void Run(Action action, float delay = 0, float interval = 0)
    {
        _tasks.Add(new Task { action = action, left = delay, interval = interval });
    }

    /// <summary>
    /// Calls action once after delay; ignoreTimeScale counts real time instead of game time.
    /// </summary>
    public void RunOnce(Action action, float delay, bool ignoreTimeScale = false)
    {
        _tasks.Add(new Task { action = action, left = delay, once = true, ignoreTimeScale = ignoreTimeScale });
    }

    public void Unschedule(Action action)
    {
        _tasks.RemoveAll(t => t.action == action);
    }

    public void UnscheduleAll()
    {
        _tasks.Clear();
    }

    void Update()
    {
        // A copy, so callbacks may schedule or unschedule while this runs.
        Task[] tasks = _tasks.ToArray();
        for (int i = 0; i < tasks.Length; i++)
        {
            Task t = tasks[i];
            if (!_tasks.Contains(t))
            {
                continue;
            }
            // This object outlives scenes: callbacks of destroyed objects are dropped.
            UnityEngine.Object owner = t.action.Target as UnityEngine.Object;
            if (!ReferenceEquals(owner, null) && owner == null)
            {
                _tasks.Remove(t);
                continue;
            }
            t.left -= t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            if (t.left > 0)
            {
                continue;
            }
            if (t.once)
            {
                _tasks.Remove(t);
            }
            else
            {
                // Added, not set, so the beat does not drift with the frame length.
                t.left = Mathf.Max(t.left + t.interval, 0);
            }
            t.action();
        }
    }
}
