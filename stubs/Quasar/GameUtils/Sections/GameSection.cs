// Stand-in for the engine's Quasar.GameUtils.Sections.GameSection: a screen of the game with
// its scenes and render processes. Each frame the game runs its MainLoop, then updates its
// enabled scenes; the console host prints the texts of those scenes. Rendering is plain.
using System;
using System.Collections.Generic;
using Quasar.Render;

namespace Quasar.GameUtils.Sections
{
    public class GameSection : IDisposable
    {
        private readonly int id;
        private readonly List<Scene> scenes = new List<Scene>();
        private readonly List<RenderProcess> extraRenderProcesses = new List<RenderProcess>();
        private bool initialised;

        protected RenderPass2D mainRenderPass;

        public GameSection(int id)
        {
            this.id = id;
        }

        public int Id
        {
            get { return id; }
        }

        /// <summary>The section's scenes, in the order they were added.</summary>
        public IList<Scene> Scenes
        {
            get { return scenes; }
        }

        public RenderPass2D MainRenderPass
        {
            get { return mainRenderPass; }
        }

        /// <summary>Builds the section's scenes, then its render processes, once. A section whose
        /// render processes were already set up (as the stage's, by its loader) keeps them.</summary>
        public virtual void InitSection()
        {
            if (initialised)
                return;
            initialised = true;
            initScenes();
            if (mainRenderPass == null)
                initRenderProcesses();
        }

        /// <summary>Adds the section's scenes; a plain section has none of its own.</summary>
        protected virtual void initScenes()
        {
        }

        /// <summary>By default the main pass draws every scene of the section.</summary>
        protected virtual void initRenderProcesses()
        {
            mainRenderPass = new RenderPass2D(false);
            foreach (Scene scene in scenes)
                mainRenderPass.addSource(scene);
        }

        /// <summary>Adds a scene, enabled or not (a disabled scene neither updates nor draws).</summary>
        protected void AddScene(Scene scene, bool enabled)
        {
            scene.Enabled = enabled;
            scenes.Add(scene);
        }

        protected void AddExtraRenderProcess(RenderProcess process)
        {
            extraRenderProcesses.Add(process);
        }

        /// <summary>What the section does each frame before its scenes update; the base section
        /// has nothing more to do.</summary>
        public virtual void MainLoop()
        {
        }

        internal void RunFrame()
        {
            MainLoop();
            foreach (Scene scene in scenes.ToArray())
            {
                if (scene.Enabled)
                    scene.Update();
            }
        }

        /// <summary>Disposes the section's scenes (once).</summary>
        public virtual void Dispose()
        {
            Scene[] owned = scenes.ToArray();
            scenes.Clear();
            extraRenderProcesses.Clear();
            foreach (Scene scene in owned)
                scene.Dispose();
        }
    }
}
