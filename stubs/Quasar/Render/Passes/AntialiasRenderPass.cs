// Stand-in for the engine's Quasar.Render.Passes.AntialiasRenderPass: a screen pass that would
// draw with multisampling; it keeps its size and sample count.
using Microsoft.Xna.Framework;

namespace Quasar.Render.Passes
{
    public class AntialiasRenderPass : RenderPass2D
    {
        public AntialiasRenderPass(Vector2 size, int samples)
            : base(false)
        {
            Size = size;
            Samples = samples;
        }

        public Vector2 Size { get; private set; }
        public int Samples { get; private set; }
    }
}
