// Stand-in for Firebase.Extensions (no Firebase here): continuations run on the engine's main thread, next frame.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread(this Task task, Action<Task> continuation) =>
            task.ContinueWith(t => EngineHost.Post(() => continuation(t)));

        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation) =>
            task.ContinueWith(t => EngineHost.Post(() => continuation(t)));
    }
}
