/*
 * Runs queued actions away from the per-frame code, using two queues. One is drained in bursts
 * through DRLoom.RunAsync, started by a coroutine. The other is drained one action at a time by a
 * dedicated thread that starts each action through the inherited taskFactory. The first AddAction
 * call lazily creates the component, and a status flag keeps the burst drain from overlapping
 * itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SpicyPixel.Threading;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// DRマルチスレッドユーティリティ
/// </summary>
public class DRMultiThreadUtility : ConcurrentBehaviour
{
    static Queue<Action> actionQue = new Queue<Action>();
    static Queue<Action> waitAllActionQue = new Queue<Action>();

    public enum EActionThreadStatus { Ready, Running, }
    public static EActionThreadStatus ActionThreadStatus { get; private set; }

    /// <summary>
    /// Set before the component is added, so repeated AddAction calls never add a second copy.
    /// Outside play mode it stays false, and a later call tries again.
    /// </summary>
    static bool IsInitialized = false;

    static void Initialize()
    {
        if (IsInitialized == false)
        {
            if (Application.isPlaying == false) { return; }
            IsInitialized = true;

            GameObject root = GameObject.Find("_OtherObjects");
            if (root == null) { root = new GameObject("_OtherObjects"); }
            root.AddComponent<DRMultiThreadUtility>();
        }
    }

    public static void AddAction(Action func, bool IsUseUnityFunc = true)
    {
        Initialize();
        // true routes to the queue served by the dedicated thread, false to the burst-drained
        // queue.
        Queue<Action> que = IsUseUnityFunc ? waitAllActionQue : actionQue;
        lock (que) { que.Enqueue(func); }
    }

    Thread m_TaskActionThread;
    protected override void Awake()
    {
        // Raises the process-wide limit on concurrent connections per host for
        // ServicePointManager.
        System.Net.ServicePointManager.DefaultConnectionLimit = 8;
        base.Awake();
        ActionThreadStatus = EActionThreadStatus.Ready;
        // This thread loops forever, so OnApplicationQuit must end it.
        m_TaskActionThread = new Thread(UpdateCreateTaskActionThread);
        m_TaskActionThread.Start();
        StartCoroutine("UpdateCreateActionThread");
    }

    void OnApplicationQuit()
    {
        m_TaskActionThread = AbortThread(m_TaskActionThread);
    }

    IEnumerator UpdateCreateActionThread()
    {
        while (true)
        {
            if (ActionThreadStatus == EActionThreadStatus.Ready)
            {
                if (0 < actionQue.Count)
                {
                    // Marked Running before the drain starts, so the next frames do not launch a
                    // second drain while this one is still emptying the queue.
                    ActionThreadStatus = EActionThreadStatus.Running;
                    DRLoom.RunAsync(RunActionQue);
                }
            }
            yield return 0;
        }
    }

    void RunActionQue()
    {
        Action action;
        while ((action = DequeueAction(actionQue)) != null)
        {
            action();
        }

       // Actions queued between the empty check and this reset are picked up by the coroutine on a
       // later frame.
       ActionThreadStatus = EActionThreadStatus.Ready;
    }

    void UpdateCreateTaskActionThread()
    {
        Task task = null;
        while (true)
        {
            if (task != null)
            {
                if (task.IsCompleted || task.IsFaulted || task.IsCanceled)
                {
                    task = null;
                }
            }

            if (task == null)
            {
                // Takes at most one action per 100 ms pass.
                Action action = DequeueAction(waitAllActionQue);
                if (action != null)
                {
                    task = taskFactory.StartNew(action);
                    // Blocks this thread until the action finishes. The next pass then clears the
                    // task and takes the next action.
                    Task.WaitAll(task);
                }
            }

            System.Threading.Thread.Sleep(100);
        }
    }

    /// <summary>
    /// The queue's next action, or null when it is empty. The queues are filled on the main thread and
    /// drained on others, so each access holds the queue's lock.
    /// </summary>
    static Action DequeueAction(Queue<Action> que)
    {
        lock (que) { return 0 < que.Count ? que.Dequeue() : null; }
    }

    Thread AbortThread(Thread thread)
    {
        if (thread != null)
        {
            // Returns null so the caller can clear its field in the same statement.
            thread.Abort();
            thread = null;
        }
        return null;
    }
}
