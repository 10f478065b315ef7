// Stand-in for the engine's Quasar.Render.Sorters: the orders in which a pass would draw a
// scene's items. Nothing is drawn, so they only name the order.
namespace Quasar.Render.Sorters
{
    public abstract class Sorter
    {
    }

    /// <summary>Draws items in the order they were added.</summary>
    public class SimpleSorter : Sorter
    {
        private static readonly SimpleSorter instance = new SimpleSorter();

        public static SimpleSorter Instance
        {
            get { return instance; }
        }
    }

    /// <summary>Draws items back to front by depth.</summary>
    public class ZSorter : Sorter
    {
        private static readonly ZSorter instance = new ZSorter();

        public static ZSorter Instance
        {
            get { return instance; }
        }
    }
}
