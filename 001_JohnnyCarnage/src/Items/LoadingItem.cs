using Microsoft.Xna.Framework;
using Quasar;
using Quasar.Meshes;
using Quasar.Textures;

namespace JohnnyCarnage.Items
{
    /// <summary>
    /// The loading picture shown while the stage loads.
    /// </summary>
    class LoadingItem : RenderItem
    {
        public LoadingItem()
            : base(new Sized2DRectangleMesh(new Vector2(128, 128), TextureManager.Textures["GUI/Loading"]))
        {
        }
    }
}
