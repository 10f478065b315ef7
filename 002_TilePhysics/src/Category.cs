using System;

namespace TilePhysics
{
    /// <summary>
    /// Collision categories of a Body, one bit each, combined as flags.
    /// </summary>
    [Flags]
    public enum Category
    {
        None = 0,
        Cat1 = 1,
        Cat2 = 2,
        Cat3 = 4,
        Cat4 = 8,
        Cat5 = 16,
        All = int.MaxValue
    }
}
