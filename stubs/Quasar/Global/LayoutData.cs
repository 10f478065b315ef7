// Stand-in for the engine's Quasar.Global.Layout2D: a layout rectangle in GUI units (y grows
// upwards, as everywhere in the GUI), given by its centre and its size.
using Microsoft.Xna.Framework;

namespace Quasar.Global.Layout2D
{
    public struct LayoutData
    {
        public Vector2 Position;
        public Vector2 Size;

        public LayoutData(Vector2 position, Vector2 size)
        {
            Position = position;
            Size = size;
        }
    }
}
