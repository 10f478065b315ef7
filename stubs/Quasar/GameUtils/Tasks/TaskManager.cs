// Stand-in for the engine's Quasar.GameUtils.Tasks: posted work runs at once (so runs are
// repeatable) and its callback runs on the game loop, at the next Update().
using System;
using System.Collections.Generic;

namespace Quasar.GameUtils.Tasks
{
    public static class TaskManager
    {
        private struct Completion
        {
            public Action<object> Callback;
            public object State;
        }

        private static readonly List<Completion> completions = new List<Completion>();

        public static void Post(Action<object> work, object state, Action<object> callback)
        {
            work(state);
            Completion completion;
            completion.Callback = callback;
            completion.State = state;
            completions.Add(completion);
        }

        /// <summary>Called by the game loop once a frame: runs the callbacks of the work posted before.</summary>
        public static void Update()
        {
            Completion[] ready = completions.ToArray();
            completions.Clear();
            foreach (Completion completion in ready)
                completion.Callback(completion.State);
        }
    }
}
