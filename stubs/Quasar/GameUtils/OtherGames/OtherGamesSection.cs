// Stand-in for the engine's Quasar.GameUtils.OtherGames.OtherGamesSection: the engine's screen
// about the maker's other games, a plain GUI section with its title and a way back (B) to the
// section that opened it (no art is shipped, so the game it names is not shown). It is drawn
// through the render pass it is given.
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Template;
using Quasar.GUI;
using Quasar.Language;
using Quasar.Render;

namespace Quasar.GameUtils.OtherGames
{
    public class OtherGamesSection : GUISection
    {
        private const int OtherGamesId = 5;

        private readonly RenderPass2D renderPass;

        public OtherGamesSection(int returnSectionId, RenderPass2D renderPass, string gameName)
            : base(OtherGamesId, new Layout("", "OTHER_GAMES".Translate(), GameTemplate.Template))
        {
            this.renderPass = renderPass;
            AddBackTo(returnSectionId);
        }

        protected override void initRenderProcesses()
        {
            mainRenderPass = renderPass;
            foreach (Scene scene in Scenes)
                mainRenderPass.addSource(scene);
        }

        public override void Dispose()
        {
            renderPass.Clear();
            base.Dispose();
        }
    }
}
