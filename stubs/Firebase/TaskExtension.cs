// Replacement for Firebase's task helper: a continuation that runs on Unity's main thread, which
// here is the player loop's queue (see UnityEngine.MainThread).
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, MainThread.Scheduler);
        }

        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation)
        {
            return task.ContinueWith(continuation, MainThread.Scheduler);
        }
    }
}
