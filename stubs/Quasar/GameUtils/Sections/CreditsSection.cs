// Stand-in for the engine's Quasar.GameUtils.Sections.CreditsSection: the engine's credits
// screen, a plain GUI section with its title and a way back (B) to the section that opened it.
using Microsoft.Xna.Framework;
using Quasar.GameUtils.Game;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.Input;
using Quasar.Language;

namespace Quasar.GameUtils.Sections
{
    public class CreditsSection : GUISection
    {
        private const int CreditsId = 4;

        private readonly int returnSectionId;

        public CreditsSection(int returnSectionId, string template)
            : base(CreditsId, new Layout("", "CREDITS".Translate(), template))
        {
            this.returnSectionId = returnSectionId;

            ButtonInstructions instructions = new ButtonInstructions(Layout);
            instructions.AddInstructions(InputManager.MenuInputCodes.Cancel, "BACK".Translate());
            Layout.AddControl(instructions);

            Layout.OnCancel += OnCancel;
        }

        private bool OnCancel(Layout layout, PlayerIndex whoPressed)
        {
            BaseGame.Instance.NextGameSectionId = returnSectionId;
            return true;
        }
    }
}
