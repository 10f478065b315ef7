// Stand-in for the engine's Quasar.Scenes.PostprocessScene: a full-screen pass over a picture
// through a shader. It keeps the picture in its material; nothing is drawn.
using Microsoft.Xna.Framework.Graphics;
using Quasar.Shaders;

namespace Quasar.Scenes
{
    public class PostprocessScene : Scene
    {
        public class PostProcessData
        {
            public PostProcessData(Texture2D texture, Shader shader)
            {
                Material = new Material();
                Material.SetTexture(0, texture);
            }

            public Material Material { get; private set; }
        }

        public PostprocessScene(Texture2D texture, Shader shader)
        {
            PostProcess = new PostProcessData(texture, shader);
        }

        public PostProcessData PostProcess { get; private set; }
    }
}
