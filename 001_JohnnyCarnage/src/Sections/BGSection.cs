/*
 * Extra section that hosts the shared BGScene. It renders the scene into a 2D pass cleared to
 * transparent black, then draws that pass's render target through the Vignette shader in the main
 * pass. A static constructor creates the single instance and registers OnDispose with the engine;
 * OnDispose disposes the instance and clears it.
 */
#region Using Statements

using Microsoft.Xna.Framework;
using Quasar;
using Microsoft.Xna.Framework.Graphics;
using Quasar.Textures;
using Quasar.Scenes;

using JohnnyCarnage.Logic.Stage;
using JohnnyCarnage.Scenes;
using Quasar.Render;
using Quasar.GameUtils.Sections;

#endregion

namespace JohnnyCarnage.Sections
{
    class BGSection : ExtraSection
    {
        private static BGSection instance;
        public static BGSection Instance { get { return instance; } }
        public static bool HasInstance { get { return instance != null; } }

        /// <summary>
        /// Runs once, the first time the BGSection type is used, so Instance is set before any
        /// caller reads it.
        /// </summary>
        static BGSection()
        {
            instance = new BGSection();
            Quasar.Global.Engine.RegisterDisposeHandler(OnDispose);
        }

        private static void OnDispose()
        {
            if (instance != null)
                instance.Dispose();
            // Cleared after disposal, so HasInstance reports false from then on.
            instance = null;
        }

        public BGSection()
            : base(ExtraSection.Priority.EXTRA)
        {
        }

        public override void InitSection()
        {
            base.InitSection();
        }

        protected override void initScenes()
        {
            base.AddScene(BGScene.Instance, true);
        }
        protected override void initRenderProcesses()
        {
            RenderPass2D pass = new RenderPass2D(true);
            // This pass's RenderTarget becomes the input of the postprocess scene below.
            pass.addSource(BGScene.Instance);
            pass.MustClearColor = true;
            pass.BackgroundColor = new Color(new Vector4(0f, 0f, 0f, 0f));
            pass.MustClearDepth = true;

            AddExtraRenderProcess(new RenderProcess(pass));

            // The main pass clears to gray and draws only the vignette postprocess of the
            // background target.
            this.mainRenderPass = new RenderPass2D(false);
            this.mainRenderPass.BackgroundColor = Color.Gray;
            this.mainRenderPass.addSource(
                new Quasar.Scenes.PostprocessScene(
                    pass.RenderTarget,
                    Quasar.Shaders.ShaderManager.Shaders["Vignette"]));
        }
    }
}
