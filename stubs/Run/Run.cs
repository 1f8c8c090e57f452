// Stand-in for the "Run" coroutine helper (global Run): Run.After calls an action once its delay has passed on
// the EngineLoop clock, at the earliest on the next frame. Own code written from the callers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Run
{
    private static readonly List<Run> pending = new List<Run>();
    private readonly float dueTime;
    private readonly int createdFrame;
    private readonly Action action;

    static Run()
    {
        EngineLoop.CoroutineHooks += Step;
        EngineLoop.Resetting += pending.Clear;
        EngineLoop.PendingHooks += () => pending.Count > 0;
    }

    private Run(float delay, Action action)
    {
        dueTime = Time.time + delay;
        createdFrame = EngineLoop.frameCount;
        this.action = action;
    }

    public static Run After(float delay, Action action)
    {
        var run = new Run(delay, action);
        pending.Add(run);
        return run;
    }

    private static void Step()
    {
        foreach (Run run in pending.ToArray())
        {
            if (EngineLoop.frameCount > run.createdFrame && Time.time >= run.dueTime)
            {
                pending.Remove(run);
                if (run.action != null)
                {
                    EngineLoop.Guard(run.action);
                }
            }
        }
    }
}
