/*
 * Queues actions from any thread and runs them on Unity's main thread in the next Update, in the
 * order they were queued.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalviTor.Patch.Launcher.Scripts
{
    public sealed class Dispatcher : MonoBehaviour
    {
        private readonly Queue<Action> _actions = new Queue<Action>();

        /// <summary>
        /// Locks the queue and adds the action to the queue
        /// </summary>
        /// <param name="action">Action that will be executed from the main thread.</param>
        public void Invoke(Action action)
        {
            lock (_actions)
            {
                _actions.Enqueue(action);
            }
        }

        void Update()
        {
            lock (_actions)
            {
                // The whole queue drains each frame while the lock is held, so other threads
                // calling Invoke wait until it finishes. An action queued from inside another runs
                // in the same pass. An exception stops the pass and leaves the remaining actions
                // for the next frame.
                while (_actions.Count > 0)
                {
                    _actions.Dequeue()();
                }
            }
        }
    }
}
