/*
 * Queues actions from any thread and runs them in Update on Unity's main thread, but only while
 * ShouldCheckWorks is on; switching it on discards anything queued before.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Main Thread에서 Queue에 담긴 함수를 호출하는 Handler
/// </summary>
public class Invoker : MonoBehaviour {
    protected bool shouldCheckWorks = false;
    protected bool ShouldCheckWorks
    {
        get
        {
            return shouldCheckWorks;
        }
        set
        {
            // Only a false-to-true switch clears the queue, so stale work from an earlier run is
            // dropped; switching off keeps queued items, but Update stops running them.
            if (shouldCheckWorks != value && value)
            {
                lock (work)
                {
                    work.Clear();
                }
            }
            shouldCheckWorks = value;
        }
    }
	protected Queue<Action> work = new Queue<Action>();
    protected virtual void Add(Action a)
    {
        
        lock (work)
        {
            work.Enqueue(a);
        }
    }

    protected virtual void Update()
    {
        if (!shouldCheckWorks)
        {
            return;
        }

        if (work.Count <= 0)
        {
            return;
        }

        lock(work)
        {
            while (work.Count > 0)
            {
                // Actions run while the lock is held, so Add from another thread waits until the
                // drain ends, while Add from inside an action re-enters the lock and its item runs
                // in this same loop.
                work.Dequeue().Invoke();
            }
        }
    }
}
