// Stand-in for the engine's Quasar.GameUtils.Logic: a list whose additions and removals are
// queued and applied when asked, so it can be changed while it is being walked.
using System;
using System.Collections.Generic;

namespace Quasar.GameUtils.Logic
{
    public class LazyList<T> : List<T>
    {
        private readonly List<T> toAdd = new List<T>();
        private readonly List<T> toRemove = new List<T>();

        public event Action<T> OnItemAdded;
        public event Action<T> OnItemRemoved;

        public void AddLater(T item)
        {
            toAdd.Add(item);
        }

        public void RemoveLater(T item)
        {
            toRemove.Add(item);
        }

        public void AddPending()
        {
            T[] items = toAdd.ToArray();
            toAdd.Clear();
            foreach (T item in items)
            {
                Add(item);
                if (OnItemAdded != null)
                    OnItemAdded(item);
            }
        }

        public void RemovePending()
        {
            T[] items = toRemove.ToArray();
            toRemove.Clear();
            foreach (T item in items)
            {
                if (Remove(item) && OnItemRemoved != null)
                    OnItemRemoved(item);
            }
        }
    }
}
