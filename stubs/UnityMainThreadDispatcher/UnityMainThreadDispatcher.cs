// Stand-in for the UnityMainThreadDispatcher script: actions queued from any thread run in order in the
// dispatcher's Update, on the main thread.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    static readonly Queue<Action> queue = new Queue<Action>();
    static UnityMainThreadDispatcher instance;

    /// <summary>The live dispatcher: the latest one made, else any other still alive.</summary>
    public static UnityMainThreadDispatcher Instance()
    {
        if (instance == null) instance = FindObjectOfType<UnityMainThreadDispatcher>();
        if (instance == null) throw new Exception("UnityMainThreadDispatcher could not find the UnityMainThreadDispatcher object.");
        return instance;
    }

    public void Enqueue(Action action)
    {
        lock (queue) queue.Enqueue(action);
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        while (true)
        {
            Action next;
            lock (queue)
            {
                if (queue.Count == 0) return;
                next = queue.Dequeue();
            }
            try { next(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
