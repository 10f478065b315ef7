// Stand-in for the engine's Quasar.GameUtils.Logic pools: objects made by a creator, handed out
// by Fetch and taken back by Insert, so they are reused rather than made again.
using System.Collections.Generic;

namespace Quasar.GameUtils.Logic
{
    public interface ICreator<T>
    {
        T Create();
    }

    /// <summary>Marks an entity that is kept in a pool and reused.</summary>
    public interface IReusableEntity
    {
    }

    public class CustomPool<T>
    {
        private readonly ICreator<T> creator;
        private readonly Stack<T> free = new Stack<T>();

        /// <summary>A pool that makes its first items at once.</summary>
        public CustomPool(ICreator<T> creator, int initialCount)
        {
            this.creator = creator;
            for (int i = 0; i < initialCount; i++)
                free.Push(creator.Create());
        }

        /// <summary>A free item, made by the creator when none is left.</summary>
        public T Fetch()
        {
            return free.Count > 0 ? free.Pop() : creator.Create();
        }

        public void Insert(T item)
        {
            free.Push(item);
        }
    }
}
