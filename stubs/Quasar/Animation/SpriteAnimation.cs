// Stand-in for the engine's Quasar.Animation: sprite animation sets and the items that show them.
// No sheet is read and no frame is drawn.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Global;
using Quasar.Meshes;

namespace Quasar.Animation
{
    public class SpriteAnimationSet
    {
        private static readonly AssetDictionary<SpriteAnimationSet> sets = new AssetDictionary<SpriteAnimationSet>(name => new SpriteAnimationSet());

        private SpriteAnimationSet()
        {
        }

        /// <summary>The set of the given name: a blank placeholder, made on first request.</summary>
        public static SpriteAnimationSet Load(string name)
        {
            return sets[name];
        }
    }

    public class SpriteAnimationItem : RenderItem
    {
        private readonly Sized2DRectangleMesh mesh;

        public SpriteAnimationItem(SpriteAnimationSet set, Texture2D texture, Vector2 size)
        {
            mesh = new Sized2DRectangleMesh(size, texture);
            addMesh(mesh);
        }

        public Mesh Mesh
        {
            get { return mesh; }
        }

        public Vector2 Size
        {
            get { return mesh.Size; }
        }

        public Timer Timer { get; set; }

        public void startAnimation(string name)
        {
        }
    }
}
