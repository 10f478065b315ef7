/*
 * Adds one icon, half a tile in size and cut from the "SmallIcons" texture, to the item built for
 * an entity. It has no update logic of its own.
 */
using JohnnyCarnage.Logic.Stage;
using Quasar.Meshes;
using Quasar.Textures;

namespace JohnnyCarnage.Items.Game
{
    /// <summary>
    /// Class <see cref="DefaultContentItem"/> .
    /// </summary>
    class DefaultContentItem : ContentItem
    {
        private Sized2DRectangleMesh mesh;
    
        public DefaultContentItem(Entity obj) : base(obj)
        {
            mesh = new Sized2DRectangleMesh(GameGlobals.TileSize * 0.5f, TextureManager.Textures["SmallIcons"]);
            mesh.SetTile(1, 2, 8);
            this.addMesh(mesh); 
        }
    }
}
