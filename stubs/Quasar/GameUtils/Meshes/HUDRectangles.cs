// Stand-in for the engine's Quasar.GameUtils.Meshes: the framed panels of the HUD and menus.
// They keep their size and place; nothing is drawn.
using Microsoft.Xna.Framework;
using Quasar.Global.Layout2D;
using Quasar.Meshes;

namespace Quasar.GameUtils.Meshes
{
    /// <summary>A framed panel.</summary>
    public class HUDRectangle : Mesh
    {
        public HUDRectangle(Vector2 size)
        {
            Size = size;
        }

        public HUDRectangle(LayoutData layout)
        {
            Size = layout.Size;
        }

        public Vector2 Size { get; private set; }
        public Vector2 Offset { get; set; }
    }

    /// <summary>A lighter inner panel, drawn over a HUDRectangle.</summary>
    public class HUDDetailRectangle : HUDRectangle
    {
        public HUDDetailRectangle(Vector2 size)
            : base(size)
        {
        }

        public HUDDetailRectangle(LayoutData layout)
            : base(layout)
        {
        }
    }
}
