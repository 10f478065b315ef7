// Stand-in for the engine's Quasar.GameUtils.Logic.LazyPooledReusableEntityList: a lazy list
// whose items come from a pool and go back to it when they are removed.
namespace Quasar.GameUtils.Logic
{
    public class LazyPooledReusableEntityList<T> : LazyList<T> where T : IReusableEntity
    {
        private readonly CustomPool<T> pool;

        public LazyPooledReusableEntityList(ICreator<T> creator, int initialCount)
        {
            pool = new CustomPool<T>(creator, initialCount);
            OnItemRemoved += pool.Insert;
        }

        /// <summary>Takes an item from the pool; it joins the list at the next AddPending.</summary>
        public T FetchAndAddLater()
        {
            T item = pool.Fetch();
            AddLater(item);
            return item;
        }
    }
}
