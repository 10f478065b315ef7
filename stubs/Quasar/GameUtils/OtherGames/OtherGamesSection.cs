// Stand-in for the engine's Quasar.GameUtils.OtherGames.OtherGamesSection: the engine's screen
// about the maker's other games, a plain GUI section with its title and a way back (B) to the
// section that opened it (no art is shipped, so the game it names is not shown). It is drawn
// through the render pass it is given.
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Sections;
using Quasar.GameUtils.Template;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.Input;
using Quasar.Language;
using Quasar.Render;

namespace Quasar.GameUtils.OtherGames
{
    public class OtherGamesSection : GUISection
    {
        private const int OtherGamesId = 5;

        private readonly int returnSectionId;
        private readonly RenderPass2D renderPass;

        public OtherGamesSection(int returnSectionId, RenderPass2D renderPass, string gameName)
            : base(OtherGamesId, new Layout("", "OTHER_GAMES".Translate(), GameTemplate.Template))
        {
            this.returnSectionId = returnSectionId;
            this.renderPass = renderPass;

            ButtonInstructions instructions = new ButtonInstructions(Layout);
            instructions.AddInstructions(InputManager.MenuInputCodes.Cancel, "BACK".Translate());
            Layout.AddControl(instructions);

            Layout.OnCancel += OnCancel;
        }

        protected override void initRenderProcesses()
        {
            mainRenderPass = renderPass;
            foreach (Scene scene in Scenes)
                mainRenderPass.addSource(scene);
        }

        private bool OnCancel(Layout layout, PlayerIndex whoPressed)
        {
            BaseGame.Instance.NextGameSectionId = returnSectionId;
            return true;
        }

        public override void Dispose()
        {
            renderPass.Clear();
            base.Dispose();
        }
    }
}
