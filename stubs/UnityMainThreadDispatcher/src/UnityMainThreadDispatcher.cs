// Stand-in for PimDeWitte's UnityMainThreadDispatcher: queues an action, from any thread, to run on
// the engine's frame loop.
using System;
using UnityEngine;

namespace PimDeWitte.UnityMainThreadDispatcher
{
    public class UnityMainThreadDispatcher
    {
        /// <summary>Returns whether the action was queued; a null action is not.</summary>
        public static bool Dispatch(Action action)
        {
            if (action == null) return false;
            EngineLoop.Post(action);
            return true;
        }
    }
}
