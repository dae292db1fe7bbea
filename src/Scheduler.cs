/*
 * Runs callbacks on timers advanced by Time.deltaTime in Update. Schedule appends a Task to
 * _tasks, Update fires its tick each time elapsed reaches interval until count reaches repeat, and
 * the UnSchedule methods drop tasks and may run onStop. Every callback goes through Run, so one
 * that throws is reported to EngineHost.Report and the remaining tasks still run. Other code
 * reaches the component through Instance, which only Awake sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TaltaNex
{
    //一个定时任务：每interval秒调一次tick，共repeat次
    public class Task
    {
        public Action tick;
        public float interval;
        public int repeat;
        public Action onStop;//提前停止且runStop时调用
        /// <summary>
        /// Keeps the remainder after each tick: interval 0.5 and a 0.7 s frame fire once and leave
        /// 0.2. At most one tick fires per frame, however long the frame is.
        /// </summary>
        public float elapsed;
        public int count;
    }

    /// <summary>
    /// 定时器，按Time.deltaTime走，timeScale为0时暂停。
    /// </summary>
    public class Scheduler : MonoBehaviour
    {
        public static Scheduler Instance;
        private List<Task> _tasks = new List<Task>();

        void Awake()
        {
            Instance = this;
        }

        public Task Schedule(Action tick, float interval, int repeat, Action onStop = null)
        {
            Task task = new Task { tick = tick, interval = interval, repeat = repeat, onStop = onStop };
            _tasks.Add(task);
            return task;
        }

        public Task ScheduleOnce(Action cb, float delay, Action onStop = null)
        {
            return Schedule(cb, delay, 1, onStop);
        }

        public void UnSchedule(Task task, bool runStop)
        {
            // onStop runs only if the task was still listed, so a task that already finished or
            // was removed gives nothing.
            if (_tasks.Remove(task) && runStop)
            {
                Run(task.onStop);
            }
        }

        public void UnScheduleAll(bool runStop = true)
        {
            List<Task> tasks = new List<Task>(_tasks);
            // Clearing before any onStop runs keeps tasks that those callbacks schedule from being
            // wiped.
            _tasks.Clear();
            if (runStop)
            {
                foreach (var task in tasks)
                {
                    Run(task.onStop);
                }
            }
        }

        void Update()
        {
            //回调里可能增删任务，所以遍历副本
            foreach (var task in _tasks.ToArray())
            {
                if (!_tasks.Contains(task))
                {
                    continue;
                }
                task.elapsed += Time.deltaTime;
                if (task.elapsed < task.interval)
                {
                    continue;
                }
                task.elapsed -= task.interval;
                // The task is removed before its last tick runs, so an UnSchedule inside that tick
                // finds nothing and fires no onStop. A repeat of 0 or below acts as 1.
                if (++task.count >= task.repeat)
                {
                    _tasks.Remove(task);
                }
                Run(task.tick);
            }
        }

        void Run(Action cb)
        {
            if (cb == null)
            {
                return;
            }
            try
            {
                cb();
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
            }
        }
    }
}
