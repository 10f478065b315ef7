// Stand-in for the engine's Quasar.Textures: every texture is a blank placeholder.
using Microsoft.Xna.Framework.Graphics;

namespace Quasar.Textures
{
    public static class TextureManager
    {
        private static readonly AssetDictionary<Texture2D> textures = new AssetDictionary<Texture2D>(AssetDictionary<Texture2D>.Blank);

        public static AssetDictionary<Texture2D> Textures
        {
            get { return textures; }
        }
    }
}
