// Stand-in for the engine's Quasar.Render.Passes.AntialiasRenderPass: a screen pass that would
// draw with multisampling; nothing is drawn.
using Microsoft.Xna.Framework;

namespace Quasar.Render.Passes
{
    public class AntialiasRenderPass : RenderPass2D
    {
        public AntialiasRenderPass(Vector2 size, int samples)
            : base(false)
        {
        }
    }
}
