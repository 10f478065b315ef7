// Stand-in for the engine's Quasar.GameUtils.Sections.GUISection: a menu section whose scene is
// its layout's (LayoutScene), which runs the layout each frame and holds its elements.
using Quasar.GameUtils.Game;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.Input;
using Quasar.Language;
using Quasar.Scenes;

namespace Quasar.GameUtils.Sections
{
    public class GUISection : GameSection
    {
        private readonly Layout layout;

        public GUISection(int id, Layout layout)
            : base(id)
        {
            this.layout = layout;
        }

        public Layout Layout
        {
            get { return layout; }
        }

        protected override void initScenes()
        {
            AddScene(new LayoutScene(layout), true);
        }

        /// <summary>Shows the "Back" instruction; B goes back to the given section.</summary>
        internal void AddBackTo(int returnSectionId)
        {
            ButtonInstructions instructions = new ButtonInstructions(layout);
            instructions.AddInstructions(InputManager.MenuInputCodes.Cancel, "BACK".Translate());
            layout.AddControl(instructions);
            layout.OnCancel += (cancelled, whoPressed) =>
            {
                BaseGame.Instance.NextGameSectionId = returnSectionId;
                return true;
            };
        }
    }
}
