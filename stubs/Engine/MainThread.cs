// Stand-in for Unity's main thread: one queue of work that the player loop runs between frames,
// and a TaskScheduler whose tasks run on that queue. Script code runs with this scheduler as
// TaskScheduler.Current, so a Firebase ContinueWith made from a script, and every database event,
// runs one at a time on the loop's thread and never races it.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class MainThread : TaskScheduler
    {
        internal static readonly MainThread Scheduler = new MainThread();

        private readonly Queue<Action> queue = new Queue<Action>();

        /// <summary>Queues work for the loop; it runs as script code does.</summary>
        internal static void Post(Action action)
        {
            lock (Scheduler.queue) Scheduler.queue.Enqueue(() => Run(action));
        }

        /// <summary>Runs the action now as script code: on this scheduler, exceptions logged.</summary>
        internal static void Run(Action action)
        {
            var task = new Task(action);
            task.RunSynchronously(Scheduler);
            if (task.IsFaulted) Debug.LogException(task.Exception.InnerException);
        }

        /// <summary>Runs what is queued, and what that queues, until the queue is empty.</summary>
        internal static void Drain()
        {
            for (int i = 0; i < 100000; i++)
            {
                Action next;
                lock (Scheduler.queue)
                {
                    if (Scheduler.queue.Count == 0) return;
                    next = Scheduler.queue.Dequeue();
                }
                next();
            }
        }

        protected override void QueueTask(Task task)
        {
            lock (queue) queue.Enqueue(() =>
            {
                TryExecuteTask(task);
                if (task.IsFaulted) Debug.LogException(task.Exception.InnerException);
            });
        }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks()
        {
            return null;
        }
    }
}
