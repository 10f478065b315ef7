// Stand-in for the engine's Quasar.Scenes.PostprocessScene: a full-screen pass over a picture
// through a shader. It keeps the picture, shader and material values; nothing is drawn.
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
                Texture = texture;
                Shader = shader;
                Material = new Material();
                Material.SetTexture(0, texture);
            }

            public Texture2D Texture { get; private set; }
            public Shader Shader { get; private set; }
            public Material Material { get; private set; }
        }

        public PostprocessScene(Texture2D texture, Shader shader)
        {
            PostProcess = new PostProcessData(texture, shader);
        }

        public PostProcessData PostProcess { get; private set; }
    }
}
