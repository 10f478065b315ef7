/*
 * Shows the how-to-play screen, with a continue hint. The screen is left when it is interacted
 * with or cancelled. The gameStart flag decides where to go: the main screen when opened from the
 * menu, or the loading state when shown before a game.
 */
using Quasar;
using Quasar.GameUtils.Game;
using Quasar.GameUtils.Player;
using Quasar.GameUtils.Sections;
using Quasar.GUI;
using Quasar.GUI.Controls;
using Quasar.Input;
using Quasar.Language;
using JohnnyCarnage.Template;
using JohnnyCarnage.Template.Controls;

namespace JohnnyCarnage.Sections
{
    class HowToPlaySection : GUISection
    {
        private bool gameStart = false;

        public HowToPlaySection(bool gameStart)
            : base(15, new Layout("", LanguageManager.Texts["HOW_TO_PLAY_TITLE"], ExtendedGameTemplate.Template))
        {
            HowToPlay howToPlay = new HowToPlay(Layout);
            // Interacting with the screen and cancelling both end in Back, so they lead to the
            // same place.
            howToPlay.OnInteract += delegate { this.Back(); };
            Layout.AddControl(howToPlay);

            ButtonInstructions buttons = new ButtonInstructions(Layout);
            buttons.AddInstructions(InputManager.MenuInputCodes.A, "CONTINUE".Translate());

            Layout.AddControl(buttons);
            Layout.OnCancel += delegate
            {
                Back();
                return true;
            };
            // Set after the handlers are attached, which works because they read the field only
            // when they fire.
            this.gameStart = gameStart;
        }

        private void Back()
        {
            if (!gameStart)
                BaseGame.Instance.GoToMainScreen();
            else
                BaseGame.Instance.NextGameSectionId = (int)ExtendedGameState.Loading;
        }

        public override void MainLoop()
        {
            // Presence is set again on every loop, before the base section runs.
            Player.SetPresence(Quasar.GameUtils.Game.GamerPresenceMode.HowToPlay);

            base.MainLoop();
        }
    }
}
