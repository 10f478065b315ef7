// Stand-in for the engine's Quasar.Render: render passes and processes. They keep their settings;
// no device exists, so there is no render target (it stays null) and nothing is drawn.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Render.Sorters;

namespace Quasar.Render
{
    public class RenderPass2D
    {
        /// <param name="renderToTarget">Whether the pass draws into its own render target rather than the screen.</param>
        public RenderPass2D(bool renderToTarget)
        {
        }

        public Color BackgroundColor { get; set; }
        public bool MustClearColor { get; set; }
        public bool MustClearDepth { get; set; }

        /// <summary>Always null: a render target cannot be made without a device.</summary>
        public RenderTarget2D RenderTarget
        {
            get { return null; }
        }

        /// <summary>Always null: a render target cannot be made without a device.</summary>
        public static RenderTarget2D CreateRenderTarget()
        {
            return null;
        }

        public void addSource(Scene scene)
        {
        }

        public void addSource(Scene scene, Sorter sorter)
        {
        }

        public void Clear()
        {
        }
    }

    public class RenderProcess
    {
        public RenderProcess(RenderPass2D finalRenderPass)
        {
            FinalRenderPass = finalRenderPass;
            RenderTarget = finalRenderPass.RenderTarget;
        }

        /// <summary>A process drawing into the given target through a pass of its own.</summary>
        public RenderProcess(RenderTarget2D renderTarget)
        {
            FinalRenderPass = new RenderPass2D(true);
            RenderTarget = renderTarget;
        }

        public RenderPass2D FinalRenderPass { get; private set; }

        public RenderTarget2D RenderTarget { get; private set; }
    }
}
