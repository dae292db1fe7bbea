/*
 * Lets any thread hand a callback and its argument to the main thread. QueueOnMainThread appends
 * to a shared list under a lock. Each Update copies and empties that list, then runs the callbacks
 * in order and reports any exception so the rest still run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TaltaNex
{
    /// <summary>
    /// 把其他线程的回调放到主线程下一帧执行。
    /// </summary>
    public class LoomMgr : MonoBehaviour
    {
        private static readonly object _lock = new object();
        private static List<KeyValuePair<Action<object>, object>> _queue = new List<KeyValuePair<Action<object>, object>>();

        public static void QueueOnMainThread(Action<object> action, object param)
        {
            lock (_lock)
            {
                _queue.Add(new KeyValuePair<Action<object>, object>(action, param));
            }
        }

        void Update()
        {
            List<KeyValuePair<Action<object>, object>> actions;
            lock (_lock)
            {
                // The callbacks run outside the lock, and one that queues another is run on the
                // next frame.
                actions = new List<KeyValuePair<Action<object>, object>>(_queue);
                _queue.Clear();
            }
            foreach (var kv in actions)
            {
                try
                {
                    kv.Key(kv.Value);
                }
                catch (Exception e)
                {
                    EngineHost.Report(e);
                }
            }
        }
    }
}
